/*
 * Routes power use through a list of slots and tracks which slot is active. A power goes to slot 0
 * if offensive and to slot 1 otherwise, and Start restores the two saved powers from PlayerStats.
 * Changing the active slot only sets a flag, and Update redraws every highlight on the next
 * unpaused frame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class UIPowerPanel : MonoBehaviour {
	public List<UIPowerSlot> powerSlot;

    int nextFreeSlot;
	int activePower = -1;
	bool refreshHighlight;

    public int GetActivePower()
    {
        return activePower;
    }

	public void SetActivePower(int slot)
	{
		activePower = slot;
		refreshHighlight = true;
	}

    /// <summary>
    /// Returns the first unoccupied slot index, or -1 when every slot is taken.
    /// </summary>
    public int GetFreeSlot()
    {
		int i = 0;

        for (i = 0; i < powerSlot.Count; i++)
		{
			if (!powerSlot[i].IsOccupied())
			{
				break;
			}
		}

		if (i >= powerSlot.Count)
		{
			nextFreeSlot = -1;
		}
		else
		{
			nextFreeSlot = i;
		}

        return nextFreeSlot;
    }

    public void AssignPower(PowerupData p, int charges = 0)
	{
		int slot = 0;
		if (p.type == PowerupData.POWERUP_TYPE.OFFENSIVE)
		{
			slot = 0;
		}
		else
		{
			slot = 1;
		}

		// The first power assigned while nothing is selected becomes the active one.
		if (activePower == -1)
		{
			SetActivePower(slot);
		}

        powerSlot[slot].AssignPower(p, charges);
	}

	/// <summary>
	/// Returns the active power's data and spends its charges. It returns null when nothing is
	/// active, the slot is empty or the power is still cooling down. The selection clears when the
	/// slot is found empty or when this use leaves no charges.
	/// </summary>
	public PowerupData UseActivePower()
	{
		if (activePower > -1)
		{
			if (powerSlot[activePower].IsOccupied())
			{
				if (powerSlot[activePower].IsUseable())
				{
					PowerupData powerUpProperties = powerSlot[activePower].powerUpProperties;

					if (powerSlot[activePower].UsePower() <= 0)
					{
						SetActivePower(-1);
					}

					return powerUpProperties;
				}
			}
			else
			{
				SetActivePower(-1);
			}
		}

		return null;
	}

	/// <summary>
	/// Uses a given slot without touching the active selection, and also requires charges above
	/// zero.
	/// </summary>
	public PowerupData UsePower(int slot)
	{
		if (powerSlot[slot].IsOccupied() && powerSlot[slot].IsUseable() && powerSlot[slot].ChargesLeft() > 0)
		{
			PowerupData powerUpProperties = powerSlot[slot].powerUpProperties;
			powerSlot[slot].UsePower();
			return powerUpProperties;
		}

		return null;
	}

	void Awake () {
	}

	void Start () {
		if(GlobalData.PlayerStats.powerUp[0] != PowerupData.POWERUP_ID.NONE)
		{
			AssignPower(Grid.dataFactory.FindPowerUpbyId(GlobalData.PlayerStats.powerUp[0]), GlobalData.PlayerStats.powerCharges[0]);
		}

		if (GlobalData.PlayerStats.powerUp[1] != PowerupData.POWERUP_ID.NONE)
		{
			AssignPower(Grid.dataFactory.FindPowerUpbyId(GlobalData.PlayerStats.powerUp[1]), GlobalData.PlayerStats.powerCharges[1]);
		}
	}

	void Update () {
		// While the level is paused, both hotkeys and highlight refreshes are skipped.
		if(LevelManager.IsPaused)
		{
			return;
		}

		CheckSlotHotKey();

		if (refreshHighlight)
		{
			for(int i=0;i<powerSlot.Count;i++)
			{
				powerSlot[i].SetHighlight(false);
			}

			if (activePower > -1)
			{
				powerSlot[activePower].SetHighlight(true);
			}

			refreshHighlight = false;
		}
	}

	/// <summary>
	/// The first pressed hotkey wins; a press on an empty slot ends the check without changing the
	/// selection.
	/// </summary>
	void CheckSlotHotKey()
	{
		for(int i=0;i<powerSlot.Count;i++)
		{
			if(powerSlot[i].CheckHotKeyPress())
			{
				if(powerSlot[i].IsOccupied())
				{
					SetActivePower(i);
				}

				return;
			}
		}
	}
}
