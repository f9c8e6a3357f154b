/*
 * Fills a details panel for one power-up ID with its name, localized description, thumbnail, cost,
 * charges and cooldown. It also shows whether the player has it unlocked, showing either the
 * unlock button or the assign button.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpDetails : MonoBehaviour
{

    [SerializeField]
    private Text powerUpName;
    [SerializeField]
    private Text description;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text costText;
    [SerializeField]
    private Image lockedIcon;
    [SerializeField]
    private Text cooldownText;
    [SerializeField]
    private Text chargesText;
    [SerializeField]
    private Transform assignButton;
    [SerializeField]
    private Transform unlockButton;

    private PowerupData powerUpData;

    public bool IsLocked { get; set; }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void RefreshDetails(PowerupData.POWERUP_ID id)
    {
        // NONE leaves the panel as it was, including the previous IsLocked value.
        if (id == PowerupData.POWERUP_ID.NONE)
        {
            return;
        }

        powerUpData = Grid.dataFactory.FindPowerUpbyId(id);
        // IsLocked is public, so other code can read the lock state for the power-up shown last.
        IsLocked = GlobalData.PowerUpInventory.IsPowerupLocked(powerUpData.type, id);
        lockedIcon.gameObject.SetActive(IsLocked);

        costText.text = powerUpData.coinCost.ToString();
        chargesText.text = powerUpData.charges.ToString();
        cooldownText.text = powerUpData.cooldown.ToString();
        powerUpName.text = powerUpData.powerUpName;
        description.text = StringTable.StringById(powerUpData.descriptionID);
        icon.sprite = powerUpData.thumbnail;

        unlockButton.gameObject.SetActive(IsLocked);
        assignButton.gameObject.SetActive(!IsLocked);
    }
}
