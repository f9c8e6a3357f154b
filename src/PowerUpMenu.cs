/*
 * Runs a power-up shop panel. While it is enabled, it listens for list selections and tab changes
 * and polls gamepad input on a throttle. Submit either buys the highlighted power-up with gold or
 * writes it into the active loadout slot. The id from ShowPowerUpDetails is what UnlockPowerUp and
 * AssignPowerUpLoadout later act on, and the static activeType, set by SwitchType, picks the
 * loadout array. A two-state machine blocks menu input while a not-enough-funds dialog is open,
 * and hiding the panel saves global data.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UIPanelAnimator))]
public class PowerUpMenu : MonoBehaviour 
{
	[SerializeField]private PowerUpList list;
	[SerializeField]private Transform tabOffensive;
	[SerializeField]private Transform tabDefensive;
	[SerializeField]private PowerUpDetails details;
	[SerializeField]private PowerUpLoadOutMenu loadout;
	[SerializeField]private UITabbedMenu tabbedMenu;
	private float inputTime;
	/// <summary>
	/// Static, so every instance shares it and it can be read without a reference; it changes only
	/// when SwitchType receives index 0 or 1.
	/// </summary>
	public static PowerupData.POWERUP_TYPE activeType = PowerupData.POWERUP_TYPE.OFFENSIVE;
	
	Color tabColorInactive = new Color32(184,116,64,255);
	Color tabColorActive = new Color32(255,161,89,255);
	
	enum STATES
	{
		MENU,
		WARNING
	}
	/// <summary>
	/// MENU accepts button input; WARNING ignores it and only waits for the funds dialog to report
	/// CLOSE.
	/// </summary>
	private STATES state;
	
	private PowerupData.POWERUP_ID activePowerUpId;

	void Start () 
	{

	}

	void OnEnable()
	{
		PowerUpList.ItemSelected += ShowPowerUpDetails;
		UITabbedMenu.TabSelected += SwitchType;
		// The first list entry is selected a tenth of a second after enabling, not within OnEnable
		// itself.
		Invoke("SetDefaultSelection",0.1f);

		state = STATES.MENU;
	}

	void OnDisable()
	{
		// These are static events, so the subscriptions must be removed here; otherwise a disabled
		// menu would keep receiving selections and tab changes.
		PowerUpList.ItemSelected -= ShowPowerUpDetails;
		UITabbedMenu.TabSelected -= SwitchType;
	}

	void Update () 
	{
		switch(state)
		{
			case STATES.MENU:
			// Throttle: once a button is handled, the next check waits INPUT_INTERVAL. With an
			// interval of 0.2 and a press at time 5.0, nothing is read again until 5.2.
			if(Time.time >= inputTime)
			{
				inputTime = Time.time + GameConstants.INPUT_INTERVAL;

				if(GameInput.GetButtonDown(GameConstants.AXIS_GAMEPAD_LB))
				{	
					tabbedMenu.SelectTab(0);
				}
				else if(GameInput.GetButtonDown(GameConstants.AXIS_GAMEPAD_RB))
				{	
					tabbedMenu.SelectTab(1);
				}
				else if(GameInput.GetButtonDown(GameConstants.AXIS_CANCEL))
				{	
					Invoke("Hide",0);
				}
				else if(GameInput.GetButtonDown(GameConstants.AXIS_SUBMIT))
				{	
					// The same Submit button buys a locked entry and equips an unlocked one.
					if(details.IsLocked)
					{
						Invoke("UnlockPowerUp",0);
					}
					else
					{
						Invoke("AssignPowerUpLoadout",0);
					}
				}
				else
				{
					// When nothing was pressed, the gate is pulled back to now, so the very next
					// frame polls again instead of waiting out the interval.
					inputTime = Time.time;
				}
			}
			break;


			case STATES.WARNING:
			// Returns to MENU and unmutes the list muted in UnlockPowerUp only once the dialog
			// reports CLOSE.
			if(Grid.dialogBox.GetValue(true) == UIDialogBox.VALUE.CLOSE)
            {
            	Grid.dialogBox.Hide();
                state = STATES.MENU;
                list.UnMute();
            }
			break;
		}
	}

	void SetDefaultSelection()
	{
		list.UpdateSelectionIndex(0);
	}

	public void SwitchType(int index)
	{
		Debug.Log("Switched type");
		// Any index other than 0 or 1 keeps the current activeType, but the list and loadout are
		// still refreshed.
		switch(index)
		{
			case 0://Offensive
			activeType = PowerupData.POWERUP_TYPE.OFFENSIVE;
			break;

			case 1://Defensive
			activeType = PowerupData.POWERUP_TYPE.DEFENSIVE;
			break;

		}

		list.RefreshList();
		loadout.RefreshLoadOut();
	}

	public void ShowPowerUpDetails(PowerupData.POWERUP_ID id)
	{
		Debug.Log ("Show Details");
		SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR1,0.5f);
		activePowerUpId = id;
		details.RefreshDetails(id);
	}

	public void AssignPowerUpLoadout()
	{

		// Writes the last id received by ShowPowerUpDetails into slot loadout.ActiveSlot of the
		// array for the current tab.
		if(activeType == PowerupData.POWERUP_TYPE.OFFENSIVE)
		{
			GlobalData.PowerLoadOut.offensiveLoadOut[loadout.ActiveSlot] = activePowerUpId;
		}
		else if(activeType == PowerupData.POWERUP_TYPE.DEFENSIVE)
		{
			GlobalData.PowerLoadOut.defensiveLoadOut[loadout.ActiveSlot] = activePowerUpId;
		}

		SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2,0.5f);
		loadout.RefreshLoadOut();
	}

	public void UnlockPowerUp()
	{
		PowerupData powerUp = Grid.dataFactory.FindPowerUpbyId(activePowerUpId);

		// If gold is short, for example 80 against a cost of 100, the method switches to WARNING,
		// shows the dialog, mutes the list and returns with inventory and gold unchanged.
		if(GlobalData.Currencies.GetCurrency(GlobalData.Currencies.Type.GOLD) < powerUp.coinCost)
		{
			state = STATES.WARNING;
			Grid.dialogBox.ShowDialog(UIDialogBox.TYPE.TYPE_CLOSE,"ID_WARNING","ID_NOT_ENOUGH_FUNDS");
			list.Mute();
			SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB,0.5f);

			return;
		}

		// Unlocks first and then deducts the cost; refreshing the details afterwards lets IsLocked
		// reflect the purchase on the next Submit.
		GlobalData.PowerUpInventory.UnlockPowerup(activeType,activePowerUpId);
		GlobalData.Currencies.DeductCurrency(GlobalData.Currencies.Type.GOLD,powerUp.coinCost);
		SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2,0.5f);
		details.RefreshDetails(activePowerUpId);
	}

	public void Show()
	{
		GetComponent<UIPanelAnimator>().Show();
	}
	public void Hide()
	{	
		SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB,0.5f);
		GetComponent<UIPanelAnimator>().Hide();
		// Every hide saves the global data, including any loadout or unlock changes made in this
		// menu.
		GlobalData.StoreToSaveData();
	}

}
