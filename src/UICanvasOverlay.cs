/*
 * Fades an overlay by setting Animator triggers: FadeIn and FadeOut each fire one named trigger
 * and leave the transition to the controller.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class UICanvasOverlay : MonoBehaviour {

	public enum State {
		Visible,
		Invisible
	}

	private const string FADE_IN = "FADE_IN";
	private const string FADE_OUT = "FADE_OUT";

	private Animator myAnimator;

	#region Properties
	public State CurrentState { get; set; }
	#endregion

	void Start() {
		// FadeIn and FadeOut use this Animator, so they must not be called before Start.
		myAnimator = GetComponent<Animator>();	
	}

	void Update() {
		AnimatorStateInfo aInfo = myAnimator.GetCurrentAnimatorStateInfo(0);
	}

	public void FadeIn() {
		myAnimator.SetTrigger(FADE_IN);		
	}	

	public void FadeOut() {
		myAnimator.SetTrigger(FADE_OUT);		
	}

}
