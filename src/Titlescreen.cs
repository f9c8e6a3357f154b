/*
 * Runs the title screen as a three-phase state machine stepped by Update. Start resets the tick,
 * initializes the shared tables and managers, and starts ads where supported. The first frame
 * shows the title, loads save data and unlocks map 0. In TITLE, each frame keeps the background
 * enemies respawning and waits for input. The frame after a press loads the next scene.
 */
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class Titlescreen : MonoBehaviour {

	public enum Phase { PREP_TITLE, TITLE, LEAVE_TITLE }

	public GameObject triggerToStart;
	public GameObject title;
	public List<EnemyManager> enemyManager;

	const string ANIM_TRIGGER_IDLE = "IDLE";
	const string ANIM_TRIGGER_DISAPPEAR = "DISAPPEAR";

	public Phase CurrentPhase {
		get;
		set;
	}

	void Start() {
		LevelManager.Tick = 0f;
		CurrentPhase = Phase.PREP_TITLE;

		StringTable.Initialize();
		SoundManager.Initialize();
		GlobalData.Initialize();
		MapTable.Initialize();
		Grid.loadingScreen.Hide();

		if (Monetization.isSupported) {
			Monetization.Initialize(GameConstants.AD_GAME_ID, GameConstants.UNITY_ADS_TEST_MODE);
			Debug.Log("Unity Ads initializing");
		}
	}

	void Update() {
		switch (CurrentPhase) {
			case Phase.PREP_TITLE:
				triggerToStart.SetActive(true);
				title.SetActive(true);
				title.GetComponent<Animator>().SetTrigger(ANIM_TRIGGER_IDLE);
				// Moving to TITLE here means this setup block runs only once.
				CurrentPhase = Phase.TITLE;
				Input.simulateMouseWithTouches = true;
				GlobalData.LoadFromSaveData();
				GlobalData.MapInfo.Unlock(0);
				break;
			case Phase.TITLE:
				LevelManager.Tick += Time.deltaTime;

				int disabledCount = 0;
				foreach (EnemyManager eManager in enemyManager) {
					if (!eManager.GetEnemiesExist())
						disabledCount++;
				}

				// Enemies are regenerated only when every manager reports none left. With three
				// managers, all three must be empty before the graveyard is purged and each spawns
				// one enemy.
				if(disabledCount == enemyManager.Count) {
					Grid.graveyard.PurgeGraveyard();
					foreach (EnemyManager eManager in enemyManager)
						eManager.GenerateEnemies(1);
				}

				if (GameInput.GetAxis("Fire1") > 0) {
					SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2, 0.5f);
					title.GetComponent<Animator>().SetTrigger(ANIM_TRIGGER_DISAPPEAR);
					triggerToStart.SetActive(false);
					CurrentPhase = Phase.LEAVE_TITLE;
				} else if (GameInput.GetButtonDown("Cancel")) {
					Application.Quit();
				}
				break;
			case Phase.LEAVE_TITLE:
				// A tutorial state of 0 goes straight to the first map; any other value opens the
				// war room in planning mode.
				if (Tutorial.SaveState == 0) {
					Grid.loadingScreen.Show();
					SceneManager.LoadScene(GameConstants.SCENE_MAP1);
				} else {
					WarRoom.mode = WarRoom.MODE.PLANNING;
					SceneManager.LoadScene(GameConstants.SCENE_WAR_ROOM);
				}
				break;
		}
	}
}
