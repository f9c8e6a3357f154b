/*
 * Shows one upgrade card; assigning data reads the lock state from the inventory, and a locked
 * card gets the lock icon and is greyed to 170/255.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeCard : MonoBehaviour
{

	[SerializeField] Image lockIcon;
	[SerializeField] Image cardImage;

	UpgradeCardData data;

	bool isLocked;
	Color cardColorUnlocked = new Color32(255, 255, 255, 255);
	Color cardColorLocked = new Color32(170, 170, 170, 255);

	/// <summary>
	/// Setting IsLocked changes only the flag, not the lock icon or the tint.
	/// </summary>
	public bool IsLocked
	{
		get
		{
			return isLocked;
		}
		set
		{
			isLocked = value;
		}
	}

	void Start()
	{

	}

	void Update()
	{

	}

	public void AssignCardData(UpgradeCardData cardData)
	{
		data = cardData;
		cardImage.sprite = data.cardImage;

		cardImage.gameObject.SetActive(true);

		isLocked = GlobalData.UpgradeCardsInventory.IsUpgradeLocked(data.id);

		lockIcon.gameObject.SetActive(isLocked);
		cardImage.color = isLocked? cardColorLocked : cardColorUnlocked;
	}

	public void Disable()
	{
		cardImage.gameObject.SetActive(false);
	}
}
