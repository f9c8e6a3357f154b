/*
 * Detail panel for one upgrade card: Initialize fills in the three costs and shows the unlock
 * button for a locked card or the equip button for an unlocked one. Unlocking costs gold, repair
 * kits and stock crates; if any balance is short, a dialog opens and Update stays in WARNING until
 * the dialog reports CLOSE. In MAIN, Cancel hides the panel, and OnEnable returns to MAIN each
 * time the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UIPanelAnimator))]
public class UpgradeCardDetails : MonoBehaviour {
	public delegate void OnAssignCard();

	enum STATES
	{
		MAIN,
		WARNING,
	}

	[SerializeField] Image cardImage;
	[SerializeField] Text coinCost;
	[SerializeField] Text repairKitCost;
	[SerializeField] Text supplyKitCost;
	[SerializeField] GameObject unlockButton;
	[SerializeField] GameObject equipButton;
	[SerializeField] Animator animator;
	[SerializeField] GameObject particleEffects;

	UpgradeCardData data;

	public OnAssignCard AssignCard;

	STATES state;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		switch (state)
		{
			case STATES.MAIN:
				{
					if (GameInput.GetButtonDown(GameConstants.AXIS_CANCEL))
					{
						Invoke("Hide", 0.0f);
					}
					else
					if (GameInput.GetButtonDown(GameConstants.AXIS_SUBMIT))
					{
					}
				}
				break;

			case STATES.WARNING:
				// GetValue(true) clears the dialog's value, so a single close returns to MAIN only
				// once.
				if (Grid.dialogBox.GetValue(true) == UIDialogBox.VALUE.CLOSE)
				{
					Grid.dialogBox.Hide();
					state = STATES.MAIN;
				}
				break;
		}
	}

	void OnEnable()
	{
		state = STATES.MAIN;
	}

    /// <summary>
    /// Must run before OnClick_Unlock, which reads the stored card data.
    /// </summary>
    public void Initialize(UpgradeCardData cardData)
	{
		cardImage.sprite = cardData.cardImage;
		coinCost.text = cardData.coinCost.ToString();
		repairKitCost.text = cardData.repairKitCost.ToString();
		supplyKitCost.text = cardData.supplyKitCost.ToString();

		unlockButton.SetActive(GlobalData.UpgradeCardsInventory.IsUpgradeLocked(cardData.id));
		equipButton.SetActive(!GlobalData.UpgradeCardsInventory.IsUpgradeLocked(cardData.id));

		data = cardData;
	}

	public void OnClick_Unlock()
	{
		// All three balances are checked before anything is deducted, so a shortfall in any one of
		// them costs nothing.
		if(GlobalData.Currencies.GetCurrency(GlobalData.Currencies.Type.GOLD) >= data.coinCost
			&& GlobalData.Currencies.GetCurrency(GlobalData.Currencies.Type.REPAIRKIT) >= data.repairKitCost
			&& GlobalData.Currencies.GetCurrency(GlobalData.Currencies.Type.STOCKCRATE) >= data.supplyKitCost)
		{
			SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2, 0.5f);
			SoundManager.PlaySfx(SoundManager.SfxIndex.HEAL, 0.5f);
			animator.SetTrigger("UNLOCK");
			particleEffects.SetActive(true);

			GlobalData.UpgradeCardsInventory.UnlockUpgrade(data.id);
			GlobalData.Currencies.DeductCurrency(GlobalData.Currencies.Type.GOLD, data.coinCost);
			GlobalData.Currencies.DeductCurrency(GlobalData.Currencies.Type.REPAIRKIT, data.repairKitCost);
			GlobalData.Currencies.DeductCurrency(GlobalData.Currencies.Type.STOCKCRATE, data.supplyKitCost);

			// Swapping the buttons here lets the card be equipped without calling Initialize
			// again.
			unlockButton.SetActive(false);
			equipButton.SetActive(true);
		}
		else
		{
			state = STATES.WARNING;
			SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB, 0.5f);
			Grid.dialogBox.ShowDialog(UIDialogBox.TYPE.TYPE_CLOSE, "ID_WARNING", "ID_NOT_ENOUGH_FUNDS");
		}
	}

	public void OnClick_Assign()
	{
		// Hide is delayed 0.35 seconds while AssignCard runs at once, so a handler must be set
		// before this click.
		Invoke("Hide", 0.35f);
		AssignCard();
	}

	public void Show()
	{
		GetComponent<UIPanelAnimator>().Show();
	}

	public void Hide()
	{
		particleEffects.SetActive(false);
		SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB, 0.5f);
		GetComponent<UIPanelAnimator>().Hide();
	}
}
