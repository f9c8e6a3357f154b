/*
 * Runs one level as a per-frame state machine. Update switches on CurrentPhase, and a timed step
 * goes through StartWaitPhase, which stores the next phase and holds the machine in WAIT until
 * Tick has moved on by the given duration. A wave runs PREP_WAVE, WAVE_NUMBER, READY, SET, GO and
 * then PLAY. Clearing every enemy manager loops back to PREP_WAVE, or to INTERMISSION on
 * checkpoint waves. Running out of life or stock goes through the continue prompt to either a
 * refill or GAME_OVER, and every ending passes through SUMMARY and SUMMARY_WAIT to a scene load.
 * Static members share the pause flag, the Tick clock, the time scales and the life and stock
 * helpers with other scripts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
	/// <summary>
	/// A value with no case in Update, or with an empty case such as LOADING_SCENE, leaves the
	/// machine idle in that phase.
	/// </summary>
	public enum Phase
	{
		TUTORIAL,
		PREP_WAVE,
		READY,
		SET,
		GO,
		WAVE_NUMBER,
		FIRST_WAIT,
		WAIT,
		PLAY,
		GAME_OVER,
		WIN,
		SUMMARY,
		SUMMARY_WAIT,
		INTERMISSION,
		LOADING_SCENE,
		MAP_BADGE,
		CONTINUE_PROMPT,
		CONTINUE_WAIT,
		CONTINUE_YES,
	}

	/// <summary>
	/// When set, enemy managers get demoMode and PLAY skips both the loss check and the wave-clear
	/// check, so the level stays in PLAY.
	/// </summary>
	public bool Endless;

	public AudioClip gameClip;

	/// <summary>
	/// Becomes the music clip when SUMMARY starts.
	/// </summary>
	[SerializeField] AudioClip endClip;

	public Text waveText;
	public Text enemyCountText;
	public GameObject waveCounter;
	public Text waveCounterText;
	public CanvasGroup hudLayer;
	public CanvasGroup uiLayer;

	public GameObject prefabBitmapTextReady;
	public GameObject prefabBitmapTextSet;
	public GameObject prefabBitmapTextGo;
	public GameObject prefabBitmapTextGameOver;
	public GameObject prefabSummaryMenu;

	public Image lifeBar;
	public Image resourcesBar;
	public Image enemyCountBar;
	[SerializeField] Button pauseButton;

	/// <summary>
	/// Triggers given to cageControls to set or test the player character's animation state.
	/// </summary>
	const string ANIM_TRIGGER_APPEAR = "APPEAR";
	const string ANIM_TRIGGER_DISAPPEAR = "DISAPPEAR";
	const string ANIM_TRIGGER_INVISIBLE = "INVISIBLE";
	const string ANIM_TRIGGER_IDLE = "IDLE";
	const string ANIM_TRIGGER_WIN = "WIN";
	const string ANIM_TRIGGER_DEAD = "DEAD";

	const string TAG_ENEMY_MANAGER = "ENEMY_MANAGER";

	/// <summary>
	/// Both are measured in Tick, which only advances while unpaused, so a pending wait stops while
	/// the game is paused.
	/// </summary>
	private float waitTime;
	private float waitStart;

	/// <summary>
	/// Phase that WAIT switches to once waitTime has passed; StartWaitPhase sets it.
	/// </summary>
	private Phase queuePhase = Phase.READY;

	private bool startGame = false;

	/// <summary>
	/// Replaced by the background's own list in LoadBackground, so it holds the managers of the
	/// loaded map.
	/// </summary>
	private List<EnemyManager> enemyManager;
	private CageControls cageControls;

	private GameObject summaryMenu;

	private AudioSource audioSource;

	/// <summary>
	/// While true, Update skips the phase switch and only watches whether the pause menu has closed
	/// so it can resume.
	/// </summary>
	public static bool IsPaused { get; set; }

	/// <summary>
	/// Sum of scaled Time.deltaTime over unpaused frames, reset to 0 in Start; a timeScale of 0
	/// also stops it.
	/// </summary>
	public static float Tick { get; set; }

	/// <summary>
	/// True from READY until the wave is won or the game is over.
	/// </summary>
	public static bool MovementAllowed { get; set; }

	public static bool SessionStarted { get; set; }
	/// <summary>
	/// Copied from PlayerStats.currentWave in Start and PREP_WAVE only, so it keeps the wave just
	/// played after the win increments the stored wave.
	/// </summary>
	public static int CurrentWave { get; set; }

	public Phase CurrentPhase { get; set; }

	GameObject background;
	int backgroundIndex;

	float mapSelectTimer = 0f;

	/// <summary>
	/// Sum of enemyCount over the generating managers for the current wave; it is the denominator
	/// of the enemy bar.
	/// </summary>
	int enemyCountTotal;

	/// <summary>
	/// Last wave of the selected map; going past it in INTERMISSION grants the map badge and
	/// restarts at wave 1.
	/// </summary>
	int maxWave;

	UIPowerSlot offensivePowerSlot, defensivePowerSlot;

	public static float PlayerTimeScale = 1f;
	/// <summary>
	/// Time.timeScale saved by FreezeGameplay and restored by UnfreezeGameplay; freezing while
	/// already frozen keeps the speed saved before.
	/// </summary>
	public static float GlobalTimeScale = 1f;
	public static float EnemyTimeScale = 1f;

	public static List<EnemyPhysicObject> EnemyPhysicObjectsList = new List<EnemyPhysicObject>();

	public static void AddScore(int val)
	{
		GlobalData.PlayerStats.score += val;
	}

	public static long GetScore()
	{
		return GlobalData.PlayerStats.score;
	}

	/// <summary>
	/// Returns true only when an unpaused game wakes a sleeping body. Putting a body to sleep also
	/// returns false, so false means either that or no change. For example, paused with the body
	/// awake gives Sleep and false; unpaused with it asleep gives WakeUp and true.
	/// </summary>
	public static bool PhysicsCheck(Rigidbody2D rb)
	{
		if (IsPaused)
		{
			if (rb.IsAwake())
			{
				Debug.Log("Put to sleep");
				rb.Sleep();
				return false;
			}
			else
			{
				Debug.Log("Already asleep");
			}
		}
		else
		{
			if (rb.IsSleeping())
			{
				Debug.Log("Wake up");
				rb.WakeUp();
				return true;
			}
			else
			{
				Debug.Log("Already awake");
			}
		}
		return false;
	}

	private void LoadBackground()
	{
		// Drops any earlier background before building the one for the selected map id.
		Destroy(background);

		background = Instantiate(Grid.prefabFactory.listBackground[(int)GlobalData.GetSelectedMapId()]);
		background.transform.parent = transform;
		Background b = background.GetComponent<Background>();
		// Needs cageControls, so Start finds the cage before it calls this.
		cageControls.AssignBarn(b.barn);
		enemyManager = b.enemyManager;
	}

	// Use this for initialization
	void Start()
	{
		// Lets the pause menu toggle the UI and HUD alpha through ShowHideUi.
		Grid.pauseMenu.ShowHideUi = ShowHideUi;
		Grid.levelSummary.summaryWindow.InitializeLists();

		// Statics outlive a scene reload, so each level resets them here; GlobalTimeScale captures
		// the current speed for later unfreezing.
		IsPaused = false;
		Tick = 0f;
		EnemyTimeScale = 1f;
		PlayerTimeScale = 1f;
		GlobalTimeScale = Time.timeScale;

		SessionStarted = false;
		MovementAllowed = false;

		// waitStart and Tick both start at 0, so FIRST_WAIT moves to PREP_WAVE after 2 seconds of
		// Tick.
		CurrentPhase = Phase.FIRST_WAIT;

		if (!SoundManager.isInitialized)
		{
			SoundManager.Initialize();
		}

		audioSource = GetComponent<AudioSource>();
		// Objects are looked up by name, so the scene must contain these names before Start runs.
		cageControls = GameObject.Find("cage").GetComponent<CageControls>();
		offensivePowerSlot = GameObject.Find("slot_pow_1").GetComponent<UIPowerSlot>();
		defensivePowerSlot = GameObject.Find("slot_pow_2").GetComponent<UIPowerSlot>();

		backgroundIndex = Random.Range(0, Grid.prefabFactory.listBackground.Count);
		// Given an empty list first; LoadBackground then replaces it with the background's
		// managers.
		enemyManager = new List<EnemyManager>();
		LoadBackground();

		maxWave = MapTable.GetMaxWave(GlobalData.PlayerStats.mapId);

		Grid.loadingScreen.Hide();


		// Must come after LoadBackground, since it flags the managers that the background
		// supplied.
		if (Endless)
		{
			foreach (EnemyManager em in enemyManager)
			{
				em.demoMode = true;
			}
		}

		CurrentWave = GlobalData.PlayerStats.currentWave;

		waveText.text = CurrentWave.ToString();

	}

	/// <summary>
	/// Raises alpha by 0.05 every 0.1 s of real time, so going from 0 to 1 takes 20 steps, about 2
	/// seconds. It also runs while timeScale is 0, and it stops at once if alpha is already 1.
	/// </summary>
	IEnumerator HUDFadeIn()
	{
		while (hudLayer.alpha < 1f)
		{
			hudLayer.alpha += 0.05f;
			yield return new WaitForSecondsRealtime(0.1f);
		}
	}

	private void OnEnable()
	{
		// Unsubscribed again in OnDisable so that no handler stays attached to this object once it
		// is disabled.
		Grid.gameAssistant.PauseGame += ForcePause;
		Grid.gameAssistant.UnPauseGame += ForceUnpause;
	}

	private void OnDisable()
	{
		Grid.gameAssistant.PauseGame -= ForcePause;
		Grid.gameAssistant.UnPauseGame -= ForceUnpause;
	}

	/// <summary>
	/// While true, closing the pause menu does not resume the game; only ForceUnpause clears it.
	/// </summary>
	bool forcePaused = false;

	// Update is called once per frame
	void Update()
	{
		if(IsPaused == false)
		{
			// Scaled delta, so a frozen timeScale also stops every timed wait.
			float deltaTime = Time.deltaTime;
			Tick += deltaTime;

			// Filled before the switch because PLAY reads these fill amounts to choose the music
			// pitch.
			lifeBar.fillAmount = GlobalData.PlayerStats.LifePercent();
			resourcesBar.fillAmount = GlobalData.PlayerStats.StockPercent();

			switch (CurrentPhase)
			{
				/*************************************************************
				*                   Tutorial
				*************************************************************/
				case Phase.TUTORIAL:
				if(Grid.tutorialControl.IsDone)
				{
					// Moves to FIRST_WAIT with waitStart set to the current Tick, so play starts 2
					// seconds after the tutorial closes.
					startGame = true;
						audioSource.volume = 0.10f;
					waitStart = Tick;
					CurrentPhase = Phase.FIRST_WAIT;

						Grid.tutorialControl.Hide();
						SoundManager.PlaySfx(SoundManager.SfxIndex.CURSOR2, 0.5f);
				}

				break;
				/*************************************************************
				*                   Wait
				*************************************************************/
				case Phase.WAIT:
				// For example, StartWaitPhase(1.75f, Phase.SET) at Tick 10 switches to SET on the
				// first frame where Tick is at least 11.75.
				if ((Tick - waitStart) >= waitTime)
				{
					CurrentPhase = queuePhase;
				}
				break;

				/*************************************************************
				*                   First Wait
				*************************************************************/
				case Phase.FIRST_WAIT:
				if ((Tick - waitStart) >= 2f)
				{
						CurrentPhase = Phase.PREP_WAVE;
				}
				break;

			/*************************************************************
			*                   PREP_WAVE
			*************************************************************/
			case Phase.PREP_WAVE:
					// Runs in a single frame: it clears the graveyard, rereads the wave, generates
					// enemies for each flagged manager and totals them, then moves to WAVE_NUMBER.
					Grid.graveyard.PurgeGraveyard();
					CurrentWave = GlobalData.PlayerStats.currentWave;

				waveText.text = CurrentWave.ToString();

				enemyCountTotal = 0;
				foreach (EnemyManager em in enemyManager)
				{
					if (em.generateEnemies)
					{
							em.GenerateEnemies(CurrentWave);
						enemyCountTotal += em.enemyCount;
					}
				}

				CurrentPhase = Phase.WAVE_NUMBER;
				StartCoroutine(HUDFadeIn());

				waveCounter.GetComponent<Animator>().SetTrigger(ANIM_TRIGGER_APPEAR);
				waveCounter.SetActive(true);

				UpdateEnemyCountText();

				// Only the first active upgrade in this chain applies. With a cap of 10,
				// RECHARGE_50 recharges to 5, and RECHARGE_25 gives RoundToInt(2.5), which Unity
				// rounds to the even value 2.
				if (GlobalData.ActiveUpgrades.IsUpgradeActive(UpgradeCardData.CARD_ID.RECHARGE_25))
				{
					offensivePowerSlot.RechargeToLevel(Mathf.RoundToInt((float)GlobalData.PlayerStats.powerUpSlotsCap * 0.25f));
					defensivePowerSlot.RechargeToLevel(Mathf.RoundToInt((float)GlobalData.PlayerStats.powerUpSlotsCap * 0.25f));
				}
				else if (GlobalData.ActiveUpgrades.IsUpgradeActive(UpgradeCardData.CARD_ID.RECHARGE_50))
				{
					offensivePowerSlot.RechargeToLevel(Mathf.RoundToInt((float)GlobalData.PlayerStats.powerUpSlotsCap * 0.5f));
					defensivePowerSlot.RechargeToLevel(Mathf.RoundToInt((float)GlobalData.PlayerStats.powerUpSlotsCap * 0.5f));
				}
				else if (GlobalData.ActiveUpgrades.IsUpgradeActive(UpgradeCardData.CARD_ID.BETTER_RECHARGE))
				{
					offensivePowerSlot.Recharge(6);
					defensivePowerSlot.Recharge(6);
				}
				break;

			// Shows the number and sound for one frame, then waits 3 seconds before READY.
			case Phase.WAVE_NUMBER:
					waveCounterText.text = CurrentWave.ToString();
						SoundManager.PlaySfx(SoundManager.SfxIndex.WAVE, 0.5f);

					StartWaitPhase(3f, Phase.READY);
					break;

				/*************************************************************
				*                   READY
				*************************************************************/
				case Phase.READY:
				MovementAllowed = true;
				cageControls.ResetPosition();

				// Input now goes to the HUD layer instead of the UI layer for the rest of the
				// wave.
				uiLayer.blocksRaycasts = false;
				hudLayer.blocksRaycasts = true;

				Instantiate(prefabBitmapTextReady, Vector3.zero, Quaternion.identity);

				if (!cageControls.CheckPlayerCharacterState(ANIM_TRIGGER_IDLE))
				{
					cageControls.SetPlayerCharacterState(ANIM_TRIGGER_IDLE);
				}
				StartWaitPhase(1.75f, Phase.SET);
				break;

				/*************************************************************
				*                   SET
				*************************************************************/
				case Phase.SET:
				Instantiate(prefabBitmapTextSet, Vector3.zero, Quaternion.identity);
				StartWaitPhase(1.5f, Phase.GO);
				break;

				/*************************************************************
				*                   GO
				*************************************************************/
				case Phase.GO:
				Instantiate(prefabBitmapTextGo, Vector3.zero, Quaternion.identity);

				waitStart = Tick;
				SessionStarted = true;

				CurrentPhase = Phase.PLAY;

				audioSource.clip = gameClip;
				audioSource.volume = 1f;
				audioSource.Play();

				// Turned off for play and turned back on in GAME_OVER.
				Input.simulateMouseWithTouches = false;

				Tutorial tut = GetComponent<Tutorial>();
				if (tut != null)
				{
					tut.StartTutorialSequence(3f);
				}
				break;

			/*************************************************************
			*                   PLAY
			*************************************************************/
			case Phase.PLAY:
				// The count is refreshed every frame so the bar tracks enemies still queued.
				UpdateEnemyCountText();

				if (GameInput.GetButtonDown("Pause"))
				{
					// Returns at once, so no pitch change, loss check or win check happens on the
					// frame the game pauses.
					PauseGame();
					return;
				}

					// Check Life
					if (lifeBar.fillAmount <= 0.2f || resourcesBar.fillAmount <= 0.2f)
					{
						// A bar at or below 0.2 gives 1.5x pitch, and one at or below 0.4 gives
						// 1.25x; for example, life at 0.3 with stock at 0.9 gives 1.25.
						audioSource.pitch = 1.5f;
					}
					else if (lifeBar.fillAmount <= 0.4f || resourcesBar.fillAmount <= 0.4f)
					{
						audioSource.pitch = 1.25f;
					}
					else
					{
						audioSource.pitch = 1f;
					}

					if (!Endless)
					{
						// Loss takes priority over the wave-clear check: the dead animation plays
						// and the continue prompt opens 0.5 s later.
						if (GlobalData.PlayerStats.life <= 0f || GlobalData.PlayerStats.stock <= 0f)
						{
							cageControls.SetPlayerCharacterState(ANIM_TRIGGER_DEAD);
							StartWaitPhase(0.5f, Phase.CONTINUE_PROMPT);
						}
						else
						{
							// The wave counts as cleared when every manager reports no enemies;
							// with an empty list, 0 >= 0 also counts as cleared.
							int managersNoEnemies = 0;
							foreach (EnemyManager em in enemyManager)
							{
								if (em.GetEnemiesExist() == false)
								{
									managersNoEnemies++;
								}
							}
							if (managersNoEnemies >= enemyManager.Count)
							{
								// The checkpoint test uses the wave just finished, taken before
								// the increment. If the interval were 5, finishing wave 5 would go
								// to INTERMISSION and wave 4 back to PREP_WAVE after 5 s.
								int wave = GlobalData.PlayerStats.currentWave;

								GlobalData.PlayerStats.currentWave++;

								cageControls.SetPlayerCharacterState(ANIM_TRIGGER_WIN);
								hudLayer.blocksRaycasts = false;
								SessionStarted = false;
								MovementAllowed = false;
								audioSource.volume = 0.1f;
								SoundManager.PlaySfx(SoundManager.SfxIndex.SUCCESS, 0.5f);

								if (wave % GameConstants.CHECKPOINT_INTERVAL == 0)
								{
									StartWaitPhase(2f, Phase.INTERMISSION);
								}
								else
								{
									StartWaitPhase(5f, Phase.PREP_WAVE);
								}
							}
						}
					}
				break;

				/*************************************************************
				*                   LOADING_SCENE
				*************************************************************/
				case Phase.LOADING_SCENE:
				break;

				/*************************************************************
				*                   INTERMISSION
				*************************************************************/
				case Phase.INTERMISSION:
				// The INTERMISSION mode keeps map progress, because SUMMARY_WAIT resets progress
				// only in PLANNING mode.
				uiLayer.blocksRaycasts = true;
				WarRoom.mode = WarRoom.MODE.INTERMISSION;

				// After the increment, currentWave passes maxWave only once the final wave is
				// cleared. For example, with maxWave 10, clearing wave 10 gives 11, so difficulty
				// rises and the next run starts at wave 1.
				if (GlobalData.PlayerStats.currentWave > maxWave)
				{
					GlobalData.PlayerStats.difficultyModifier++;
					GlobalData.PlayerStats.currentWave = 1;
					Grid.rewardBox.ShowReward("ID_MAP_BADGE", MapTable.GetRewardBadge(GlobalData.PlayerStats.mapId), Grid.prefabFactory.currencySprite[(int)GlobalData.Currencies.Type.MAP_BADGE]);
					StartWaitPhase(1.5f, Phase.MAP_BADGE);
				
				}
				else
				{
					StartWaitPhase(3f, Phase.SUMMARY);
				}
				break;

			/*************************************************************
			*                   CONTINUE_PROMPT
			*************************************************************/
			case Phase.CONTINUE_PROMPT:
				// Time is frozen while the window is open. The zero-length wait still ends on the
				// next frame because the WAIT test uses >= and 0 >= 0 holds.
				pauseButton.interactable = false;
				FreezeGameplay();
				Grid.uiContinue.continueWindow.Show();
				StartWaitPhase(0f, Phase.CONTINUE_WAIT);
				audioSource.volume = (GlobalData.Settings.GetVolume()) * 0.3f;
				break;

			/*************************************************************
			*                   CONTINUE_WAIT
			*************************************************************/
			case Phase.CONTINUE_WAIT:
				// Polls until the continue window deactivates, then reads its Result.
				if(!Grid.uiContinue.continueWindow.gameObject.activeInHierarchy)
				{
					if(Grid.uiContinue.continueWindow.Result == true)
					{
						// Zeroing the SmoothDamp velocities starts the refill from rest instead of
						// from the last refill's speed.
						smoothDampVelocityLife = 0f;
						smoothDampVelocityStock = 0f;
						StartWaitPhase(0f, Phase.CONTINUE_YES);
					}
					else
					{
						StartWaitPhase(0f, Phase.GAME_OVER);
						// Unfreezing is needed because the 3-second wait from GAME_OVER to SUMMARY
						// runs on Tick.
						UnfreezeGameplay();
					}
				}
				break;

			/*************************************************************
			*                   CONTINUE_YES
			*************************************************************/
			case Phase.CONTINUE_YES:
				// Uses unscaled time because timeScale is still 0. CeilToInt lets the value reach
				// the maximum exactly, so the equality test below can pass; the pickup sound plays
				// on every refill frame.
				if (GlobalData.PlayerStats.life < GlobalData.PlayerStats.maxLife)
				{
					GlobalData.PlayerStats.life = Mathf.CeilToInt(Mathf.SmoothDamp(GlobalData.PlayerStats.life, GlobalData.PlayerStats.maxLife, 
																					ref smoothDampVelocityLife, 1.75f, 1000f, Time.unscaledDeltaTime));
				}

				if (GlobalData.PlayerStats.stock < GlobalData.PlayerStats.maxStock)
				{
					GlobalData.PlayerStats.stock = Mathf.CeilToInt(Mathf.SmoothDamp(GlobalData.PlayerStats.stock, GlobalData.PlayerStats.maxStock,
																					ref smoothDampVelocityStock, 1.75f, 1000f, Time.unscaledDeltaTime));
				}

				SoundManager.PlaySfx(SoundManager.SfxIndex.PICKUP, 0.5f);

				if (GlobalData.PlayerStats.life == GlobalData.PlayerStats.maxLife && GlobalData.PlayerStats.stock == GlobalData.PlayerStats.maxStock)
				{
					// The game unfreezes before the 0.2 s wait, since that wait needs Tick to
					// advance.
					UnfreezeGameplay();
					cageControls.SetPlayerCharacterState(ANIM_TRIGGER_IDLE);
					audioSource.volume = GlobalData.Settings.GetVolume();
					StartWaitPhase(0.2f, Phase.PLAY);
					pauseButton.interactable = true;
				}
				break;

			/*************************************************************
			*                   GAME_OVER
			*************************************************************/
			case Phase.GAME_OVER:

				hudLayer.blocksRaycasts = false;
				uiLayer.blocksRaycasts = true;

				UpdateEnemyCountText();

				Instantiate(prefabBitmapTextGameOver, Vector3.zero, Quaternion.identity);
				SoundManager.PlaySfx(SoundManager.SfxIndex.FAIL, 0.5f);
				SessionStarted = false;
				MovementAllowed = false;
				startGame = false;

				StartWaitPhase(3f, Phase.SUMMARY);
				// PLANNING mode makes SUMMARY_WAIT reset the map progress.
				WarRoom.mode = WarRoom.MODE.PLANNING;
				audioSource.volume = (GlobalData.Settings.GetVolume()) * 0.1f;
				Input.simulateMouseWithTouches = true;
				break;

			/*************************************************************
			*                   SUMMARY
			*************************************************************/
			case Phase.SUMMARY:
				// The second argument is true when the wave reached is at or past the map's last
				// wave; the music then switches to endClip and eases in.
				Grid.levelSummary.summaryWindow.Show(CurrentWave, CurrentWave >= maxWave);
				audioSource.pitch = 1f;
				audioSource.clip = endClip;
				StartCoroutine(SlideMusicVolume());
				audioSource.Play();
				StartWaitPhase(1f, Phase.SUMMARY_WAIT);
				break;

			/*************************************************************
			*                   MAP_BADGE
			*************************************************************/
			case Phase.MAP_BADGE:
					// Polls the reward box every frame; the badge is added only when the box
					// reports CLOSE.
					UIRewardBox.VALUE value = Grid.rewardBox.GetValue(true);
					if (value == UIRewardBox.VALUE.CLOSE)
					{
							Grid.rewardBox.Hide();
							GlobalData.Currencies.AddCurrency(GlobalData.Currencies.Type.MAP_BADGE, MapTable.GetRewardBadge(GlobalData.PlayerStats.mapId));

							StartWaitPhase(2f, Phase.SUMMARY);
						}

					break;

			/*************************************************************
			*                   SUMMARY_WAIT
			*************************************************************/
			case Phase.SUMMARY_WAIT:
				// When the summary closes, best score and wave are compared and stored before any
				// progress reset and before saving, then the war room loads asynchronously while
				// the machine sits in LOADING_SCENE.
				if (!Grid.levelSummary.summaryWindow.isActiveAndEnabled)
				{
					Grid.loadingScreen.Show();

					// Check for high score
					if (GlobalData.PlayerStats.score > GlobalData.MapInfo.GetBestScore((int)GlobalData.PlayerStats.mapId))
					{
						GlobalData.MapInfo.SetBestScore((int)GlobalData.PlayerStats.mapId, GlobalData.PlayerStats.score);
					}

					// Check for high wave
					if (GlobalData.PlayerStats.currentWave > GlobalData.MapInfo.GetBestWave((int)GlobalData.PlayerStats.mapId))
					{
						GlobalData.MapInfo.SetBestWave((int)GlobalData.PlayerStats.mapId, GlobalData.PlayerStats.currentWave);
					}

					if (WarRoom.mode == WarRoom.MODE.PLANNING)
					{
						GlobalData.PlayerStats.ResetMapProgress(true);
					}

					GlobalData.StoreToSaveData();

						SceneManager.LoadSceneAsync(GameConstants.SCENE_WAR_ROOM);
					StartWaitPhase(3f, Phase.LOADING_SCENE);
				}
				break;
			}
		}
		else
		{
			// Resumes only when the pause menu is closed and no forced pause is active, restoring
			// input to the HUD and the saved time scale.
			if (Grid.pauseMenu.menuWindow.activeInHierarchy == false)
			{
				if (forcePaused == false)
				{
					hudLayer.blocksRaycasts = true;
					uiLayer.blocksRaycasts = false;

					UnfreezeGameplay();
					IsPaused = false;
				}
			}
		}
	}

	/// <summary>
	/// SmoothDamp keeps its velocity here between CONTINUE_YES frames.
	/// </summary>
	float smoothDampVelocityLife = 0f;
	float smoothDampVelocityStock = 0f;

	/// <summary>
	/// Eases the volume toward 80% of the settings volume, one SmoothDamp step per frame with a
	/// 1.75 s smooth time, and stops once it reaches the target.
	/// </summary>
	IEnumerator SlideMusicVolume()
	{
		float newVolume = (GlobalData.Settings.GetVolume()) * 0.8f;
		float volumeVelocity = 0f;

		do
		{
			audioSource.volume = Mathf.SmoothDamp(audioSource.volume, newVolume, ref volumeVelocity, 1.75f);
			yield return null;
		}
		while (audioSource.volume != newVolume);
	}

	/// <summary>
	/// Pauses without the menu and sets forcePaused, so the paused branch of Update does not resume
	/// just because no menu is showing.
	/// </summary>
	public void ForcePause()
	{
		PauseGame(false);
		forcePaused = true;
	}

	public void ForceUnpause()
	{
		// Only clears the flag; the next paused Update resumes the game if the pause menu is
		// closed.
		forcePaused = false;
	}

	public void PauseGame()
	{
		PauseGame(true);
	}

	public void PauseGame(bool showPauseMenu = true)
	{
		IsPaused = true;

		// While paused, the UI layer takes input and the HUD does not.
		hudLayer.blocksRaycasts = false;
		uiLayer.blocksRaycasts = true;


		if (showPauseMenu)
		{
			Grid.pauseMenu.Show(PauseMenu.TYPE.PAUSE);
		}
		FreezeGameplay();
	}

	/// <summary>
	/// Called for both pausing and the continue prompt; since Tick uses scaled delta time, every
	/// timed wait stops too.
	/// </summary>
	void FreezeGameplay()
	{
		if (Time.timeScale > 0)
		{
			GlobalTimeScale = Time.timeScale;
		}
		Time.timeScale = 0;
	}

	void UnfreezeGameplay()
	{
		// If nothing was frozen earlier, this reapplies the speed captured in Start.
		Time.timeScale = GlobalTimeScale;
	}

	void UpdateEnemyCountText()
	{
		// Counts enemies still queued in every manager. For example, 12 left of a 40 total shows
		// 12 and fills the bar to 0.3.
		int remainingEnemyCount = 0;
		foreach (EnemyManager em in enemyManager)
		{
			remainingEnemyCount += em.GetEnemyCountInQueue();
		}

		enemyCountText.text = remainingEnemyCount.ToString();
		enemyCountBar.fillAmount = (float)remainingEnemyCount / (float)enemyCountTotal; 
	}

	/// <summary>
	/// Every delayed transition goes through this: the next phase runs once Tick - waitStart &gt;=
	/// duration.
	/// </summary>
	void StartWaitPhase(float duration, Phase nextPhase)
	{
		waitStart = Tick;
		waitTime = duration;
		queuePhase = nextPhase;
		CurrentPhase = Phase.WAIT;
	}

	/// <summary>
	/// Stock is clamped at 0, so the PLAY loss check sees exactly 0 after a large theft.
	/// </summary>
	public static void StealResources(int amount)
	{
		GlobalData.PlayerStats.stock -= amount;
		if (GlobalData.PlayerStats.stock < 0f)
		{
			GlobalData.PlayerStats.stock = 0f;
		}
	}

	/// <summary>
	/// Stock is clamped at maxStock.
	/// </summary>
	public static void RestockResources(int amount)
	{
		GlobalData.PlayerStats.stock += amount;
		if (GlobalData.PlayerStats.stock > GlobalData.PlayerStats.maxStock)
		{
			GlobalData.PlayerStats.stock = GlobalData.PlayerStats.maxStock;
		}
	}

	/// <summary>
	/// Life is clamped at 0.
	/// </summary>
	public static void DamagePlayer(int amount)
	{
		GlobalData.PlayerStats.life -= amount;
		if (GlobalData.PlayerStats.life < 0f)
		{
			GlobalData.PlayerStats.life = 0f;
		}
	}

	/// <summary>
	/// Life is clamped at maxLife, which keeps the CONTINUE_YES equality check reachable.
	/// </summary>
	public static void HealPlayer(int amount)
	{
		GlobalData.PlayerStats.life += amount;
		if (GlobalData.PlayerStats.life > GlobalData.PlayerStats.maxLife)
		{
			GlobalData.PlayerStats.life = GlobalData.PlayerStats.maxLife;
		}
	}


	/// <summary>
	/// Changes only alpha, so a hidden layer keeps its raycast blocking setting.
	/// </summary>
	public void ShowHideUi(bool showUi, bool showHud)
	{
		uiLayer.alpha = (showUi) ? 1 : 0;
		hudLayer.alpha = (showHud) ? 1 : 0;
	}
}
