/*
 * Runs endless mode as a sequence of waves. StartWave spends a weight budget on a queue of enemy
 * types, plus a boss on interval waves. The SpawnEnemies coroutine then releases the queue at
 * spawn points within a distance band around the player, with at most 5 alive at once. Kills count
 * down and restart spawning, and once nothing is alive or queued the stats are fetched and the
 * wave is cleared. LoadNextWave resets the scene, grows the budget and enemy stats, and starts
 * again. The first player death offers one emergency repair, and any later death fails the run.
 */
using Unity;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.UI;

public class EndlessManager : MonoBehaviour
{	
	/// <summary>
	/// Weight is this type's cost from the wave budget. StartWave may pick any entry at or below
	/// the highest index whose StartLevel has been reached, so a lower entry with a later
	/// StartLevel would still appear early.
	/// </summary>
	[System.Serializable]
	public class EndlessEnemy
	{
		public TankType Type;
		public int StartLevel;
		public int Weight = 1;
	}
	
	/// <summary>
	/// In a per-wave instance the values are this wave's share of GameStats' running counters, and
	/// TotalWaveStats sums those shares over the run.
	/// </summary>
	[System.Serializable]
	public class WaveStats
	{
		public int Kills;
		public int KillRewards;
		public int WaveRewardsSoft;
		public int WaveRewardsHard;
		public float ItemDropsSoft;
		public float ItemDropsHard;
	}
	
	class EnemySpawnLocation
	{
		public Transform SpawnLocation;
		public TriggerObject TriggerObject;
		
		public EnemySpawnLocation(Transform _spawnLocation)
		{
			SpawnLocation = _spawnLocation;
		}
	}

	public static EndlessManager Instance;

	const float SPAWN_TRIGGER_RADIUS = 8f;
	const string ENEMY_SPAWNER_TAG = "VehicleTrigger";
	const string ENEMY_DETECTION_TAG = "EnemyDetection";


	[Header("Editor Testing")]
	public int TestWave;
	public EndlessEnemy[] Enemies;
	[Header("Level Stats")]
	public float StartWeight;
	public float WeightIncreasePerLevel;
	public float ExponentialWeightIncrease;
	public int StatsIncreasePerLevel;	//this is a percentage
	public Transform SpawnsParent;

	EnemySpawnLocation[] enemySpawnLocations;

	public int CurrentWave { get { return wave; } }

	[Header("Resources")]
	public GameObject EnemyPrefab;

	[Header("Special Spawns")]
	[BehaviorDesigner.Runtime.Tasks.Tooltip("A boss will spawn after every X waves")]
	public int BossSpawnInterval;

	float curWeight;
	float weightIncrease;
	int wave;	//starts at 1
	int enemyCounter;
	float statsModifier;	//starts at 1
	Player player;
    int nextBossWave;		//starts at endless boss spawn interval
	List<EndlessEnemy> timeline = new List<EndlessEnemy>();
	bool usedRevive;
	bool spawning;	//a SpawnEnemies chain is running

	WaveStats currentWaveStats;
	
	public WaveStats CurrentWaveStats { get { return currentWaveStats; } }
	public WaveStats TotalWaveStats { get; private set; }

	void OnEnable()
	{
		Instance = this;
		EventManager.OnEnemyKilled += EventManager_OnEnemyKilled;
		EventManager.OnRegisterPlayer += EventManager_OnRegisterPlayer;
		EventManager.OnPlayerKilled += EventManager_OnPlayerKilled;
		EventManager.OnWaveClearAnimationFinished += EventManager_OnWaveClearAnimationFinished;
		EventManager.OnWaveFailAnimationFinished += EventManager_OnWaveFailAnimationFinished;
		EventManager.OnEmergencyRepairShip += EventManager_OnEmergencyRepairShip;
	}

