/*
 * Spawns floating text popups from one prefab under a shared parent, each showing a value or text
 * and optionally an icon picked from iconList.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FloatyTextManager : MonoBehaviour {
    /// <summary>
    /// Values index iconList, so the list must follow this order; COUNT only gives the number of
    /// icons.
    /// </summary>
    public enum ICONS
    {
		HEALTH,
        SUPPLY,
		COINS,
		GEMS,
		REPAIR_KIT,
		SUPPLY_KIT,
		COUNT
	}

	public Transform parent;
	public GameObject prefabFloatyText;
	
	public List<Sprite> iconList;

	void Start ()
	{
	
	}

	void Update ()
	{
	
	}
	
	public void ShowPoints(int value, Vector3 position)
	{
		GameObject floatyText = Instantiate(prefabFloatyText, position, Quaternion.identity);
		// With worldPositionStays false, the given position is kept as a local position relative
		// to parent.
		floatyText.transform.SetParent(parent, false);
		
		floatyText.GetComponentInChildren<Text>().text = value.ToString();
		// ShowPoints is the only variant that hides the icon; the others swap in the sprite for
		// their kind.
		floatyText.GetComponentInChildren<Image>().gameObject.SetActive(false);
	}
	
	public void ShowHeal(int value, Vector3 position)
	{
		GameObject floatyText = Instantiate(prefabFloatyText, position, Quaternion.identity);
		floatyText.transform.SetParent(parent, false);
		
		floatyText.GetComponentInChildren<Text>().text = "+" + value.ToString();
		// The first Image found, searching the prefab root before its children, is treated as the
		// icon.
		floatyText.GetComponentInChildren<Image>().sprite = iconList[(int)ICONS.HEALTH];
	}
	
	public void ShowRestock(int value, Vector3 position)
	{
		GameObject floatyText = Instantiate(prefabFloatyText, position, Quaternion.identity);
		floatyText.transform.SetParent(parent, false);
		
		floatyText.GetComponentInChildren<Text>().text = "+" + value.ToString();
		floatyText.GetComponentInChildren<Image>().sprite = iconList[(int)ICONS.SUPPLY];
	}
	
	public void ShowFloatyTextWithIcon(string text, Vector3 position, ICONS icon)
	{
		GameObject floatyText = Instantiate(prefabFloatyText, position, Quaternion.identity);
		floatyText.transform.SetParent(parent, false);
		
		floatyText.GetComponentInChildren<Text>().text = text;
		floatyText.GetComponentInChildren<Image>().sprite = iconList[(int)icon];
	}
}
