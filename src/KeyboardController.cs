using UnityEngine;

/// <summary>
/// GetButtonDown is true only in the frame the key went down, so the keys are read every frame.
/// </summary>
public class KeyboardController : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		VirtualInput.SetAxis(VirtualInput.Axis.Horizontal, Input.GetAxis("Horizontal"));
		VirtualInput.SetAxis(VirtualInput.Axis.Vertical, Input.GetAxis("Vertical"));
		VirtualInput.SetButton(VirtualInput.Button.Fire, Input.GetButtonDown("Fire1"));
		VirtualInput.SetButton(VirtualInput.Button.Jump, Input.GetButtonDown("Jump"));
	}
}
