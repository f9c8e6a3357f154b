/*
 * Global switch in front of Unity's Input: while enabled is false, axes read 0 and button presses
 * read false.
 */
using UnityEngine;

public class GameInput : MonoBehaviour
{
    /// <summary>
    /// Hides the inherited Behaviour.enabled, so GameInput.enabled is the global switch, unrelated
    /// to the component's own state.
    /// </summary>
    public static bool enabled = true;
    
    void Start ()
    {
	}
	
	void Update ()
    {
	}

    public static float GetAxis(string axisName)
    {
        if (enabled)
            return Input.GetAxis(axisName);

        return 0f;
    }

    public static bool GetButtonDown(string buttonName)
    {
        if (enabled)
            return Input.GetButtonDown(buttonName);

        return false;
    }
}
