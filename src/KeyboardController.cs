using UnityEngine;

/// <summary>
/// GetButtonDown is true only in the frame the key went down, so from FixedUpdate a press can be
/// missed or seen in more than one step.
/// </summary>
public class KeyboardController : MonoBehaviour {

	// Update is called once per frame
	void FixedUpdate () {
		VirtualInput.SetAxis(VirtualInput.Axis.Horizontal, Input.GetAxis("Horizontal"));
		VirtualInput.SetAxis(VirtualInput.Axis.Vertical, Input.GetAxis("Vertical"));
		VirtualInput.SetButton(VirtualInput.Button.Fire, Input.GetButtonDown("Fire1"));
		VirtualInput.SetButton(VirtualInput.Button.Jump, Input.GetButtonDown("Jump"));
	}
}