	void OnDisable()
	{
		EventManager.OnEnemyKilled -= EventManager_OnEnemyKilled;
		EventManager.OnRegisterPlayer -= EventManager_OnRegisterPlayer;
		EventManager.OnPlayerKilled -= EventManager_OnPlayerKilled;
		EventManager.OnWaveClearAnimationFinished -= EventManager_OnWaveClearAnimationFinished;
		EventManager.OnWaveFailAnimationFinished -= EventManager_OnWaveFailAnimationFinished;
		EventManager.OnEmergencyRepairShip -= EventManager_OnEmergencyRepairShip;
	}
	
	void Awake()
	{
		curWeight = StartWeight;
		weightIncrease = WeightIncreasePerLevel;
		statsModifier = 1;

		if (Application.isEditor)
		{
			wave = TestWave;

			for (int i = 1; i < wave; i++)
			{
				curWeight += weightIncrease;
				weightIncrease += ExponentialWeightIncrease;
				// Repeats NextWave's growth for the TestWave - 1 steps from wave 1 so the editor can
				// start at a later wave.
				statsModifier += 1.0f / (100 / StatsIncreasePerLevel);
			}
		}
		else
			wave = 1;

		enemyCounter = 0;
        nextBossWave = BossSpawnInterval;
		usedRevive = false;

		// Each child of SpawnsParent becomes a spawn point with a trigger of radius 8 on the layer
		// named VehicleTrigger.
		enemySpawnLocations = new EnemySpawnLocation[SpawnsParent.childCount];
		
		for (int i = 0; i < enemySpawnLocations.Length; i++)
		{
			enemySpawnLocations[i] = new EnemySpawnLocation(SpawnsParent.GetChild(i));
			enemySpawnLocations[i].TriggerObject = enemySpawnLocations[i].SpawnLocation.gameObject.AddComponent<TriggerObject>();

			enemySpawnLocations[i].TriggerObject.SetRadius(SPAWN_TRIGGER_RADIUS);
			enemySpawnLocations[i].TriggerObject.SetLayer(LayerMask.NameToLayer(ENEMY_SPAWNER_TAG));
		}
		
		TotalWaveStats = new WaveStats();
	}

	void Start()
	{
		StartWave();
	}
	
	/// <summary>
	/// A repair restarts the current wave from scratch, and the wave number stays the same because
	/// NextWave is not called.
	/// </summary>
	void EventManager_OnEmergencyRepairShip()
	{
		EventManager.SpecialUsed (SpecialType.Repair, 1);
		Singleton<LoadInScenes>.Instance.ReloadAnimationScenes();
		ResetPlayer();
		ResetProjectiles();
		ClearEnemies();
		StartWave();
	}

	void EventManager_OnWaveClearAnimationFinished()
	{
		MenuManager.Instance.OpenMenu("WaveComplete");
	}

	void EventManager_OnWaveFailAnimationFinished()
	{
		MenuManager.Instance.OpenMenu("EndofEndless");
	}

	/// <summary>
	/// Only the first death in a run opens the repair menu. usedRevive is cleared only in Awake, so
	/// every later death fails the run.
	/// </summary>
	void EventManager_OnPlayerKilled()
	{
		if (!usedRevive) {
			MenuManager.Instance.OpenMenu ("EmergencyRepair");
			usedRevive = true;
		} else {
			WaveFailed ();
		}
	}
    
    public bool CheckRevive()
    {
        if (!usedRevive) {
            MenuManager.Instance.OpenMenu ("EmergencyRepair");
            usedRevive = true;
            return true;
        } 

        return false;
    }

	void EventManager_OnEnemyKilled(Transform item)
	{
		// Each kill starts spawning again unless it still runs, and the wave ends only when no
		// enemies are alive and none are queued.
		enemyCounter = Mathf.Max(0, enemyCounter - 1);
		currentWaveStats.Kills++;

		if (enemyCounter <= 0 && timeline.Count == 0)
			WaveFinished();
		else if (!spawning)
			StartCoroutine(SpawnEnemies());
	}

