/*
 * Each frame, shows the hint when a joystick is connected and gamePad is set, or when touch is set
 * and no joystick is connected, and hides it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPlatformHint : MonoBehaviour {
	public bool gamePad;
	public bool keyboardMouse;
	public bool touch;
	public GameObject hint;
	// Use this for initialization
	void Awake () {
		RunChecks();
	}
	
	void Start () {
	}

	void Update () {
		RunChecks();
	}

	void RunChecks()
	{
		if(IsJoystickConnected() && gamePad)
		{
			hint.SetActive(true);
		}
		else
		if (touch && !IsJoystickConnected())
		{
			hint.SetActive(true);
		}
		else
		{
			hint.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Only the first joystick name is checked, and an empty first name counts as no joystick.
	/// </summary>
	public static bool IsJoystickConnected() {
		var joystickConnected = false;
		var joyNames = Input.GetJoystickNames();
		if (joyNames.Length > 0 && joyNames[0] != string.Empty) {
			joystickConnected = true;
		} else {
			joystickConnected = false;
		}

		return joystickConnected;
	}
}
