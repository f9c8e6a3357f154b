/*
 * Captures, once at start, the world positions of the main camera's lower-left and upper-right
 * corners in static fields used to aim projectiles past the screen edge.
 */
using UnityEngine;

public class CameraControls : MonoBehaviour
{
	#region VARIABLES

	public static Vector3 screenLowerLeft;
	public static Vector3 screenUpperRight;

	#endregion VARIABLES

	#region UNITY

	private void Start()
	{
		Camera cam = Camera.main;
		screenLowerLeft = cam.ViewportToWorldPoint(new Vector3(0, 0, cam.nearClipPlane));
		screenUpperRight = cam.ViewportToWorldPoint(new Vector3(1, 1, cam.nearClipPlane));
	}

	private void Update()
	{
	}

	#endregion UNITY
}
