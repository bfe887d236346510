// Stand-in for iTween (MoveTo along a path as a polyline) and iTweenPath: written for this project, not the library's code.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour {
    public enum EaseType { linear, easeInSine, easeOutSine, easeInOutSine }

    Vector3[] path;
    float[] dist;
    float time, elapsed;
    bool loop, orient;
    EaseType ease;

    public static Hashtable Hash(params object[] args) {
        Hashtable h = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) {
        Hashtable h = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        Vector3[] p = h["path"] as Vector3[];
        // Only a path is accepted here, unlike iTween, whose MoveTo also takes a single target
        // position.
        if (p == null || p.Length == 0) {
            Debug.Log("iTween > MoveTo needs a path");
            return;
        }
        iTween tw = target.GetComponent<iTween>();
        if (tw == null) tw = target.AddComponent<iTween>();
        tw.path = p;
        tw.dist = new float[p.Length];
        for (int i = 1; i < p.Length; i++) tw.dist[i] = tw.dist[i - 1] + Vector3.Distance(p[i - 1], p[i]);
        tw.time = h["time"] != null ? Convert.ToSingle(h["time"]) : 1f;
        tw.loop = string.Equals(Convert.ToString(h["looptype"]), "loop", StringComparison.OrdinalIgnoreCase);
        // Any other or missing ease becomes linear in this stub, while iTween defaults to
        // easeOutExpo and offers many more curves.
        tw.ease = h["easetype"] is EaseType e ? e : EaseType.linear;
        tw.orient = h["orienttopath"] is bool b && b;
        tw.elapsed = 0f;
        tw.Step();
    }

    void Update() {
        elapsed += Time.deltaTime;
        Step();
    }

    void Step() {
        bool looping = loop && time > 0f;
        if (looping) elapsed %= time;
        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        if (path.Length < 2) {
            transform.position = path[0];
        } else {
            float d = Ease(t) * dist[dist.Length - 1];
            int i = 1;
            while (i < path.Length - 1 && dist[i] < d) i++;
            Vector3 a = path[i - 1], b = path[i];
            float seg = dist[i] - dist[i - 1];
            transform.position = seg > 0f ? Vector3.Lerp(a, b, (d - dist[i - 1]) / seg) : b;
            if (orient && seg > 0f) transform.rotation = Quaternion.LookRotation(b - a);
        }
        if (t >= 1f && !looping) Destroy(this);
    }

    float Ease(float t) {
        switch (ease) {
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
            default: return t;
        }
    }
}

public class iTweenPath : MonoBehaviour {
    public List<Vector3> nodes = new List<Vector3>();
    public int nodeCount { get { return nodes.Count; } }
}
