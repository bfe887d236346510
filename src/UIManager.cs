/*
 * An empty component, added to GameRoot in scene 0, with no state or behaviour of its own.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {
}
