/*
 * Turns a wave table into a hidden queue of instantiated enemies and releases them in
 * random-sized, staggered batches. GenerateEnemies picks the table row for a wave, applies
 * difficultyModifier, fills enemyListQueue with inactive children and resets the spawn timer.
 * Update then starts SpawnStaggered whenever the random interval has passed or, with
 * generateWhenEmpty, when the field is clear. Spawned enemies move from the queue to
 * enemyListActive, and enemyCountTotal tracks living enemies through callbacks handed to each
 * Enemy.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class EnemyManager : MonoBehaviour {
	[Serializable]
	public class SpawnCountMatrix
	{
		[Serializable]
		public class EnemySpawn
		{
			public Enemy enemy;
			/// <summary>
			/// Share of the row's totalCount given to this prefab in the pick pool: 0.5 with
			/// totalCount 20 adds 10 copies, so higher ratios are picked more often.
			/// </summary>
			[Range(0.1f, 1f)]
			public float ratio = 1f;
		}
		
		public int wave;
		public List<EnemySpawn> enemySpawnList;
		public int totalCount = 20;
		public int minSpawnCount = 2;
		public int maxSpawnCount = 3;
		public float spawnInterval = 0.75f;
		public float minInterval = 2f;
		public float maxinterval = 5f;
	}

	public int difficultyModifier;
	public bool demoMode;
	public bool generateWhenEmpty = true;
	public int enemyCount { get; set; }

	private int minSpawnCount = 1;
	private int maxSpawnCount = 1;

	public bool generateEnemies;
	private int enemyCountTotal = 0;

	public List<SpawnCountMatrix> spawnCountMatrix;
	
	private List<Enemy> enemyListPool;
	private List<Enemy> enemyListQueue;
	private List<Enemy> enemyListActive;

	private float spawnTimer = 0f;

	private int poolCount;
	float spawnNext;
	int matrixIterator;
	bool spawning = false;

	float minInterval;
	float maxInterval;

	float staggerInterval;

	void Start ()
	{
		if (generateEnemies)
		{
			enemyListQueue = new List<Enemy>(gameObject.GetComponentsInChildren<Enemy>(true));
		}
		else
		{
			enemyListQueue = new List<Enemy>();
		}
		
		enemyListActive = new List<Enemy>();
		enemyListPool = new List<Enemy>();
		
		spawnTimer = 0f;
		
		enemyCount = enemyListQueue.Count;


		difficultyModifier = GlobalData.PlayerStats.difficultyModifier;
	}

	void Update ()
	{
		// Overwrites the total set in GenerateEnemies, so from the first frame on enemyCount
		// reflects only enemies still waiting to spawn.
		enemyCount = enemyListQueue.Count;	
		
		if (!demoMode)
		{
			if (LevelManager.IsPaused)
				return;
			
			if (enemyListQueue.Count <= 0)
				return;
				
			if (!LevelManager.SessionStarted)
				return;
		}
		
		// The integer overload excludes its upper bound, hence the +1; the result is then capped
		// at what is left in the queue.
		int spawnCount = UnityEngine.Random.Range(minSpawnCount, maxSpawnCount+1);
		
		if (spawnCount > enemyListQueue.Count)
			spawnCount = enemyListQueue.Count;

		if (!spawning)
		{
			// Enemies that died or left the field no longer count as active.
			enemyListActive.RemoveAll(e => e == null || !e.gameObject.activeInHierarchy);

			// The spawning flag keeps a second batch from starting while one is still staggering
			// out.
			if ((LevelManager.Tick - spawnTimer >= spawnNext) || ((enemyListActive.Count == 0) && generateWhenEmpty))
			{
				StartCoroutine(SpawnStaggered(spawnCount));
			}
		}
	}

	IEnumerator SpawnStaggered(int spawnCount)
	{
		spawning = true;
		
		for(int i = 0; i < spawnCount; i++)
		{
			int index = UnityEngine.Random.Range(0, enemyListQueue.Count);
			
			enemyListQueue[index].gameObject.SetActive(true);
			enemyListActive.Add(enemyListQueue[index]);
			
			enemyListQueue[index].transform.position = transform.position;
			
			enemyListQueue.RemoveAt(index);
			
			yield return new WaitForSeconds(staggerInterval);
		}
		
		spawnTimer = LevelManager.Tick;
		spawnNext = UnityEngine.Random.Range(minInterval, maxInterval);
		
		spawning = false;
	}

	public void GenerateEnemies(int wave)
	{
		enemyCountTotal = 0;
		
		// Keeps the last row whose wave is at or below the requested one and stops at an exact
		// match: with rows for waves 1, 5 and 10, wave 7 selects the wave 5 row. If the first row
		// is already above the wave, matrixIterator keeps its earlier value.
		for(int i = 0; i < spawnCountMatrix.Count; i++)
		{	
			SpawnCountMatrix matrix = spawnCountMatrix[i];
			
			if (matrix.wave > wave)
				break;

			matrixIterator = i;
			
			if (wave == matrix.wave)
				break;
		}
		
		minSpawnCount = spawnCountMatrix[matrixIterator].minSpawnCount;
		maxSpawnCount = spawnCountMatrix[matrixIterator].maxSpawnCount;
		
		minInterval = spawnCountMatrix[matrixIterator].minInterval;
		maxInterval = spawnCountMatrix[matrixIterator].maxinterval;
		
		staggerInterval = spawnCountMatrix[matrixIterator].spawnInterval;
		
		enemyCount = spawnCountMatrix[matrixIterator].totalCount;
		
		// Example with difficultyModifier 1 and a row of 2 to 3: the batch size becomes 3 to 4.
		minSpawnCount = Mathf.Clamp(minSpawnCount + difficultyModifier, 1, 5);
		maxSpawnCount = Mathf.Clamp(maxSpawnCount + difficultyModifier, 1, 10);
		
		// Adds half the row total per difficulty step but never goes below the row total: 20 with
		// modifier 1 gives 30, and with modifier -1 it clamps back to 20.
		enemyCount = Mathf.Clamp(enemyCount + (enemyCount/2)*difficultyModifier, spawnCountMatrix[matrixIterator].totalCount, 100);
		
		enemyListPool.Clear();
		
		foreach (SpawnCountMatrix.EnemySpawn spawn in spawnCountMatrix[matrixIterator].enemySpawnList)
		{
			int count = Mathf.RoundToInt(spawn.ratio * spawnCountMatrix[matrixIterator].totalCount);
		
			for(int j = 0; j < count; j++)
			{
				enemyListPool.Add(spawn.enemy);
			}
		}
		
		if (enemyListPool.Count == 0)
			return;

		enemyListQueue.Clear();
		
		for(int i = 0; i < enemyCount; i++)
		{
			Enemy enemy = enemyListPool[UnityEngine.Random.Range(0, enemyListPool.Count)];
			GameObject enemyObject = Instantiate(enemy.gameObject, transform.position, Quaternion.identity);
			
			
			Enemy newEnemy = enemyObject.GetComponent<Enemy>();
			
			newEnemy.Parent = transform;
			newEnemy.SetDemoMode(demoMode);
			
			newEnemy.DecreaseEnemyCount = DecreaseEnemyCount;
			newEnemy.IncreaseEnemyCount = IncreaseEnemyCount;
			
			enemyListQueue.Add(newEnemy);
			
			IncreaseEnemyCount();
			
			// A mount's rider gets the same callbacks and counts as a second living enemy.
			if (newEnemy is Mount)
			{
				Mount mount = enemyObject.GetComponent<Mount>();
				
				mount.Rider.SetDemoMode(demoMode);
				
				mount.Rider.DecreaseEnemyCount = DecreaseEnemyCount;
				mount.Rider.IncreaseEnemyCount = IncreaseEnemyCount;
				
				
				IncreaseEnemyCount();
			}
			
			enemyObject.transform.SetParent(transform);
			// Queued enemies stay inactive under this manager until SpawnStaggered activates them.
			enemyObject.SetActive(false);
		}
		
		spawnTimer = LevelManager.Tick;
		spawnNext = UnityEngine.Random.Range(minInterval, maxInterval);	
	}

	public void DecreaseEnemyCount()
	{
		// Floors at zero so extra decrements cannot make the count negative.
		if (enemyCountTotal > 0)
			enemyCountTotal--;

		Debug.Log("--enemyCountTotal ");
	}
	
	public void IncreaseEnemyCount()
	{
		enemyCountTotal++;

		Debug.Log("++enemyCountTotal ");
	}
	
	public bool GetEnemiesExist()
	{
		return (enemyCountTotal > 0) ? true:false;
	}
	
	public int GetEnemyCount()
	{
		return enemyCountTotal;
	}
	
	public int GetEnemyCountInQueue()
	{
		return enemyListQueue.Count;
	}
}
