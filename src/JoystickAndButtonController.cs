/*
 * Copies the touch joystick axes and the pressed state of the on-screen fire and jump buttons into
 * VirtualInput on every physics step.
 */
using UnityEngine;

public class JoystickAndButtonController : MonoBehaviour {

	public TouchJoystick joystick;

	public UIButton fireButton;
	public UIButton jumpButton;

	// Update is called once per frame
	void FixedUpdate () {
		VirtualInput.SetAxis(VirtualInput.Axis.Horizontal, joystick.axis.x);
		VirtualInput.SetAxis(VirtualInput.Axis.Vertical, joystick.axis.y);
	
		// Each button is optional; when one is unassigned, its VirtualInput value stays as last
		// set.
		if (fireButton != null){
			VirtualInput.SetButton(VirtualInput.Button.Fire, fireButton.state == UIButtonColor.State.Pressed);
		}
		if (jumpButton != null){
			VirtualInput.SetButton(VirtualInput.Button.Jump, jumpButton.state == UIButtonColor.State.Pressed);
		}
	}
}
