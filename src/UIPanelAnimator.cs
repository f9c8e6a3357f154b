/*
 * Shows and hides a panel by firing Animator triggers named exactly after the chosen entry and
 * exit enum values. Hide arms a check that Update uses to poll layer 0 each frame until the state
 * named "invisible" is reached. It then turns off the overlay image and optionally deactivates the
 * object, which also stops the polling. Show reactivates the object first so the Animator can run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Animator))]
public class UIPanelAnimator : MonoBehaviour {

	public enum EntryAnimations {
		Visible,
		PopIn,
		SlideFromNorth,
		SlideFromEast
	}

	public enum ExitAnimations {
		PopOut,
		SlideToSouth,
		SlideToWest,
		Invisible
	}

    public enum StartAnimation {
        Visible,
        Invisible
    }

    [SerializeField]
    private bool deactivateWhenHidden;
    [SerializeField]
    private StartAnimation startAnimation;
    [SerializeField]
    private EntryAnimations entryAnimation;
	[SerializeField]
	private ExitAnimations exitAnimation;
	[SerializeField]
	private Image canvasOverlay;
	[SerializeField]
	private GameObject firstSelectedObject;

	private bool invisibilityCheck;
	private Transform myTransform;
	private Animator myAnimator;
	private AnimatorStateInfo aInfo;

	#region Properties
	public bool IsIdle { 
		get { 
			aInfo = myAnimator.GetCurrentAnimatorStateInfo(0);
			// State names are compared in lower case, so the controller's states must be called
			// "visible" and "invisible".
			return aInfo.IsName(StartAnimation.Visible.ToString().ToLower());
		} 
	}
	#endregion

	void Awake() {
		myTransform = GetComponent<Transform>();
		myAnimator = GetComponent<Animator>();
	}

	void Update() {
		if (invisibilityCheck) {
			aInfo = myAnimator.GetCurrentAnimatorStateInfo(0);

			if (aInfo.IsName(StartAnimation.Invisible.ToString().ToLower())) {
				if (canvasOverlay != null) {
					canvasOverlay.enabled = false;
				}
                if (deactivateWhenHidden) {
				    this.gameObject.SetActive(false);
                }
			}
		}
	}

	public void Show() {
		this.gameObject.SetActive(true);	
		invisibilityCheck = false;

		if (canvasOverlay != null) {
			canvasOverlay.enabled = true;
		}

		myAnimator.SetTrigger(entryAnimation.ToString());

		if (firstSelectedObject != null) {
			// Hands keyboard and gamepad focus to firstSelectedObject when the panel opens.
			EventSystem.current.SetSelectedGameObject(firstSelectedObject);
		}
	}

	public void Hide() {
		myAnimator.SetTrigger(exitAnimation.ToString());
		invisibilityCheck = true;
	}

}
