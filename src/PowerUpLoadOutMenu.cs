/*
 * Shows the current offensive or defensive loadout as a row of slot icons and moves a highlight
 * between slots with the horizontal UI axis. Input is read at most once per
 * GameConstants.INPUT_INTERVAL, and each step is clamped to the range of slots. RefreshLoadOut
 * sets each slot's thumbnail from GlobalData.PowerLoadOut and tints the slots by
 * PowerUpMenu.activeType.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpLoadOutMenu : MonoBehaviour
{
    [SerializeField]
    Image[] icons;
    [SerializeField]
    Image[] slots;
    [SerializeField]
    Image highlight;

    Image imageComponent;

    /// <summary>
    /// Slot tints for the two loadout types, applied in RefreshLoadOut.
    /// </summary>
    Color offensiveLoadoutColor = new Color32(255, 52, 0, 255);
    Color defensiveLoadoutColor = new Color32(0, 52, 255, 255);

    // Use this for initialization
    void Start()
    {
        imageComponent = GetComponent<Image>();
        // Delayed a little, like PowerUpList, so the loadout is read after other objects have
        // started.
        Invoke("RefreshLoadOut", 0.01f);
    }

    // Update is called once per frame
    void Update()
    {
        if(Time.time >= inputTime)
        {
            inputTime = Time.time + GameConstants.INPUT_INTERVAL;
            float val = GameInput.GetAxis(GameConstants.AXIS_HORIZONTAL_UI);

            // Only a fully pressed axis (-1 or 1) moves the highlight; clamping stops it at slot 0
            // and at POWER_LOADOUT_COUNT - 1.
            if (val <= -1)
            {
                ActiveSlot = Mathf.Clamp(ActiveSlot - 1, 0, GameConstants.POWER_LOADOUT_COUNT - 1);
            }
            else if (val >= 1)
            {
                ActiveSlot = Mathf.Clamp(ActiveSlot + 1, 0, GameConstants.POWER_LOADOUT_COUNT - 1);
            }
            else {
                // With no full press, the timer is not pushed ahead, so the next press acts at
                // once instead of waiting out the interval.
                inputTime = Time.time;
            }
        }
    }

    float inputTime;

    int activeSlot;
    public int ActiveSlot
    {
        get
        {
            return activeSlot;
        }
        set
        {
            SetActiveSlot(value);
        }
    }
    /// <summary>
    /// Also plays the cursor sound even when clamping leaves the slot unchanged.
    /// </summary>
    public void SetActiveSlot(int s)
    {
        SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR1);
        activeSlot = s;
        // Moves the highlight under the chosen icon's parent and centres it; as first sibling it
        // is drawn before, and so behind, the icon.
        highlight.transform.SetParent(icons[activeSlot].transform.parent);
        highlight.transform.localPosition = Vector3.zero;
        highlight.transform.SetAsFirstSibling();
    }

    public void RefreshLoadOut()
    {
        if (PowerUpMenu.activeType == PowerupData.POWERUP_TYPE.OFFENSIVE)
        {
            // Expects at least POWER_LOADOUT_COUNT entries in icons, slots and the active loadout
            // array; each ID is turned into its thumbnail through the data factory.
            for (int i = 0; i < GameConstants.POWER_LOADOUT_COUNT; i++)
            {
                icons[i].sprite = Grid.dataFactory.FindPowerUpbyId(GlobalData.PowerLoadOut.offensiveLoadOut[i]).thumbnail;
                slots[i].color = offensiveLoadoutColor;
            }
        }
        else if (PowerUpMenu.activeType == PowerupData.POWERUP_TYPE.DEFENSIVE)
        {
            for (int i = 0; i < GameConstants.POWER_LOADOUT_COUNT; i++)
            {
                icons[i].sprite = Grid.dataFactory.FindPowerUpbyId(GlobalData.PowerLoadOut.defensiveLoadOut[i]).thumbnail;
                slots[i].color = defensiveLoadoutColor;
            }
        }
    }
}
