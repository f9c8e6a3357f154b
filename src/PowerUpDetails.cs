using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the detail panel for one power-up. It shows the unlock button when the power-up is locked
/// and the assign button otherwise.
/// </summary>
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

    private PowerupData temp;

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
        // None means nothing is selected, so the panel keeps its previous contents.
        if (id == PowerupData.POWERUP_ID.NONE)
        {
            return;
        }

        temp = Grid.dataFactory.FindPowerUpbyId(id);
        // IsLocked is public so other code can read the state that the buttons were just set from.
        IsLocked = GlobalData.PowerUpInventory.IsPowerupLocked(temp.type, id);
        lockedIcon.gameObject.SetActive(IsLocked);

        costText.text = temp.coinCost.ToString();
        chargesText.text = temp.charges.ToString();
        cooldownText.text = temp.cooldown.ToString();
        powerUpName.text = temp.powerUpName;
        description.text = StringTable.StringById(temp.descriptionID);
        icon.sprite = temp.thumbnail;

        unlockButton.gameObject.SetActive(IsLocked);
        assignButton.gameObject.SetActive(!IsLocked);
    }
}
