/*
 * Spawns power-up drops of one type during a level. Start fills powerUpList from the saved loadout
 * for that type. If a matching spawn upgrade is active, Start also raises spawnChance by 0.10 or
 * 0.20 and clamps it to 0..1. Update waits until a session is running and the game is not paused.
 * Then it checks every spawnInterval ticks and, with probability spawnChance, instantiates a drop
 * that refers back to this manager and to a random index in powerUpList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PowerupManager : MonoBehaviour 
{
	public List<PowerupData> powerUpList {get;set;}

	public PowerupData.POWERUP_TYPE type;
	
	public float spawnInterval;
	
	public float spawnChance;

	private float spawnCounter;

	private bool generate;

	private float spawnChanceModifier;
	Tutorial tutorial;

	void Start () 
	{
		powerUpList = new List<PowerupData>();
		PowerupData powerUp;
		// A type other than OFFENSIVE or DEFENSIVE leaves the list empty, so Update returns early
		// every frame.
		if(type == PowerupData.POWERUP_TYPE.OFFENSIVE)
		{
			// The plain upgrade is checked first, so if both upgrades are active the modifier is
			// 0.10.
			if(GlobalData.ActiveUpgrades.IsUpgradeActive(UpgradeCardData.CARD_ID.RED_SPAWN_UP))
			{
				spawnChanceModifier = 0.10f;
			}
			else if(GlobalData.ActiveUpgrades.IsUpgradeActive(UpgradeCardData.CARD_ID.RED_SPAWN_UP_PLUS))
			{
				spawnChanceModifier = 0.20f;
			}
			for(int i=0; i<GameConstants.POWER_LOADOUT_COUNT; i++)
			{


				powerUp = Grid.dataFactory.FindPowerUpbyId(GlobalData.PowerLoadOut.offensiveLoadOut[i]);

				powerUpList.Add(powerUp);
			}
		}
		else if(type == PowerupData.POWERUP_TYPE.DEFENSIVE)
		{
			if(GlobalData.ActiveUpgrades.IsUpgradeActive(UpgradeCardData.CARD_ID.BLUE_SPAWN_UP))
			{
				spawnChanceModifier = 0.10f;
			}
			else if(GlobalData.ActiveUpgrades.IsUpgradeActive(UpgradeCardData.CARD_ID.BLUE_SPAWN_UP_PLUS))
			{
				spawnChanceModifier = 0.20f;
			}
			for(int i=0; i<GameConstants.POWER_LOADOUT_COUNT; i++)
			{				
				powerUp = Grid.dataFactory.FindPowerUpbyId(GlobalData.PowerLoadOut.defensiveLoadOut[i]);

				powerUpList.Add(powerUp);
			}
		}
		
		// For example, 0.85 + 0.20 = 1.05 is clamped to 1.0, so every interval spawns a drop.
		spawnChance = Mathf.Clamp01(spawnChance + spawnChanceModifier);
		spawnCounter = 0;

		tutorial = GetComponent<Tutorial>();
	}

	void Update () 
	{
		if(LevelManager.IsPaused)
		{
			return;
		}

		if(powerUpList.Count == 0)
			return;

		if(!LevelManager.SessionStarted)
		{
			return;
		}

		// A counter of 0 means timing has not started; the first running frame stamps the current
		// tick, so the first interval counts from then.
		if(spawnCounter == 0)
		{
			spawnCounter = LevelManager.Tick;
		}

		float rng = UnityEngine.Random.Range(0f,1f);
		
		// With interval 5 and a stamp at tick 12, the roll happens at tick 17 or later. The stamp
		// resets whether or not the roll spawns, so a failed roll waits a full interval.
		if(LevelManager.Tick - spawnCounter >= spawnInterval)
		{
			if(rng<=spawnChance)
			{
				int index = UnityEngine.Random.Range(0,powerUpList.Count);
				GameObject drop = Instantiate(Grid.prefabFactory.powerUpDrop,transform.position,Quaternion.identity);
				PowerUp power = drop.GetComponent<PowerUp>();
				// The drop gets the PowerupManager on this GameObject and an index into its
				// powerUpList, from which it can look up its data.
				power.parent = GetComponent<PowerupManager>();
				power.powerUpDataIndex = index;

				if(tutorial != null)
				{
					// Tutorial sequence 4 is started on each spawn, but only when a Tutorial
					// component is present.
					tutorial.StartTutorialSequence(4);
				}

			}

			spawnCounter = LevelManager.Tick;
		}
	}

	public void Prepare(int waveCount)
	{


	}


}
