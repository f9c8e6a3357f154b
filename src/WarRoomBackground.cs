/*
 * Fades an Image's color toward black or white with a frame-rate-scaled Lerp, and sets Done once
 * the latest fade reaches its target color.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public delegate void Invokable();

public class WarRoomBackground : MonoBehaviour
{
	[SerializeField] private Image image;
	/// <summary>
	/// The Lerp fraction per frame is Time.deltaTime * 10, which at 60 fps is about a sixth of the
	/// remaining distance.
	/// </summary>
	private const float RATE = 10f;

	public bool Done
	{
		get;
		set;
	}

	void Start()
	{
	}

	void Update()
	{
	}

	public void FadeIn()
	{
		StopAllCoroutines();
		StartCoroutine(FadeInRoutine());
	}
	
	public void FadeOut()
	{
		StopAllCoroutines();
		StartCoroutine(FadeOutRoutine());
	}

	private IEnumerator FadeOutRoutine()
	{
		// FadeIn and FadeOut stop the fade still running, so Done follows the latest one.
		Done = false;

		while (image.color != Color.black)
		{
			image.color = Color.Lerp(image.color, Color.black, Time.deltaTime * RATE);
			yield return null;
		}

		Done = true;
	}

	private IEnumerator FadeInRoutine()
	{
		Done = false;

		while (image.color != Color.white)
		{
			image.color = Color.Lerp(image.color, Color.white, Time.deltaTime * RATE);
			yield return null;
		}
		
		Done = true;
	}
}
