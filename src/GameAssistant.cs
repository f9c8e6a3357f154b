/*
 * Holds the shared pieces of the tutorial presentation: the assistant and notification windows,
 * the vignette spotlight, the pointer, and delegate slots that game code fills so tutorial events
 * can pause, highlight or lock UI. Tutorial instances reach it through Grid.gameAssistant and read
 * ActiveMode so they do not overlap a notification. It also ramps the time scale down to a pause
 * and turns a target's bounds into a screen-space center and extents for the vignette.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
// GameAssistant supervises tutorial and notification windows
public class GameAssistant : MonoBehaviour
{
	public enum Mode
	{
		None,
		Tutorial,
		Notification,
		Reminder
	}
	
	public GameAssistantWindow gameAssistantWindow;
	public GameAssistantWindow notificationWindow;	
	public VignetteOverlay vignetteOverlay;
	public TutorialPointer tutorialPointer;
	
	public bool tutorialEnabled = false;
	public bool enableTutorialSaving = false;
	
	/// <summary>
	/// Halves screen-space measurements; for colliders the measurement is already a half-size, so
	/// the spotlight ends up a quarter of the box.
	/// </summary>
	const float SPOTLIGHT_EXTENT_SCALE = 0.5f;

	public delegate GameObject FindTarget(string target);
	
	public delegate void SimpleEvent();
	public SimpleEvent DisableAllUIInteractions;
	public SimpleEvent EnableAllUIInteractions;

	public delegate void TargetedEvent(string target);
	public TargetedEvent DisableUIInteraction;
	public TargetedEvent EnableUIInteraction;
	public FindTarget FindTutorialEventTarget;
	public TargetedEvent ShowTargetUIPanel;
	public SimpleEvent StartVirtualTour;
	public SimpleEvent StopVirtualTour;
	
	public TargetedEvent HighlightSpecialObject;
	public SimpleEvent EndHighlightSpecialObject;
	
	public SimpleEvent PauseGame;
	public SimpleEvent UnPauseGame;
	public TargetedEvent ExecuteSpecialEvent;
	
	/// <summary>
	/// Tutorial sets this to Tutorial when an entry starts and back to None when it ends, and it
	/// waits while this is Notification.
	/// </summary>
	public GameAssistant.Mode ActiveMode { get; set; }
	
	Coroutine scaleTime;

	void Awake()
	{
		// Fills the static save mask that Tutorial.LoadTutorialGroup reads to decide which groups
		// may still run.
		Tutorial.LoadTutorialSaveState();
	}
	void Update()
	{
	}
	
	public void DisableTutorial()
	{
	}
	
	public void BlockInput()
	{
		this.gameAssistantWindow.SetInputBlocker(true);
	}
	
	public void UnblockInput()
	{
		this.gameAssistantWindow.SetInputBlocker(false);
	}
	
	public void AbortSlowMoThenPause()
	{
		// Stops any running ramp and forces normal speed, so an abort does not leave the game
		// slowed or frozen.
		if (this.scaleTime != null)
		{
			StopCoroutine(this.scaleTime);
			this.scaleTime = null;
		}
		Time.timeScale = 1f;
	}
	
	public void SlowMoThenPause()
	{
		this.scaleTime = StartCoroutine(this.ScaleTime(.5f, 0f, 2f));
    }

    /// <summary>
    /// Uses real time because scaled time would shrink as the scale falls; with (.5, 0, 2) the
    /// scale is .25 after one real second and 0, a full pause, after two.
    /// </summary>
    IEnumerator ScaleTime(float start, float end, float time)
    {
        float lastTime = Time.realtimeSinceStartup;
        float timer = 0f;
        while (timer < time)
        {
            Time.timeScale = Mathf.Lerp(start, end, timer / time);

            timer += (Time.realtimeSinceStartup - lastTime);
            lastTime = Time.realtimeSinceStartup;
            yield return null;
        }
        Time.timeScale = end;
        this.scaleTime = null;
    }

	/// <summary>
	/// Takes the first bounds source found, in order 2D collider, 3D collider, RectTransform,
	/// sprite, then a fixed 256 fallback; a collider whose center maps to (400,300) and max to
	/// (500,360) gives extents (50,30).
	/// </summary>
	public void FocusOnTarget(GameObject target, bool newTarget)
	{
		Vector3 center;
		var collider = target.GetComponentInChildren<Collider2D>();
		var collider3D = target.GetComponentInChildren<Collider>();
		var rect = target.GetComponent<RectTransform>();
		var sprite = target.GetComponentInChildren<SpriteRenderer>();
		
		Vector2 finalExtents;
		if (collider != null)
		{	
			center = Camera.main.WorldToScreenPoint(collider.bounds.center);
			Vector3 ext = Camera.main.WorldToScreenPoint(collider.bounds.max) - center;
			finalExtents = new Vector2(ext.x * SPOTLIGHT_EXTENT_SCALE, ext.y * SPOTLIGHT_EXTENT_SCALE);
		}
		else if (collider3D != null)
		{	
			center = Camera.main.WorldToScreenPoint(collider3D.bounds.center);
			Vector3 ext = Camera.main.WorldToScreenPoint(collider3D.bounds.max) - center;
			finalExtents = new Vector2(ext.x * SPOTLIGHT_EXTENT_SCALE, ext.y * SPOTLIGHT_EXTENT_SCALE);
		}
		else if (rect != null)
		{
			// The RectTransform position is used as the center with no camera conversion, and the
			// extents are 1.5 times its size.
			center = rect.position;
			finalExtents = new Vector2(rect.sizeDelta.x * 1.5f, rect.sizeDelta.y * 1.5f);
		}
		else if (sprite != null)
		{
			center = Camera.main.WorldToScreenPoint(target.transform.position);
			Vector3 s = Camera.main.WorldToScreenPoint(sprite.bounds.max) - Camera.main.WorldToScreenPoint(sprite.bounds.min);
			finalExtents = new Vector2(s.x * SPOTLIGHT_EXTENT_SCALE, s.y * SPOTLIGHT_EXTENT_SCALE);
		}
		else
		{
			center = Camera.main.WorldToScreenPoint(target.transform.position);
			finalExtents = new Vector2(256f, 256f);
		}

		if (newTarget)
		{
			this.vignetteOverlay.NewFocusTarget(center, finalExtents);
		}
		else
		{
			this.vignetteOverlay.ChangeFocusTarget(center, finalExtents);
		}
	}
}
