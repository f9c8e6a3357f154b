/*
 * Forwards each ad show result unchanged to the HandleResult delegate, replacing the base class's
 * logging.
 */
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.UI;

public class FreeContinueButton : UnityAdsButton {
	public delegate void ResultCallback(ShowResult result);
	public ResultCallback HandleResult;

	protected override void HandleShowResult(ShowResult result) {
		HandleResult(result);
	}
}