	void EventManager_OnRegisterPlayer(Transform item)
	{
		player = item.GetComponent<Player>();
	}

	public void LoadNextWave()		//called from finish UI
	{
		Time.timeScale = 1;
		Singleton<LoadInScenes>.Instance.ReloadAnimationScenes();
		ResetPlayer();
		ResetProjectiles();
		ClearEnemies();
		NextWave();
		StartWave();
	}

	public void NextWave()	//called after you finish the wave
	{
		curWeight += weightIncrease;
		weightIncrease += ExponentialWeightIncrease;
		// 100 / StatsIncreasePerLevel is integer division: a value of 10 adds 0.1 per wave, but 30
		// gives 100 / 30 = 3 and so adds 0.333.
		statsModifier += 1.0f / (100 / StatsIncreasePerLevel);
		wave++;
	}
	
	void StartWave()
	{
		currentWaveStats = new WaveStats();

		timeline.Clear();

		// Example with weights [1, 2, 5], highest index 2 and a budget of 8 (curWeight 8.7
		// truncates to 8): take 5 (3 left), take 2 (1 left), then take 1 (0 left). An entry
		// heavier than what remains is skipped, and the scan wraps back to highestPossible until
		// even entry 0 no longer fits.
		int weight = (int) curWeight;
		int highestPossible = GetHighestPossibleEnemy();

		int index = highestPossible;
		while (weight > 0)
		{
			if (Enemies[index].Weight <= weight)
			{
				timeline.Add(Enemies[index]);
				weight -= Enemies[index].Weight;
			}

			index--;
            if (index < 0)
            {
                if (Enemies[0].Weight > weight)
                    break;
                else
                    index = highestPossible;
            }
            
        }

        // With a BossSpawnInterval of 5, waves 5, 10 and 15 each get one extra entry, the first
        // type beyond the highest eligible one. Nothing is added if no such type exists.
        if (wave == nextBossWave)
        {
            nextBossWave += BossSpawnInterval;
            //First enemy after the highestPossible is the next boss
            if (highestPossible + 1 < Enemies.Length)
                timeline.Add(Enemies[highestPossible + 1]);
        }

		// A chain that is still running picks up the new timeline on its next pass, so a second
		// chain is not started.
		if (!spawning)
			StartCoroutine(SpawnEnemies());
		EventManager.WaveStart (wave);
	}
	
	IEnumerator SpawnEnemies()
	{
		spawning = true;
		// Each pass waits 5 seconds, so at most one enemy arrives per 5 seconds, and the player
		// must be registered by the first pass.
		yield return new WaitForSeconds(5);
	
		if (enemyCounter < 5 && timeline.Count > 0)
		{
			Transform spawnPoint = null;

			int index = 0;
			while (spawnPoint == null)
			{
				// Up to 4 random points are tried. A point qualifies if its trigger is empty and
				// its squared distance to the player is over 7500 and under 5,000,000, about 87 to
				// 2236 units. If no point qualifies, nothing spawns on this pass.
				int spawnLocation = Random.Range(0, enemySpawnLocations.Length);
				float distanceFromPlayer = (enemySpawnLocations[spawnLocation].SpawnLocation.position - player.transform.position).sqrMagnitude;

				if (enemySpawnLocations[spawnLocation].TriggerObject.IsEmpty && distanceFromPlayer > 2500 * 3 && distanceFromPlayer < 1000 * 5000)
					spawnPoint = enemySpawnLocations[spawnLocation].SpawnLocation;

				index++;
				
				//to prevent infinite loops from happening
				if (index >= 4)
					break;
			}
			
			if (spawnPoint != null)
			{
				GameObject enemy = Instantiate(EnemyPrefab, spawnPoint.position, spawnPoint.rotation, transform);

				enemy.transform.SetParent(null);

				EndlessAI ai = enemy.GetComponent<EndlessAI>();
                // Each enemy gets the current stats multiplier. It also gets the Veteran setting
                // once the wave is at least 5 past its type's StartLevel, so StartLevel 3 turns it
                // on from wave 8.
                ai.SetEnemy(timeline[0].Type, statsModifier, timeline[0].StartLevel + 5 <= wave);
				timeline.RemoveAt(0);
				enemyCounter++;
			}
		}

		// While fewer than 5 are alive it keeps polling until the timeline is empty; one chain runs at a time.
		if (enemyCounter < 5 && timeline.Count > 0)	//this is so it doesnt hang and wait forever while waiting for more enemies without a timeline
			StartCoroutine(SpawnEnemies());
		else
			spawning = false;
	}

