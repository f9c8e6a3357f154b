/*
 * Starts Unity Ads on Start when the platform supports it and keeps the button interactable only
 * while the placement has an ad ready. ShowAd plays that placement and sends its result to the
 * virtual HandleShowResult. The base version only logs the result, and subclasses override it to
 * act on it.
 */
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.UI;

[RequireComponent (typeof (Button))]
public class UnityAdsButton : MonoBehaviour {
	Button adButton;
	[SerializeField]protected string placementId = "rewardedVideo";

	void Start () {
		adButton = GetComponent<Button>();

		if (Monetization.isSupported) {
			Monetization.Initialize (GameConstants.AD_GAME_ID, GameConstants.UNITY_ADS_TEST_MODE);
			Debug.Log ("Unity Ads initializing");
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (adButton) {
			// Checked every frame, so the button turns interactable as soon as an ad becomes
			// ready.
			adButton.interactable = Monetization.IsReady (placementId);
		}
	}

	public void ShowAd()
	{
		ShowAdCallbacks adFinished = new ShowAdCallbacks ();
		adFinished.finishCallback = HandleShowResult;

		ShowAdPlacementContent ad = Monetization.GetPlacementContent (placementId) as ShowAdPlacementContent;
		ad.Show (adFinished);
	}

	protected virtual void HandleShowResult(ShowResult result) {
		if(result == ShowResult.Finished) {
			Debug.LogError("Reward the player");
		} else if(result == ShowResult.Skipped) {
			Debug.LogWarning("The player skipped the video - DO NOT REWARD!");
		} else if(result == ShowResult.Failed) {
			Debug.LogError("Video failed to show");
		}
	}
}
