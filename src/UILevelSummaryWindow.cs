/*
 * Builds an end-of-level summary: during play, enemies are tallied per type into cells, and Show
 * then computes a star rating from the shot ratio, grants bonus currencies and starts a timed
 * reveal that Update runs as a state machine. The states go in order: cells are counted out one by
 * one, stars fill, rewards with an amount pop in, then the window idles with its buttons until
 * Cancel hides it. InitializeLists must be called before any enemy is registered, because it
 * creates the cell list. Rewards are added to the player's currencies inside Show, before any of
 * them is displayed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UILevelSummaryWindow : MonoBehaviour {
	[SerializeField] private LocalizedText resultText;
	[SerializeField] private Text scoreText;
	[SerializeField] private Text waveText;
	[SerializeField] private GameObject bestScoreIcon;
	[SerializeField] private GameObject bestWaveIcon;
	[SerializeField] private GameObject enemyCellPrefab;
	[SerializeField] private List<BonusReward> bonusRewards;
	[SerializeField] private Transform cellContainer;
    public GameObject buttonSet;
    [SerializeField]private GameObject prefabParticleStar;
	public List<Animator> stars;

	/// <summary>
	/// One cell per distinct enemy type, in first-registration order; the reveal walks this list by
	/// index.
	/// </summary>
	List<UISummaryEnemyCell> enemyCellList;
	Animator animator;
	AnimatorStateInfo aInfo;
	int enemyCountIndex = 0;
	int enemyCellCount = 0;
	int starRating;
	long score;
	int wave;
	int grandTotalEnemy;
	int grandTotalEnemyShot;
    int mapDifficulty;
	int starBurstIndex;

	/// <summary>
	/// LevelManager.Tick at the last reveal step; each timed state measures its delay from this
	/// value.
	/// </summary>
	float intervalTimer;
	bool startTutorial;
	int rewardsIndex;
	State currentState;
	const string TAG_IDLE = "IDLE";
	const string TAG_FILL = "FILL";

	enum State {
		SHOW_COUNT,
		RATING,
		SHOW_REWARDS,
		IDLE
	}
	Tutorial tutorialModule;

	/// <summary>
	/// Destroys the cells from an earlier summary and zeroes every counter, so one level's totals
	/// don't carry into the next.
	/// </summary>
	public void InitializeLists()
	{
		if (enemyCellList == null)
		{
			enemyCellList = new List<UISummaryEnemyCell>();
		}
		else
		{
			foreach(var enemyCell in enemyCellList)
			{
				Destroy(enemyCell.gameObject);
			}
			enemyCellList.Clear();
		}

		enemyCellCount = 0;
		enemyCountIndex = 0;
		grandTotalEnemy = 0;
		grandTotalEnemyShot = 0;
	}

	/// <summary>
	/// A new enemy type gets a fresh cell with a total of 1, while a known type only bumps its
	/// cell's total. grandTotalEnemy counts every call, so it equals the sum of all cell totals.
	/// </summary>
	public void RegisterEnemy(Enemy e) {
		int cellIndex = FindEnemyInList(e);

		if(cellIndex < 0)
		{
			GameObject go = Instantiate(enemyCellPrefab, cellContainer);
			UISummaryEnemyCell newEnemyCell = go.GetComponent<UISummaryEnemyCell>();
			newEnemyCell.icon = e.properties.icon;
			newEnemyCell.IncrementTotal();
			newEnemyCell.enemyType = e.properties.enemyType;
			newEnemyCell.ShowIcon();
			enemyCellList.Add(newEnemyCell);
			enemyCellCount = enemyCellCount + 1;
		}
		else
		{
			enemyCellList[cellIndex].IncrementTotal();
		}

		grandTotalEnemy++;
	}

	/// <summary>
	/// An unregistered type is registered first, and the recursive call then finds its cell, so
	/// such a kill adds one to both the total and the count.
	/// </summary>
	public void AddEnemyToCount(Enemy e) {
		int cellIndex = FindEnemyInList(e);

		if(cellIndex >= 0)
		{
			enemyCellList[cellIndex].IncrementCount();
			grandTotalEnemyShot++;
		}
		else
		{
			RegisterEnemy(e);
			AddEnemyToCount(e);
		}
	}

	/// <summary>
	/// Linear search for the first cell with the same enemy type; returns -1 when none matches.
	/// </summary>
	int FindEnemyInList(Enemy e)
	{
		int cellIndex = -1;
		for (int i = 0; i < enemyCellList.Count; i++)
		{
			UISummaryEnemyCell enemyCell = enemyCellList[i];
			if (enemyCell.enemyType == e.properties.enemyType)
			{
				cellIndex = i;
				break;
			}
		}

		return cellIndex;
	}

	void Awake()
	{
		animator = GetComponent<Animator>();
		tutorialModule = GetComponent<Tutorial>();
	}

	void Start () {
	}

	void Update () {
		aInfo = animator.GetCurrentAnimatorStateInfo(0);

		switch (currentState)
		{
			case State.SHOW_COUNT:
			{
				// Counting waits until the appear animation has reached a state tagged IDLE.
				if (aInfo.IsTag(TAG_IDLE))
				{
					// One cell is revealed every 0.2 seconds of LevelManager.Tick; four enemy
					// types take about 0.8 seconds.
					if (LevelManager.Tick - intervalTimer > 0.2)
					{
						enemyCellList[enemyCountIndex].ShowCount();
						enemyCountIndex = enemyCountIndex + 1;

						SoundManager.PlaySfx(SoundManager.SfxIndex.PICKUP, 0.5f);

						intervalTimer = LevelManager.Tick;
					}

					if (enemyCountIndex >= enemyCellList.Count)
					{
						currentState = State.RATING;
					}
				}
			}
			break;
		case State.RATING: {
				// Stars fill 1.5 seconds apart, and the sound index is offset by the star number
				// so each star plays the next burst effect.
				if (LevelManager.Tick - intervalTimer > 1.5)
				{
					stars [starBurstIndex].SetBool (TAG_FILL, true);

					GameObject expl = Instantiate (prefabParticleStar);
					// The particle goes where the star's screen-space UI position maps into the
					// world.
					expl.transform.position = Camera.main.ScreenToWorldPoint(stars[starBurstIndex].transform.position);


					SoundManager.PlaySfx (SoundManager.SfxIndex.STAR_BURST1 + starBurstIndex, 0.5f);
					// starRating is at least 1, so the first star always fills; with a rating of
					// 2, indexes 0 and 1 fill and then the state moves to rewards.
					if(starBurstIndex < starRating-1)
					{
						starBurstIndex++;
					}
					else
					{
						rewardsIndex = 0;
						currentState = State.SHOW_REWARDS;
					}

					intervalTimer = LevelManager.Tick;
				}
			}
			break;
		case State.SHOW_REWARDS: {
				if(LevelManager.Tick - intervalTimer > 0.15)
				{
					// Entries with a zero Amount stay hidden but still use up a 0.15-second step.
					if (bonusRewards [rewardsIndex].Amount > 0)
					{
						bonusRewards [rewardsIndex].Show ();
						SoundManager.PlaySfx(SoundManager.SfxIndex.PICKUP, 0.5f);
					}

					rewardsIndex++;

					intervalTimer = LevelManager.Tick;
				}

				// Four entries (gold, gems, repair kits, stock crates, as indexed by
				// CalculateBonusRewards) are stepped through before the window goes idle.
				if(rewardsIndex >= 4)
				{
					currentState = State.IDLE;
					if(WarRoom.mode == WarRoom.MODE.INTERMISSION)
					{
						SoundManager.PlaySfx(SoundManager.SfxIndex.REWARD, 0.5f);
					}
					if (tutorialModule != null && startTutorial)
					{
						tutorialModule.StartTutorialSequence(0f);
					}
				}
			}
			break;
		case State.IDLE: {
                // buttonSet was hidden by Show and returns only once the reveal has finished.
                buttonSet.SetActive(true);
				if (GameInput.GetButtonDown("Cancel"))
				{
					Hide();
				}
			}
			break;
		}
	}

	public void Show(int wave, bool startTutorial = false)
	{
		this.startTutorial = startTutorial;

		if(WarRoom.mode == WarRoom.MODE.INTERMISSION)
		{
			resultText.UpdateText("ID_VICTORY");
		}
		else
		{
			resultText.UpdateText("ID_DEFEAT");
		}

		mapDifficulty = MapTable.GetDifficulty(GlobalData.PlayerStats.mapId);
		score = GlobalData.PlayerStats.score;
        this.wave = wave;

        currentState = State.SHOW_COUNT;
		scoreText.text = score.ToString();
		waveText.text = wave.ToString();
		// Each best icon shows only when this run strictly beats the stored best for the map.
		bestScoreIcon.SetActive(GlobalData.PlayerStats.score > GlobalData.MapInfo.GetBestScore((int)GlobalData.PlayerStats.mapId));
		bestWaveIcon.SetActive(wave > GlobalData.MapInfo.GetBestWave((int)GlobalData.PlayerStats.mapId));
        buttonSet.SetActive(false);

		// Accuracy as a percentage: 19 of 20 gives 95 and 3 stars, 16 of 20 gives 80 and 2 stars,
		// and exactly 75 gives 1 star because the checks are strict. With no registered enemies,
		// 0/0 is NaN, which fails both checks and yields 1 star.
		float finalPercentage = ((float)grandTotalEnemyShot / (float)grandTotalEnemy) * 100;
		if(finalPercentage > 90)
		{
			starRating = 3;
		}
		else
		if(finalPercentage > 75)
		{
			starRating = 2;
		}
		else
		{
			starRating = 1;
		}
		starBurstIndex = 0;
		CalculateBonusRewards();

		// The delay before the first reveal step counts from this moment.
		intervalTimer = LevelManager.Tick;
		if (animator != null)
		{
			animator.SetTrigger("APPEAR");
		}

        gameObject.SetActive(true);
	}

	public void Hide()
	{
		if (animator != null)
		{
			animator.SetTrigger("HIDE");
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Resets every entry to zero and hidden, then fills them by fixed index (0 gold, 1 gems, 2
	/// repair kits, 3 stock crates), adding each granted amount to the player's currencies at once.
	/// Only entries with a positive amount stay active.
	/// </summary>
	void CalculateBonusRewards()
	{
		foreach(BonusReward br in bonusRewards)
		{
			br.Amount = 0;
			br.Hide();
			br.gameObject.SetActive(false);
		}

        // Gold is always granted: difficulty 2 at wave 5 gives 100 + 10*(1+5) = 160.
        bonusRewards[0].Amount = 100 + (10*((mapDifficulty-1)+wave));
        GlobalData.Currencies.AddCurrency(GlobalData.Currencies.Type.GOLD, bonusRewards[0].Amount);

        // An item is granted when a roll in [0,1] exceeds a threshold that drops with difficulty
        // and wave. At difficulty 2 and wave 5 the threshold is 1-0.3-0.1 = 0.6, about a 40%
        // chance of 3 repair kits. Each item rolls on its own.
        if (Random.Range(0.0f, 1.0f) > Mathf.Clamp01((1.0f - ((mapDifficulty-1) * 0.3f)) - (wave*0.02f)))
		{
			bonusRewards[2].Amount = 3;
			GlobalData.Currencies.AddCurrency(GlobalData.Currencies.Type.REPAIRKIT, bonusRewards[2].Amount);
		}

        if (Random.Range(0.0f, 1.0f) > Mathf.Clamp01((1.0f - ((mapDifficulty-1) * 0.3f)) - (wave*0.02f)))
        {
            bonusRewards[3].Amount = 3;
            GlobalData.Currencies.AddCurrency(GlobalData.Currencies.Type.STOCKCRATE, bonusRewards[3].Amount);
        }

        // Gems fall off more gently: difficulty 2 and wave 5 give 1-0.1-0.05 = 0.85, about a 15%
        // chance of one gem.
        if (Random.Range(0.0f, 1.0f) > Mathf.Clamp01((1.0f - ((mapDifficulty-1) * 0.1f)) - (wave*0.01f)))
		{
			bonusRewards[1].Amount = 1;
			GlobalData.Currencies.AddCurrency (GlobalData.Currencies.Type.GEM, bonusRewards[1].Amount);
		}

        foreach (BonusReward br in bonusRewards)
		{
			br.gameObject.SetActive(br.Amount > 0);
		}
	}
}
