/*
 * Animates a vignette RectTransform over an overlay to focus on a screen location. NewFocusTarget
 * starts the vignette at three times the overlay size and shrinks it to the requested size.
 * ChangeFocusTarget moves position and size together, and Disappear grows the vignette back out,
 * then turns the overlay off. All motion runs in coroutines that ease currentPosition and
 * currentSize toward the target fields.
 */
using UnityEngine;
using System.Collections;

public class VignetteOverlay : MonoBehaviour
{
    public enum State
    {
        Invisible,
        NewFocus,
        Idle,
        ChangeFocus,
        Disappear
    }

    public RectTransform    vignette;
    public RectTransform    overlay;
    /// <summary>
    /// When true, the targetSize setter forces a square using the larger side.
    /// </summary>
    public bool             preserveAspect = true;

    private Vector3         currentPosition;
    private Vector2         currentSize;
    private Vector3         targetPosition;
    private Vector2         tSize;
        
    private const float     RESIZE_TIME     = 0.15f;
    private const float     MOVE_TIME       = 0.5f;

    private State           currentState;

    /// <summary>
    /// Squares the size when preserveAspect is on: (100, 40) becomes (100, 100), and (30, 80)
    /// becomes (80, 80).
    /// </summary>
    private Vector2         targetSize
    {
        get
        {
            return tSize;
        }
        set
        {
            if (preserveAspect)
            {
                if (value.x >= value.y)
                {
                    tSize = new Vector2(value.x, value.x);
                }
                else
                {
                    tSize = new Vector2(value.y, value.y);
                }
            }
            else
            {
                tSize = value;
            }
        }
    }

    public void NewFocusTarget(Vector3 location, Vector2 size)
    {
        // Stops running tweens first so an old coroutine cannot keep pulling toward previous
        // targets.
        StopAllCoroutines();
        targetSize = overlay.sizeDelta * 3.0f;
        // Copied from the already squared targetSize so the size tween starts from the large size.
        currentSize = targetSize;

        targetPosition = location;
        // Position jumps at once; only size is tweened for a new focus.
        currentPosition = targetPosition;
        vignette.position = currentPosition;

        // Assigning again goes through the setter, so the requested size is squared as well.
        targetSize = size;

        EnableOverlay();
        
        StartCoroutine(TweenTargetSize());
    }

    public void ChangeFocusTarget(Vector3 location, Vector2 size)
    {
        StopAllCoroutines();
        targetPosition = location;
        targetSize = size;

        StartCoroutine(TweenTargetSize());
        StartCoroutine(TweenTargetPosition());
    }

    /// <summary>
    /// Running coroutines are not stopped here; an earlier size tween also heads for this
    /// targetSize, since both read the same field.
    /// </summary>
    public void Disappear()
    {
        targetSize = overlay.sizeDelta * 3.0f;
        StartCoroutine(TweenTargetSize(true));
    }

    private void DisableOverlay()
    {
        overlay.gameObject.SetActive(false);
    }

    private void EnableOverlay()
    {
        overlay.gameObject.SetActive(true);
    }

    private IEnumerator TweenTargetPosition()
    {
        Vector3 velocity = Vector3.zero;

        // SmoothDamp approaches without landing exactly, so the loop stops within 0.01 units and
        // the position snaps to the target below.
        while (Vector3.Distance(currentPosition, targetPosition) > 0.01f)
        {
            currentPosition = Vector3.SmoothDamp(currentPosition, targetPosition, ref velocity, MOVE_TIME);
            vignette.position = currentPosition;
            yield return null;
        }

        currentPosition = targetPosition;
        vignette.position = currentPosition;
    }

    private IEnumerator TweenTargetSize(bool disableWhenDone = false)
    {
        Vector2 velocity = Vector2.zero;

        while (Vector2.Distance(currentSize, targetSize) > 0.01f)
        {
            // No speed limit is applied, and with RESIZE_TIME at 0.15 the size settles well before
            // a position move using MOVE_TIME 0.5.
            currentSize = Vector2.SmoothDamp(currentSize, targetSize, ref velocity, RESIZE_TIME, Mathf.Infinity, Time.deltaTime);
            vignette.sizeDelta = currentSize;
            yield return null;
        }

        currentSize = targetSize;
        vignette.sizeDelta = currentSize;

        // Only Disappear passes true, so the overlay is hidden after the vignette has grown out.
        if (disableWhenDone)
        {
            DisableOverlay();
        }
    }

    // Use this for initialization
    void Start ()
    {
        currentState = State.Invisible;
        // The overlay stays hidden until NewFocusTarget enables it.
        DisableOverlay();
    }
	
	// Update is called once per frame
	void Update ()
    {
        switch (currentState)
        {
            case State.Invisible:
            {
                break;
            }

            case State.NewFocus:
            {
                break;
            }

            case State.Idle:
            {
                break;
            }

            case State.ChangeFocus:
            {
                break;
            }

            case State.Disappear:
            {
                break;
            }
        }
    }
}
