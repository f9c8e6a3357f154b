/*
 * Routes on-screen gamepad events to the virtual axes of the CageControls on the object named
 * cage. The pressed and released methods set the fire and power axes to 1 and 0, and Swipe passes
 * the pointer position through SetSwipePointerPosition.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VirtualGamepad : MonoBehaviour
{
	CageControls cageControls;
	int pressCount = 0;

	void Start ()
	{
		
	}

	void DoubleClickExpire()
	{
		pressCount = 0;
	}

    public void AttackPressed()
    {
        cageControls.VirtualAxisFire = 1;
    }

    public void Power1Pressed()
    {
        cageControls.VirtualAxisPow1 = 1;
    }

    public void Power2Pressed()
    {
        cageControls.VirtualAxisPow2 = 1;
    }

    public void AttackReleased()
    {
        cageControls.VirtualAxisFire = 0;
    }

    public void Power1Released()
    {
        cageControls.VirtualAxisPow1 = 0;
    }

    public void Power2Released()
    {
        cageControls.VirtualAxisPow2 = 0;
    }

    public void Swipe(BaseEventData data)
	{
		float deltaY = 0;

		PointerEventData pdata = data as PointerEventData;

		deltaY = Mathf.Floor (pdata.delta.y);

		// Only the pointer position is passed on; deltaY is not.
		cageControls.SetSwipePointerPosition(pdata.position);
	}

	public void TouchEnd()
	{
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
