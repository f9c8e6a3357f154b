/*
 * Shows one message at a time, anchored to a chosen slot, and reports a tap back through a
 * callback supplied by the caller. Taps are ignored for one second after Show, after which the
 * next icon appears if it was requested; Tap then fires the callback once and stays disarmed until
 * the next Show. An optional skip callback drives the skip button.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class GameAssistantWindow : MonoBehaviour
{
	[SerializeField]
	private Text messageText;
	[SerializeField]
	private Text headerText;
	[SerializeField]
	private RectTransform window;
	[SerializeField]
	private Image speakerImage;
	[SerializeField]
	private Image nextIcon;
	[SerializeField]
	private Transform[] anchorPositions;
	[SerializeField]
	private Image inputBlocker;
	[SerializeField]
	private GameObject skipButton;
	
	/// <summary>
	/// False from Show until SetDismissable runs a second later, and again after each accepted tap.
	/// </summary>
	private bool isDismissable = false;
	
	private bool hasNextIcon = false;

	private Action parentCallback;
	private Action skipCallback;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	public void OnClick_Skip()
	{
		this.skipCallback();
	}
	
	public void SetInputBlocker(bool enabled)
	{
		inputBlocker.gameObject.SetActive(enabled);
	}
	
	public void UpdateMessage(string message)
	{
		messageText.text = message;
	}
	
	/// <summary>
	/// An empty message deactivates the window's object instead of filling it; setParent false
	/// keeps the window under its current parent.
	/// </summary>
	public void Show(string header, string message, Action callback, TutorialData.Position position, bool hasNextIcon, Sprite speakerSprite,
	                 bool setParent = true, Action skip = null)
	{
		if (message.Length > 0)
		{			
			this.isDismissable = false;
			this.headerText.text = header;
			this.UpdateMessage(message);
			this.hasNextIcon = hasNextIcon;
			this.nextIcon.gameObject.SetActive(false);
			if (setParent)
			{
				window.SetParent(this.anchorPositions[(int)position], false);
			}
			this.parentCallback = callback;
			this.skipCallback = skip;
			// Without a sprite, only the image is cleared; Hide is what deactivates the speaker
			// object.
			if (speakerSprite != null)
			{
				this.speakerImage.gameObject.SetActive(true);
				this.speakerImage.sprite = speakerSprite;
			}
			else
			{
				this.speakerImage.sprite = null;
			}
			
			Invoker.InvokeDelayed( this.SetDismissable, 1f);
		}
		else
		{
			this.gameObject.SetActive(false);
		}
		
		this.GetComponent<UIPanelAnimator>().Show();
		SoundManager.PlaySfx(SoundManager.SfxIndex.DIALOG_POP, .5f);


		// The skip button is visible only when a skip callback was given.
		this.skipButton.SetActive(skip != null);
	}
	
	/// <summary>
	/// A window never shown has nothing to hide, and its panel animator has not woken yet.
	/// </summary>
	public void Hide()
	{
		if (this.gameObject != null && this.gameObject.activeSelf)
		{
			SoundManager.PlaySfx(SoundManager.SfxIndex.DIALOG_POP, .5f);
			this.GetComponent<UIPanelAnimator>().Hide();
			this.speakerImage.gameObject.SetActive(false);
			this.skipButton.SetActive(false);
		}
	}
	
	private void SetDismissable()
	{
		this.isDismissable = true;
		this.nextIcon.gameObject.SetActive(this.hasNextIcon);
	}
	
	public void Tap()
	{
		// Clearing the flag before the callback blocks double taps as well as taps during the
		// one-second grace.
		if (this.isDismissable)
		{
			this.isDismissable = false;			
			this.parentCallback();
		}
	}
}
