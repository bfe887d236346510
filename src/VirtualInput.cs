using UnityEngine;

/// <summary>
/// Static input layer that control schemes write to and gameplay reads from; created on first use
/// with everything at zero.
/// </summary>
public class VirtualInput {

	public enum Axis {Vertical, Horizontal};
	public enum Button {Jump, Fire};

	static VirtualInput _instance;

	private float[] axisData;
	private bool[] buttonData;
	private bool[] buttonDownData;
	private int axisCount;
	private int buttonCount;

	private VirtualInput(){
		// Array sizes come from the enum lengths, so adding an enum value grows storage on its
		// own.
		axisCount = System.Enum.GetValues(typeof(Axis)).Length;
		axisData = new float[axisCount];
		for (int i = 0; i < axisCount; i++) {
			axisData[i] = 0f;
		}

		buttonCount = System.Enum.GetValues(typeof(Button)).Length;
		buttonData = new bool[buttonCount];
		buttonDownData = new bool[buttonCount];
		for (int i = 0; i < buttonCount; i++) {
			buttonData[i] = false;
			buttonDownData[i] = false;
		}
	}

	static VirtualInput instance {
		get {
			if (_instance == null){
				_instance = new VirtualInput();
			}
			return _instance;
		}
	}

	/// <summary>
	/// A plain class gets no Unity messages, so these frame methods are never called by the engine;
	/// SetButton raises the down flag instead.
	/// </summary>
	void Update(){
		for (int i = 0; i < buttonCount; i++) {
			if (!buttonDownData[i] && buttonData[i]){
				buttonDownData[i] = true;
			}
		}
	}

	void LateUpdate(){
		for (int i = 0; i < buttonCount; i++) {
			buttonDownData[i] = false;
		}
	}

	static public float GetAxis(Axis axis){
		return instance.axisData[(int)axis];
	}

	static public void SetAxis(Axis axis, float value){
		instance.axisData[(int)axis] = value;
	}

	static public bool GetButton(Button button){
		return instance.buttonData[(int)button];
	}

	static public bool GetButtonDown(Button button){
		return instance.buttonDownData[(int)button];
	}

	/// <summary>
	/// Sets the held state; the down flag is true while the button has just gone from up to held.
	/// </summary>
	static public void SetButton(Button button, bool value){
		instance.buttonDownData[(int)button] = value && !instance.buttonData[(int)button];
		instance.buttonData[(int)button] = value;
	}
}
