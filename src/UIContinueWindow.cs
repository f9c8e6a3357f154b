/*
 * Offers a continue that is paid for with gems or by watching an ad. Show opens the panel, prints
 * the gem cost, and enables the gem button only if the balance covers it. Each click sets Result
 * and schedules Hide. A finished ad sets Result and raises closeWindowSignal, and the next Update
 * then calls Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Monetization;

[RequireComponent(typeof(UIPanelAnimator))]
public class UIContinueWindow : MonoBehaviour
{
    [UnityEngine.SerializeField] private Text textGemCost;
    [UnityEngine.SerializeField] private UIPanelAnimator panel;
    [UnityEngine.SerializeField] private Button buttonGems;
    [UnityEngine.SerializeField] private FreeContinueButton buttonAds;

    private bool closeWindowSignal = false;
    /// <summary>
    /// Rises by 2 after each gem continue and is not reset here, so costs run 2, then 4, then 6
    /// over this component's lifetime.
    /// </summary>
    private int gemCost = 2;

    public bool Result
    {
        get; set;
    }

    // Use this for initialization
    void Start ()
    {
        // Routes the ad button's outcome back into this window.
        buttonAds.HandleResult = HandleAdResult;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (closeWindowSignal)
        {
            Hide();
            closeWindowSignal = false;
        }
	}

    public void OnClick_UseGem()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2, 0.5f);
        GlobalData.Currencies.DeductCurrency(GlobalData.Currencies.Type.GEM, gemCost);
        // One continue per Show; Show checks the balance again.
        buttonGems.interactable = false;
        gemCost += 2;
        Result = true;      
        Invoker.InvokeDelayed(Hide, 0.75f);
    }

    public void OnClick_WatchAd()
    {
        buttonAds.ShowAd();                
    }

    public void OnClick_Close()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB, 0.5f);
        Result = false;
        Invoker.InvokeDelayed(Hide, 0.5f);
    }

    public void Show()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.FAIL, 0.5f);
        GetComponent<UIPanelAnimator>().Show();

        textGemCost.text = gemCost.ToString();

        // Checked against the cost at Show time, so after a 2-gem continue the next Show needs at
        // least 4 gems.
        buttonGems.interactable = (GlobalData.Currencies.GetCurrency(GlobalData.Currencies.Type.GEM) >= gemCost);
    }

    public void Hide()
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB, 0.5f);
        GetComponent<UIPanelAnimator>().Hide();
    }

    private void HandleAdResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Result = true;            

            Debug.Log("FREE CONTINUE");
            // Hide is not called here; the flag makes the next Update call it and then clear the
            // flag.
            closeWindowSignal = true;
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.Log("The player skipped the video - DO NOT REWARD!");
        }
        else if (result == ShowResult.Failed)
        {
            Debug.Log("Video failed to show");
        }
    }
}
