/// <summary>
/// Holds renderer and transform references, hidden from the inspector.
/// </summary>
public class T4MBillBObjSC : UnityEngine.MonoBehaviour {
    [UnityEngine.HideInInspector]
    public UnityEngine.Renderer Render;
    [UnityEngine.HideInInspector]
    public UnityEngine.Transform Transf;
}
