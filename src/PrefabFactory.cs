/*
 * Holds Inspector-assigned prefabs and sprites for other code to instantiate, including tables
 * that map power-up ids and upgrade-card ids to prefabs. The two empty subclasses close the
 * generic SerializableDictionary over concrete key types so the tables can be serialized; the
 * fields are built through its New helper.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PrefabFactory : MonoBehaviour 
{
	public List<GameObject> listBackground;

	public GameObject lootGiver;

	public GameObject powerUpDrop;

	public List<Sprite> currencySprite;

	public GameObject statusBubble;

	public GameObject powerUpChargeOrbOffensive;

	public GameObject powerUpChargeOrbDefensive;

	public PowerupIDPrefabDictionary powerupTable = SerializableDictionary<PowerupData.POWERUP_ID,GameObject>.New<PowerupIDPrefabDictionary>();
	public UpgradeCardIDPrefabDictionary upgradePrefabs = SerializableDictionary<UpgradeCardData.CARD_ID,GameObject>.New<UpgradeCardIDPrefabDictionary>();

	void Start () 
	{
		
	}

	void Update () 
	{
		
	}

}

[Serializable]
public class PowerupIDPrefabDictionary:SerializableDictionary<PowerupData.POWERUP_ID,GameObject>
{
	
}

[Serializable]
public class UpgradeCardIDPrefabDictionary:SerializableDictionary<UpgradeCardData.CARD_ID,GameObject>
{
	
}