	void ClearEnemies()
	{
		// Only objects tagged Enemy are removed, and the queue and alive count are reset with
		// them.
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		foreach (GameObject e in enemies)
			Destroy(e);

		timeline.Clear();
		enemyCounter = 0;
	}

	public void ResetPlayer()
	{
		// Needs a registered player and a PlayerSpawner in the scene. The inputs are zeroed so no
		// steering or throttle carries over.
		player.transform.position = FindObjectOfType<PlayerSpawner>().transform.position;
		player.ResetSpeed();
		player.ResetFlag();
		EventManager.UpdateSteeringInput(0);
		EventManager.UpdateThrottleInput(0);
	}
    
    void ResetProjectiles()
    {
        Projectile[] projectiles = GameObject.FindObjectsOfType<Projectile>();
        foreach (Projectile p in projectiles)
            p.DoSelfDestruct();
    }

	void WaveFinished()
	{
		Debug.Log("Finished!");
		FetchStats();
		EventManager.WaveClear (wave);
	}

	void WaveFailed()
	{
		Debug.Log("Failed!");
		FetchStats();
		EventManager.WaveFailed (wave);
	}

	void FetchStats()
	{
		// Per-wave values are the growth of GameStats' running counters since the last fetch. If
		// UnitsDestroyed is 300 and earlier waves summed to 200, this wave gets 100 and the total
		// becomes 300.
		currentWaveStats.KillRewards = GameStats.Instance.UnitsDestroyed - TotalWaveStats.KillRewards;
		currentWaveStats.ItemDropsSoft = GameStats.Instance.TotalPickedUpCash - TotalWaveStats.ItemDropsSoft;
		currentWaveStats.ItemDropsHard = GameStats.Instance.TotalPickedUpGold - TotalWaveStats.ItemDropsHard;
        // The wave reward grows linearly: wave 3 gives 75 + 3 * 25 = 150 soft, and the hard reward
        // is always 1.
        currentWaveStats.WaveRewardsSoft = 75 + wave * 25;
        currentWaveStats.WaveRewardsHard = 1;

		TotalWaveStats.Kills += currentWaveStats.Kills;
		TotalWaveStats.KillRewards += currentWaveStats.KillRewards;
		TotalWaveStats.WaveRewardsSoft += currentWaveStats.WaveRewardsSoft;
		TotalWaveStats.WaveRewardsHard += currentWaveStats.WaveRewardsHard;
		TotalWaveStats.ItemDropsSoft += currentWaveStats.ItemDropsSoft;
		TotalWaveStats.ItemDropsHard += currentWaveStats.ItemDropsHard;
	}
    
    int GetHighestPossibleEnemy()
    {
        // Returns the highest index whose StartLevel has been reached, or 0 if none has. With
        // StartLevels [1, 3, 6], wave 4 gives index 1.
        for (int i = Enemies.Length - 1; i > -1; i--)
        {
            if (Enemies[i].StartLevel <= wave)
                return i;
        }
        return 0;
    }
    
	public void GetWeightValues(out float startWeight, out float weightIncreasePerLevel, out float exponentialWeightIncrease)
	{
		startWeight = StartWeight;
		weightIncreasePerLevel = WeightIncreasePerLevel;
		exponentialWeightIncrease = ExponentialWeightIncrease;
	}
}
