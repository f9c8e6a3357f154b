/*
 * Shows the player's life and stock as text and fill bars, refreshing them every frame from
 * GlobalData.PlayerStats. In the war room, LB and RB act as shortcuts for the repair and restock
 * buttons, which spend one repair kit or stock crate to refill.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfo : MonoBehaviour {

    public Text textLife;
    public Text textStocks;
    public Image lifeBar;
    public Image stocksBar;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // The int casts drop fractions, so a life of 57.8 out of 100 shows as "57/100".
        textLife.text = (int)GlobalData.PlayerStats.life + "/" + (int)GlobalData.PlayerStats.maxLife;
        textStocks.text = (int)GlobalData.PlayerStats.stock + "/" + (int)GlobalData.PlayerStats.maxStock;

        lifeBar.fillAmount = GlobalData.PlayerStats.LifePercent();
        stocksBar.fillAmount = GlobalData.PlayerStats.StockPercent();

        // The shoulder-button shortcuts work only in the WAR_ROOM state, so they cannot spend
        // items at other times.
        if(WarRoom.currentState == WarRoom.STATES.WAR_ROOM)
        {
            if(GameInput.GetButtonDown(GameConstants.AXIS_GAMEPAD_LB))
            {
                OnClick_Repair();
            }
            else if(GameInput.GetButtonDown(GameConstants.AXIS_GAMEPAD_RB))
            {
                OnClick_Restock();
            }
        }
    }

    public void OnClick_Repair()
    {
        // Needs at least one repair kit and life below 100%. At full life the kit is not spent,
        // and the ABSORB sound signals the refusal.
        if (GlobalData.Currencies.GetCurrency(GlobalData.Currencies.Type.REPAIRKIT) >= 1 && GlobalData.PlayerStats.LifePercent() < 1f)
        {
            SoundManager.PlaySfx(SoundManager.SfxIndex.HEAL);
            GlobalData.PlayerStats.Repair(GameConstants.REPAIR_AMOUNT);
            GlobalData.Currencies.DeductCurrency(GlobalData.Currencies.Type.REPAIRKIT,1);
        }
        else
        {
            SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB);
        }
    }

    public void OnClick_Restock()
    {
        // Same rule as repair, using stock crates and the stock percentage.
        if (GlobalData.Currencies.GetCurrency(GlobalData.Currencies.Type.STOCKCRATE) >= 1 && GlobalData.PlayerStats.StockPercent() < 1f)
        {
            SoundManager.PlaySfx(SoundManager.SfxIndex.HEAL);
            GlobalData.PlayerStats.Resupply(GameConstants.RESUPPLY_AMOUNT);
            GlobalData.Currencies.DeductCurrency(GlobalData.Currencies.Type.STOCKCRATE, 1);
        }
        else
        {
            SoundManager.PlaySfx(SoundManager.SfxIndex.ABSORB);
        }
    }
}
