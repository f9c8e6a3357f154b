/*
 * On-screen touch button that writes virtual axes on the CageControls of the object named cage. UP
 * and DOWN set the vertical axis while the pointer is over them, ATTACK sets fire the same way,
 * and POW1 and POW2 follow pointer down and up. Enter and exit are forwarded to the Unity Button
 * as down and up so it shows its pressed look.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VirtualButton : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
	public enum ButtonType
	{
		UP,
		DOWN,
		ATTACK,
		POW1,
		POW2
	}

	public ButtonType buttonType;
	public bool Status {
		get;
		set;
	}

	public Button button;

	CageControls cageControls;

	/// <summary>
	/// Counts UP or DOWN releases; if a new enter arrives while it is above zero, boost is set too.
	/// </summary>
	int pressCount = 0;

	void Start ()
	{

	}

	public void Press ()
	{
		Status = true;
	}

	public void Release ()
	{
		Status = false;
	}

	void DoubleClickExpire()
	{
		pressCount = 0;
	}

    public void OnPointerDown(PointerEventData eventData)
    {
        switch (buttonType)
        {
            case ButtonType.POW1:
                cageControls.VirtualAxisPow1 = 1;
                break;

            case ButtonType.POW2:
                cageControls.VirtualAxisPow2 = 1;
                break;
        }
    }

	public void OnPointerUp(PointerEventData eventData)
	{
		switch (buttonType)
		{
            case ButtonType.POW1:
                cageControls.VirtualAxisPow1 = 0;
                break;

            case ButtonType.POW2:
                cageControls.VirtualAxisPow2 = 0;
                break;
        }
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		switch (buttonType) {
		case ButtonType.UP:
			Debug.Log ("Up pressed");
			cageControls.VirtualAxisVertical = 1;

			if(pressCount > 0)
			{
				cageControls.VirtualAxisBoost = 1;
			}

			break;
		case ButtonType.DOWN:
			Debug.Log ("Down pressed");
			cageControls.VirtualAxisVertical = -1;

			if(pressCount >0)
			{
				cageControls.VirtualAxisBoost = 1;
			}

			break;
		case ButtonType.ATTACK:
			cageControls.VirtualAxisFire= 1;
			break;
		}

		button.OnPointerDown(eventData);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		switch (buttonType) {
		case ButtonType.UP:
			Debug.Log ("Up released");
			cageControls.VirtualAxisVertical = 0;
			cageControls.VirtualAxisBoost = 0;

			pressCount++;
			// Each exit schedules its own reset, so after enter, exit, enter within 0.5 s the
			// second enter sets boost to 1.
			Invoke ("DoubleClickExpire", 0.5f);

			break;
		case ButtonType.DOWN:
			Debug.Log ("Down released");
			cageControls.VirtualAxisVertical = 0;
			cageControls.VirtualAxisBoost = 0;

			pressCount++;
			Invoke ("DoubleClickExpire", 0.5f);

			break;
		case ButtonType.ATTACK:
			cageControls.VirtualAxisFire= 0;
			break;
		}

		button.OnPointerUp(eventData);
	}

	void Update ()
	{
		// The lookup repeats each frame until an object named cage with CageControls exists.
		if(cageControls == null)
		{
			cageControls = GameObject.Find("cage")?.GetComponent<CageControls>();
		}
	}
}
