// Stand-in for NGUI (UIWidget, UILabel, UISlider, UIButton, UICamera, NGUITools, TweenPosition, PropertyReference): written for this project, not the library's code.
using System.Reflection;
using UnityEngine;

public class UIWidget : MonoBehaviour {
    public int width = 100, height = 100;
}

public class UILabel : UIWidget {
    public string text = "";
}

public class UISlider : MonoBehaviour {
    float mValue;
    /// <summary>
    /// Here the setter only clamps and stores; NGUI's slider also redraws its bar and raises
    /// onChange.
    /// </summary>
    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UIButtonColor : MonoBehaviour {
    public enum State { Normal, Hover, Pressed, Disabled }
    public State state { get; set; }
}

public class UIButton : UIButtonColor {
    /// <summary>
    /// Here this is tied only to the button state; NGUI's button also reads and sets its collider's
    /// enabled flag.
    /// </summary>
    public bool isEnabled {
        get { return state != State.Disabled; }
        set { if (value != isEnabled) state = value ? State.Normal : State.Disabled; }
    }
}

public class UICamera : MonoBehaviour {
    public static int currentTouchID = -1;
}

public static class NGUITools {
    public static Camera FindCameraForLayer(int layer) {
        int mask = 1 << layer;
        foreach (Camera cam in Camera.allCameras) {
            if ((cam.cullingMask & mask) != 0) return cam;
        }
        return null;
    }
}

public class TweenPosition : MonoBehaviour {
    public Vector3 from, to;
    public float duration = 1f;
    float factor;
    int dir;

    public void PlayForward() { Play(1); }
    public void PlayReverse() { Play(-1); }

    void Play(int d) {
        dir = d;
        enabled = true;
    }

    void Update() {
        if (dir == 0) return;
        float end = dir > 0 ? 1f : 0f;
        factor = duration > 0f ? Mathf.Clamp01(factor + dir * Time.deltaTime / duration) : end;
        transform.localPosition = Vector3.Lerp(from, to, factor);
        if (factor == end) dir = 0;
    }
}

public class PropertyReference {
    public Component target;
    public string name;

    public object Get() {
        if (target == null || string.IsNullOrEmpty(name)) return null;
        System.Type type = target.GetType();
        PropertyInfo p = type.GetProperty(name);
        if (p != null) return p.GetValue(target, null);
        FieldInfo f = type.GetField(name);
        return f != null ? f.GetValue(target) : null;
    }
}
