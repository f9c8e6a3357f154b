/*
 * Holds one power: a private copy of its data, its remaining charges and its cooldown, with a fill
 * image that drains as the cooldown runs. Changes to charges or to the power held are written to
 * GlobalData.PlayerStats at the index of the power's type, which is what UIPowerPanel.Start reads
 * to restore it. AssignPower fills the slot, UsePower spends charges and empties the slot at zero,
 * and the panel selects slots by hotkey.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPowerSlot : MonoBehaviour {
	[SerializeField]private GameObject prefabUIEffect;
	public enum HOTKEY
	{
		POW_SLOT_1,
		POW_SLOT_2,
		POW_SLOT_3,
		POW_SLOT_4,
	}

	bool occupied;
	bool active;

	float cdTimer;
	int chargesLeft;

	public HOTKEY hotKey;
	public Text chargeText;
	public Image icon;
	public Image highlight;
	[SerializeField] Image cooldown;
	[SerializeField] GameObject button;
	[HideInInspector] public PowerupData powerUpProperties;
	Tutorial tutorial;

	void Awake(){
		// A fresh instance, so copying fields into it in AssignPower leaves the passed-in data
		// object unchanged.
		powerUpProperties = ScriptableObject.CreateInstance<PowerupData>();
		tutorial = GetComponent<Tutorial>();
	}

	void Start () {
	}

	public bool IsOccupied()
	{
		return occupied;
	}

	public int ChargesLeft()
	{
		return chargesLeft;
	}

	public bool IsUseable()
	{
		// PlayerTimeScale shortens the cooldown: a 10-second cooldown at scale 2 is ready after 5
		// seconds of Tick.
		return LevelManager.Tick - cdTimer >= powerUpProperties.cooldown / LevelManager.PlayerTimeScale;
	}

	public PowerupData.POWERUP_ID GetId()
	{
		return powerUpProperties.id;
	}

	public string GetName()
	{
		return powerUpProperties.powerUpName;
	}

	/// <summary>
	/// Does nothing on an empty slot; otherwise it plays the charge-up effect, then sets and saves
	/// the count.
	/// </summary>
	public void SetCharge(int charge)
	{
		if (IsOccupied())
		{
			Instantiate(prefabUIEffect, transform.position, Quaternion.identity);
			SoundManager.PlaySfx(SoundManager.SfxIndex.CHARGE_UP, 0.5f);
			chargesLeft = charge;
			chargeText.text = chargesLeft.ToString();
			GlobalData.PlayerStats.powerCharges[(int)powerUpProperties.type] = chargesLeft;
		}
	}

	/// <summary>
	/// Only raises charges, so a slot already at or above the limit is left as it is.
	/// </summary>
	public void RechargeToLevel(int limit)
	{
		if(chargesLeft < limit)
		{
			SetCharge(limit);
		}
	}

	public void Recharge(int additional)
	{
		// Adds charges, clamped between 0 and the player's slot cap.
		SetCharge(Mathf.Clamp(chargesLeft + additional, 0, GlobalData.PlayerStats.powerUpSlotsCap));
	}

	public void AssignPower(PowerupData p, int charges = 0)
	{
		// Zero means a collected orb: keep the count currently shown, so chargeText must always
		// hold a plain integer, and add the per-orb bonus. Other charges are restored as given.
		bool collected = (charges == 0);
		if (collected)
		{
			charges = int.Parse(chargeText.text);
		}

		// Data is copied only when a different power arrives, so collecting the same power again
		// keeps the current copy.
		if (powerUpProperties.id != p.id)
		{
			powerUpProperties.charges		= p.charges;
			icon.sprite						= p.inGame;
			powerUpProperties.type			= p.type; 
			powerUpProperties.powerUpName	= p.powerUpName; 
			powerUpProperties.id			= p.id;
			powerUpProperties.cooldown		= p.cooldown;
		}

		int additionalChargePerOrb;
		// Types that are neither offensive nor defensive keep this default per-orb bonus.
		additionalChargePerOrb = GameConstants.POWERUP_COLLECT_CHARGE_DEFAULT;

		if (p.type == PowerupData.POWERUP_TYPE.OFFENSIVE)
		{
			additionalChargePerOrb = GlobalData.PlayerStats.offensivePowerUpOrbCount;
		}
		else
		if (p.type == PowerupData.POWERUP_TYPE.DEFENSIVE)
		{
			additionalChargePerOrb = GlobalData.PlayerStats.defensivePowerUpOrbCount;
		}

		if (!collected)
		{
			additionalChargePerOrb = 0;
		}

		// With 3 charges shown, an offensive orb count of 2 and a cap of 10, the result is 5;
		// restored charges get no bonus.
		chargesLeft					= Mathf.Clamp(charges + additionalChargePerOrb, charges, GlobalData.PlayerStats.powerUpSlotsCap);
		chargeText.text				= chargesLeft.ToString();
		icon.gameObject.SetActive(true);
		button.SetActive(true);

		occupied = true;
		// The cooldown is cleared so a newly assigned power can be used right away.
		cdTimer = 0;
		cooldown.fillAmount = 0;

		int type = (int)powerUpProperties.type;

		GlobalData.PlayerStats.powerUp[type]		= powerUpProperties.id;
		GlobalData.PlayerStats.powerCharges[type]	= chargesLeft;

		if(tutorial != null)
		{
			tutorial.StartTutorialSequence(2f);
		}
	}

	public int UsePower()
    {
        // Each use subtracts the power's per-use cost, so 5 charges with a cost of 2 leave 3.
        chargesLeft -= powerUpProperties.charges;
        GlobalData.PlayerStats.powerCharges[(int)powerUpProperties.type] = chargesLeft;

        cdTimer = LevelManager.Tick;
        cooldown.fillAmount = 1;

        // An emptied slot clears its save entry and cooldown, leaving it free for the next power.
        if (chargesLeft <= 0)
        {
            chargesLeft = 0;
            icon.gameObject.SetActive(false);
			button.SetActive(false);
            occupied = false;

            int type = (int)powerUpProperties.type;

            GlobalData.PlayerStats.powerUp[type]        = PowerupData.POWERUP_ID.NONE;
            GlobalData.PlayerStats.powerCharges[type]   = 0;

            cdTimer = 0;
            cooldown.fillAmount = 0;
        }

		return chargesLeft;
    }

	/// <summary>
	/// The hotkey axis is looked up by the enum's name, such as "POW_SLOT_1".
	/// </summary>
	public bool CheckHotKeyPress()
	{
		if(GameInput.GetAxis(hotKey.ToString()) > 0)
		{
			return true;
		}

		return false;
	}

	public void SetHighlight(bool show)
	{
		// Empty slots are never highlighted.
		if (occupied)
		{
			active = show;
		}
		else
		{
			active = false;
		}
	}

	// Update is called once per frame
	void Update () {
		if (cooldown.fillAmount > 0)
		{
			// Drains 1/cooldown per scaled second, so the fill empties after cooldown /
			// PlayerTimeScale seconds, the same span that IsUseable waits.
			cooldown.fillAmount -= ((1.0f / powerUpProperties.cooldown) * (Time.deltaTime * LevelManager.PlayerTimeScale));
		}

		chargeText.text = chargesLeft.ToString();
		highlight.gameObject.SetActive(active);
	}
}
