/*
 * Rolls each entry of a copied loot table and grants the drops one at a time. SetLootTable copies
 * the list and starts GiveLoot. For each entry, GiveLoot scales chance and amount by global
 * multipliers and caps chance at 1. On success it adds the currency, plays a sound and shows
 * floating text, then pauses 0.45 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LootGiver : MonoBehaviour
{
	private List<EnemyData.LootTable> lootTable;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public void SetLootTable(List<EnemyData.LootTable> table)
	{
		// The copy means later changes to the caller's list do not affect a roll already in
		// progress.
		lootTable = new List<EnemyData.LootTable>(table);
		StartCoroutine(GiveLoot());
	}

	IEnumerator GiveLoot()
	{
		FloatyTextManager.ICONS icon = FloatyTextManager.ICONS.COINS;
		foreach (EnemyData.LootTable loot in lootTable)
		{
			float chance = loot.chance * GameConstants.DROP_RATE_MULTIPLIER;
			// The cast truncates, so an amount of 3 with a multiplier of 1.5 gives 4.
			int amount = (int)((float)loot.amount * GameConstants.DROP_QUANTITY_MULTIPLIER);

			if (chance > 1f)
			{
				chance = 1f;
			}

			if (Random.Range(0f, 1f) <= chance)
			{
				// A type not listed here keeps the previous icon, which starts as coins.
				switch (loot.item)
				{
					case GlobalData.Currencies.Type.GOLD:
						icon = FloatyTextManager.ICONS.COINS;
						break;
					case GlobalData.Currencies.Type.GEM:
						icon = FloatyTextManager.ICONS.GEMS;
						break;
					case GlobalData.Currencies.Type.REPAIRKIT:
						icon = FloatyTextManager.ICONS.REPAIR_KIT;
						break;
					case GlobalData.Currencies.Type.STOCKCRATE:
						icon = FloatyTextManager.ICONS.SUPPLY_KIT;
						break;
				}
				GlobalData.Currencies.AddCurrency(loot.item, amount);
				SoundManager.PlaySfx(SoundManager.SfxIndex.PICKUP, 0.5f);
				Grid.floatyTextManager.ShowFloatyTextWithIcon("+" + amount, transform.position, icon);
				yield return new WaitForSeconds(0.45f);
			}
		}
	}
}
