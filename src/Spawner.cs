/*
 * Places level content ahead of a player who moves downward: gold clusters, prebuilt obstacle
 * queues, side rocks, rail track with pickups and rail obstacles, boosters, worms and parallax
 * props. Start runs three coroutines that read queues, spawn info and special info from streaming
 * assets, and Ready reports when all three have finished. Go starts a run by calling NextSequence,
 * which steps through a fixed gold-then-three-obstacle list and starts one spawning coroutine per
 * step. Each coroutine clears readyForNextSequence and sets it again together with targetDistance,
 * and Update moves to the next step once Ground.Distance passes that target. When the player's
 * idle event fires, Idle sets switchDepth and spawn depths for the coming game mode, and Update
 * calls GotoNextMode once the ground passes switchDepth. Depths are positive distances downward
 * and are placed at negative local y under LevelTransform.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class Spawner : MonoBehaviour
{
	
	#region Variables
	/// <summary>
	/// Entries whose distance window contains the current distance, kept in ascending spawnBias
	/// order by UpdateActiveInfo so that SelectRandomInfo can read the lowest biases from the
	/// front.
	/// </summary>
	private List<SpawnInfo> activeInfo = new List<SpawnInfo>();
	/// <summary>
	/// Added to Ground.Distance to get the depth just below which new content is placed; most start
	/// depths are Ground.Distance + 240 + 10.
	/// </summary>
	private const float distanceToBottom = 240;
	/// <summary>
	/// Extra lookahead: content is created once its depth is less than Ground.Distance + 240 + 280,
	/// that is, 520 below the current distance.
	/// </summary>
	private const float distanceToSpawnAhead = 280;
	/// <summary>
	/// Vertical gap between successive points in pathPositions; each AddPathPosition moves
	/// pathDepth down by this amount.
	/// </summary>
	private float pathStepDistance = 60;
	/// <summary>
	/// SpawnOnTrack spaces its pickups twice this value apart, which is 30 units.
	/// </summary>
	private float pathGoldDistance = 15;
	public float goldDistanceIncrease = 0.1f;
	/// <summary>
	/// Bounds, in seconds, of the random wait between SecondsCog spawns while in NORMAL or
	/// RAILCARTS mode.
	/// </summary>
	private const float MIN_SECONDS_TIME = 10;
	private const float MAX_SECONDS_TIME = 30;
	
	/// <summary>
	/// -1 shuffles the queue list on load and each time it wraps around; any other value keeps the
	/// queues in file-number order.
	/// </summary>
	public static int fixedSequence = -1;
	/// <summary>
	/// Inserted before the file number, so queue files are read as SpawnQueues/&lt;prefix&gt;1.txt,
	/// SpawnQueues/&lt;prefix&gt;2.txt and so on.
	/// </summary>
	public static string sequencePrefix = string.Empty;
	
	private static Spawner _singleton;
	
	private SpawnInfo[] spawnInfo;
	
	/// <summary>
	/// Filled by LoadSpecialInfoCoroutine and handed out in turn by NextSpecialEventInfo.
	/// </summary>
	internal SpecialInfo[] specialInfo;
	
	/// <summary>
	/// IDLE means no gold or obstacle step is running; NextSequence sets IDLE when it hands control
	/// to a special event.
	/// </summary>
	private SpawnMode spawnMode = SpawnMode.IDLE;
	private SpawnInfo currentInfo;
	public Transform LevelTransform;
	
	/// <summary>
	/// Static and false until Go runs; Update returns early while it is false, so nothing is
	/// spawned before a run starts.
	/// </summary>
	private static bool started = false;
	
	public Object obstacle;
	public Object goldObject;
	public Object wormObject;
	public Object specialObject;
	
	private TrackSection lastSection;
	
	private bool zigzagActive = false;
	/// <summary>
	/// Side given to the next ZigzagCollider placement; SpawnQueued flips it after each placement.
	/// </summary>
	private Side currentSide;
	private int specialIndex = 0;
	
	/// <summary>
	/// One gold step followed by three obstacle-queue steps. When all four have been used outside a
	/// headstart, NextSequence starts a special event.
	/// </summary>
	private readonly SpawnMode[] sequenceList = new SpawnMode[] { SpawnMode.GOLD, SpawnMode.OBSTACLE, SpawnMode.OBSTACLE, SpawnMode.OBSTACLE };
	/// <summary>
	/// Index of the next step in sequenceList. It is static, so it is shared by every Spawner
	/// instance and reset by Reset, Update's IDLE case and NextSequence during a headstart.
	/// </summary>
	private static int sequenceIndex = 0;
	
	/// <summary>
	/// Depth of the next point AddPathPosition will create; pathSpawnDepth is where ToggleGoldPath
	/// restarts the path.
	/// </summary>
	private float pathDepth = 0;
	private float pathSpawnDepth = 0;
	/// <summary>
	/// Counts points added since the list was last empty; on rails only even-numbered points choose
	/// a new lane.
	/// </summary>
	private int pathIndex = 0;
	private List<Vector2> pathPositions = new List<Vector2>();
	/// <summary>
	/// Depth of the latest obstacle, gold cluster or rail section. In RAILCARTS mode Update keeps
	/// adding sections until this passes Ground.Distance + 640.
	/// </summary>
	private float obstacleSpawnDepth = 0;
	
	public float minClusterTime = 5;
	public float maxClusterTime = 10;
	public float minObstacleSpawnTime = 1.0f;
	public float maxObstacleSpawnTime = 2.0f;
	
	public float minimumDistance = 25;
	public float minVariance = 0;
	public float maxVariance = 25;
	
	public float xMin = -50;
	public float xMax = 50;
	
	public float sequenceSwitchTime = 2;
	public float minSequenceTime = 5;
	public float maxSequenceTime = 5;
	/// <summary>
	/// ReadyToSwitch needs this to be at or below zero.
	/// </summary>
	internal float sequenceTimer = 0;
	
	/// <summary>
	/// Flipped by the timer made in Awake; each time it turns on, the path points are thrown away
	/// and the path restarts at pathSpawnDepth.
	/// </summary>
	private bool goldPathActive = true;
	/// <summary>
	/// Start depth past which the next obstacle queue gets a special pickup; SpawnSpecial moves it
	/// to 7500 beyond the placed special.
	/// </summary>
	public float specialSpawnDistance = 7500;
	/// <summary>
	/// Start depth past which a queue may get a heart; SpawnHealth raises it by 20000 each time a
	/// heart is placed.
	/// </summary>
	private float healthSpawnDistance = 20000;
	
	private Ground ground;
	
	public float spawnBreadth = 35;
	/// <summary>
	/// Filled by FindIndex with the obstacles whose index equals the current step of SpawnIndexed.
	/// </summary>
	private List<NormalObstacle> normalForCurrentIndex = new List<NormalObstacle>();
	private List<RotatingObstacle> rotatingForCurrentIndex = new List<RotatingObstacle>();
	
	public float[] possibleXPositions;
	
	private Transform motherWorm;
	
	/// <summary>
	/// Depth for the next gold cluster or obstacle. -1 means unset, and SpawnGoldCluster then
	/// places relative to the current distance.
	/// </summary>
	private float nextSpawnDepth = -1;
	/// <summary>
	/// Index of the previous parallax item, so the next one is a different prefab.
	/// </summary>
	private int lastRand = -1;
	/// <summary>
	/// Depth for the next side rock; -1 means unset, and SpawnRock then restarts at the current
	/// lookahead depth.
	/// </summary>
	private float nextRockDepth = -1;
	
	/// <summary>
	/// Each loader coroutine clears its own flag when it starts and sets it when it ends.
	/// </summary>
	private bool spawnInfoReady = false, specialInfoReady = false, spawnQueuesReady = false;
	public static bool Ready
	{
		// All three flags must be set before spawning can begin. Each loader sets its flag only at
		// the end of its coroutine.
		get { return Singleton.specialInfoReady && Singleton.spawnInfoReady && Singleton.spawnQueuesReady; }
	}
	
	/// <summary>
	/// Position of the next queue in spawnQueues; StartSequence wraps it to zero once every queue
	/// has been used.
	/// </summary>
	private int spawnQueueIndex = 0;
	private List<SpawnQueue> spawnQueues;
	
	#region Track Vars
	/// <summary>
	/// Ground.Distance value that, while the player is in IDLE mode, makes Update call
	/// GotoNextMode. Set by Idle.
	/// </summary>
	private float switchDepth;
	/// <summary>
	/// X of the middle rail; the lanes are at -50, 0 and +50 from it.
	/// </summary>
	public static float railBasePosition = 0;
	#endregion
	
	#region Worm Vars
	private WormInterval wormInfo;
	/// <summary>
	/// wormTimer counts down to the next worm, wormsToSpawn is what is left of the current burst,
	/// and wormInterval is the gap between worms in a burst.
	/// </summary>
	private float wormTimer;
	private int wormsToSpawn;
	private float wormInterval;
	#endregion
	
	#region Parralax Vars
	public List<Object> caveParralaxItems;
	#endregion
	
	private SpawnMode prevMode;
	private GameMode prevGMode;
	/// <summary>
	/// readyForNextSequence and targetDistance together gate Update: the next step begins only when
	/// the flag is set and Ground.Distance exceeds targetDistance.
	/// </summary>
	private bool readyForNextSequence = false;
	float targetDistance = 0;
	
	/// <summary>
	/// Seconds left before the next SecondsCog spawn.
	/// </summary>
	private float secondsTime;
	/// <summary>
	/// Set by Reset so that a running SpawnQueued stops at its next check; cleared when that
	/// coroutine ends or when Go runs.
	/// </summary>
	private bool reset;
	private int numSpawns;
	/// <summary>
	/// Created on the first call of SpawnParralaxItem and restarted after that.
	/// </summary>
	private Timer parralaxTimer;
	private float rockSpawnDepth;
	
	/// <summary>
	/// Seven gold x positions 25 units apart, centred on zero.
	/// </summary>
	private readonly float[] goldSpawnLocations = new float[]
	{
		-75,
		-50,
		-25,
		0,
		25,
		50,
		75,
	};
	
	
	#region Debug Variables
	/// <summary>
	/// Start depths and file numbers of the current and previous queues, kept only for the debug
	/// reports below.
	/// </summary>
	private static float prevDepth = -1, curDepth = -1;
	private static int curSequence = -1, prevSequence = -1;
	#endregion
	#endregion
	
	#region Properties
	#region Singleton
	/// <summary>
	/// Returns the instance stored by Awake; if none is stored yet, it searches the scene for one
	/// and keeps the result.
	/// </summary>
	public static Spawner Singleton
	{
		get
		{
			if (_singleton == null)
			{
				_singleton = FindObjectOfType(typeof(Spawner)) as Spawner;
			}

			return _singleton;
		}
	}
	#endregion
	
	/// <summary>
	/// Hands out special infos in turn and wraps around: with three entries it returns indices 0,
	/// 1, 2, 0, 1 and so on.
	/// </summary>
	public SpecialInfo NextSpecialEventInfo
	{
		get
		{
			if (specialIndex == specialInfo.Length)
			{
				specialIndex = 0;
			}
			
			return specialInfo[specialIndex++];
		}
	}
	
	/// <summary>
	/// True only when no step is spawning, the sequence timer has run out and no headstart is
	/// active.
	/// </summary>
	public bool ReadyToSwitch
	{
		get { return spawnMode == SpawnMode.IDLE && sequenceTimer <= 0 && !Ground.HeadstartActive; }
	}
	
	/// <summary>
	/// True when the sequence index is 2, that is after the gold step and the first obstacle step
	/// have been started, and nothing is spawning.
	/// </summary>
	public static bool TriggerSpecial
	{
		get
		{
			return sequenceIndex == 2 && Singleton.spawnMode == SpawnMode.IDLE;
		}
	}
	
	/// <summary>
	/// Depth of the latest obstacle or section placement, for code outside this class.
	/// </summary>
	public float SpawnDepth
	{
		get { return obstacleSpawnDepth; }
	}
	#endregion

	#region Methods
	#region MonoBehaviour Methods
	
	#region Awake/Start
	/// <summary>
	/// Registers this object as the singleton, starts a repeating timer that calls ToggleGoldPath,
	/// and subscribes Reset to the pool reset event.
	/// </summary>
	void Awake()
	{
		_singleton = this;
		started = false;
		
		TimerManager.Create(ToggleGoldPath, 2.0f, 5.0f, true, true);
		
		PoolManager.resetPools += Reset;
	}
	
	/// <summary>
	/// Unsubscribing here keeps the static pool event from calling Reset on a destroyed spawner.
	/// </summary>
	void OnDestroy()
	{
		PoolManager.resetPools -= Reset;
	}
	
	/// <summary>
	/// Resets the game
	/// </summary>
	void Reset()
	{
		// Unity also calls a method named Reset in the editor when the component is added or
		// reset. Here the flag stops SpawnQueued's loop at its next frame.
		reset = true;
		started = false;
		sequenceIndex = 0;
		specialIndex = 0;
		// -1 marks these depths as unset. SpawnGoldCluster checks nextSpawnDepth and SpawnRock
		// checks nextRockDepth for this value.
		obstacleSpawnDepth = -1;
		nextSpawnDepth = -1;
		// Restores the first special and heart thresholds for the new run.
		specialSpawnDistance = 7500;
		healthSpawnDistance = 20000;
		nextRockDepth = -1;
		GoldCluster.Reset();
		TrackSection.Reset();
		
		//remove parralax
		Object[] parralaxToDestroy = GameObject.FindObjectsOfType(typeof(Parralax));
		// Parallax props and worms are destroyed here, not returned to a pool.
		for(int i = 0; i < parralaxToDestroy.Length; i++)
		{
			Destroy(((Parralax)parralaxToDestroy[i]).gameObject);
		}
		
		//remove worms
		Object[] wormsToDestroy = GameObject.FindObjectsOfType(typeof(Worm));
		for(int i = 0; i < wormsToDestroy.Length; i++)
		{
			Destroy(((Worm)wormsToDestroy[i]).gameObject);
		}
	}
	
	/// <summary>
	/// Called by the timer from Awake. Turning the path back on clears the old points so a new path
	/// starts at pathSpawnDepth.
	/// </summary>
	private void ToggleGoldPath()
	{
		goldPathActive = !goldPathActive;
		
		if(goldPathActive)
		{
			pathPositions.Clear();
			pathDepth = pathSpawnDepth;
		}
	}
	
	/// <summary>
	/// Finds the Ground, sets the first content depth to 520 and seeds the path with two points,
	/// since the path lookups work on pairs.
	/// </summary>
	void Start()
	{
		ground = FindObjectOfType(typeof(Ground)) as Ground;
		
		obstacleSpawnDepth = 520;
		
		pathDepth = obstacleSpawnDepth;
		pathSpawnDepth = pathDepth;
		pathIndex = 0;
		
		AddPathPosition();
		AddPathPosition();
		
		// Idle runs whenever the player enters its idle state between game modes.
		Player.Singleton.idle += Idle;
		
		// The three loaders run side by side; Ready stays false until all three have set their
		// flags.
		StartCoroutine("LoadSpawnQueues");
		StartCoroutine("LoadSpawnInfoCoroutine");
		StartCoroutine("LoadSpecialInfoCoroutine");
		
	}
	
	#endregion
	
	#region SpawnInfo
	/// <summary>
	/// Compares Ground.Distance scaled by 0.1 against each entry's bounds, with both ends excluded.
	/// For example, distance 1500 gives 150, which makes an entry with min 100 and max 200 active.
	/// </summary>
	void UpdateActiveInfo()
	{
		//SpawnInfo has minDistance and maxDistance properties
		//select all info items valid for the current distance
		
		//Sort by Bias
		
		for(int i = 0; i < spawnInfo.Length; i++)
		{
			if(Ground.Distance*0.1f > spawnInfo[i].minDistance && Ground.Distance*0.1f < spawnInfo[i].maxDistance)
			{
				if(!activeInfo.Contains(spawnInfo[i]))
				{
					activeInfo.Add(spawnInfo[i]);
				}
			}
			else
			{
				if(activeInfo.Contains(spawnInfo[i]))
				{
					activeInfo.Remove(spawnInfo[i]);
				}
			}
		}
		
		// Swap sort: after any swap i becomes -1, and the loop's increment sends it back to 0, so
		// the scan restarts until a full pass makes no swap. This leaves activeInfo in ascending
		// spawnBias order.
		for(int i = 0; i < activeInfo.Count-1; i++)
		{
			if(activeInfo[i].spawnBias > activeInfo[i+1].spawnBias)
			{
				SpawnInfo temp = activeInfo[i];
				activeInfo[i] = activeInfo[i+1];
				activeInfo[i+1] = temp;
				i = -1;
			}
		}
	}
	
	/// <summary>
	/// Checks whether an entry has content for a mode. GOLD needs clusters. OBSTACLE needs at least
	/// one obstacle and either minSpawns above zero or useIndex. ROCK needs spawnRocks or a
	/// black-rock sequence with shapes and minSpawns. IDLE throws; any other mode returns false.
	/// </summary>
	bool ValidForMode(SpawnInfo info, SpawnMode mode)
	{
		switch(mode)
		{
		case SpawnMode.GOLD:
			if(info.goldClusterSequences.Length > 0)
			{
				return true;
			}
			break;
		case SpawnMode.OBSTACLE:
			if(info.obstacleSequence.NormalObstacles.Length > 0 || info.obstacleSequence.RotatingObstacles.Length > 0)
			{
				if(info.obstacleSequence.minSpawns > 0 || info.useIndex)
				{
					return true;
				}
			}
			break;
		case SpawnMode.ROCK:
			if(info.spawnRocks || (info.blackRockSequence != null && info.blackRockSequence.blackRockShapes.Length > 0 && info.blackRockSequence.minSpawns > 0))
			{
				return true;
			}
			break;
		case SpawnMode.IDLE:
			throw new UnityException("Can't call this function without a valid SpawnMode (NOT IDLE)");
		default:
			break;
		}
		return false;
	}
	
	/// <summary>
	/// Picks one of the active entries that share the lowest spawnBias and then a mode that entry
	/// supports. It relies on activeInfo being sorted, and it sets currentInfo to null when no
	/// entry is active.
	/// </summary>
	void SelectRandomInfo()
	{
		if(activeInfo.Count == 0)
		{
			currentInfo = null;
			return;
		}
		
		int smallestBias = activeInfo[0].spawnBias;
		int chooseType = 0;
		// Stops at the first higher bias, so chooseType ends as the last index holding the
		// smallest bias.
		for(int i = 0; i < activeInfo.Count; i++)
		{
			if(activeInfo[i].spawnBias == smallestBias)
			{
				chooseType = i;
			}
			else
			{
				break;
			}
		}
		
		//if chooseType == 0, then choose trivially, no random call
		//else, choose randomly between 0 and chooseType, both inclusive
		
		if(chooseType == 0)
		{
			currentInfo = activeInfo[0];
		}
		else
		{
			// Random.Range with ints excludes the max, chooseType + 1, so the pick is from 0 to
			// chooseType. With biases {0,0,0,2}, chooseType is 2 and index 0, 1 or 2 can be picked.
			currentInfo = activeInfo[UnityEngine.Random.Range(0, chooseType + 1)];
		}
		
		// Raising the bias moves this entry behind its equals on the next sort, which spreads
		// later picks over the other entries.
		currentInfo.spawnBias++;
		
		//choose a random spawnmode that the pattern allows
		List<SpawnMode> possibleModes = new List<SpawnMode>{SpawnMode.GOLD, SpawnMode.ROCK, SpawnMode.OBSTACLE};
		if(!ValidForMode(currentInfo, SpawnMode.GOLD))
		{
			possibleModes.Remove(SpawnMode.GOLD);
		}
		if(!ValidForMode(currentInfo, SpawnMode.ROCK))
		{
			possibleModes.Remove(SpawnMode.ROCK);
		}
		if(!ValidForMode(currentInfo, SpawnMode.OBSTACLE))
		{
			possibleModes.Remove(SpawnMode.OBSTACLE);
		}
		
		// If no mode is valid, spawnMode keeps its previous value.
		if(possibleModes.Count == 0)
		{
			Debug.LogError("THIS SHOULD BE IMPOSSIBRU");
			return;
		}
		
		spawnMode = possibleModes[UnityEngine.Random.Range(0, possibleModes.Count)];
	}
	#endregion
	
	#region SpawnQueues
	/// <summary>
	/// Reads queue files numbered 1, 2, 3 and upward, and stops at the first number whose file is
	/// missing or whose web request fails. The list is shuffled at the end unless the sequence is
	/// fixed.
	/// </summary>
	private IEnumerator LoadSpawnQueues()
	{
		spawnQueuesReady = false;
		
		spawnQueues = new List<SpawnQueue>();
		
		int index = 1;
		
		while(true)
		{
			SpawnQueue queue = null;
			
			string path = System.IO.Path.Combine(Application.streamingAssetsPath, "SpawnQueues/" + sequencePrefix + string.Empty + index + ".txt");
			
			byte[] bytes;
			
			// A streaming-assets path that contains "://" is a URL and has to be fetched with WWW;
			// any other path is read directly from disk.
			if(path.Contains("://"))
			{
				WWW www = new WWW(path);
				yield return www;
				if(www.error != null)
				{
					break;
				}
				
				bytes = www.bytes;
			}
			else
			{
				if(!File.Exists(path))
				{
					break;
				}
				
				bytes = File.ReadAllBytes(path);
			}
			
			MemoryStream mStream = new MemoryStream(bytes);
			
            try
            {
                BinaryFormatter bformatter = new BinaryFormatter();
                queue = (SpawnQueue)bformatter.Deserialize(mStream);
				// A queue with no difficulty phase is given "1,2,3".
				if(queue.difficultyPhase == null || queue.difficultyPhase == string.Empty)
				{
					queue.difficultyPhase = "1,2,3";
				}
            }
            catch (SerializationException e)
            {
                Debug.LogError("Exception when loading SpawnQueue: " + e.Message);
            }
            finally
            {
                mStream.Close();
            }
			
			// Keeps the file number with the queue so the debug reports can name it after the
			// shuffle.
			queue.originalIndex = index;
			spawnQueues.Add(queue);
			
			index++;
		}
		
		if(fixedSequence == -1)
		{
			MathUtils.Shuffle(ref spawnQueues);
		}
		
		spawnQueuesReady = true;
	}
	#endregion
	
	#region LoadSpawnInfo
	/// <summary>
	/// Reads the single SpawnInfo array named by Global.SpawnInfoFile. The ready flag is set after
	/// the try block, so it is set even when deserialization logs an exception.
	/// </summary>
	private IEnumerator LoadSpawnInfoCoroutine()
	{
		spawnInfoReady = false;
		
		string path = System.IO.Path.Combine(Application.streamingAssetsPath, "SpawnInfo/" + Global.SpawnInfoFile + ".txt");
		
		byte[] bytes;
		
		if(path.Contains("://"))
		{
			WWW www = new WWW(path);
			yield return www;
			bytes = www.bytes;
		}
		else
		{
			bytes = File.ReadAllBytes(path);
		}
		
		MemoryStream mStream = new MemoryStream(bytes);
		
		try
		{
			BinaryFormatter bformatter = new BinaryFormatter();
			spawnInfo = (SpawnInfo[])bformatter.Deserialize(mStream);
		}
		catch(SerializationException e)
		{
			Debug.LogError("Exception when loading SpawnInfo: " + e.Message);
		}
		finally
		{
			mStream.Close();
		}
		
		spawnInfoReady = true;
		yield break;
	}
	
	/// <summary>
	/// Same steps as LoadSpawnInfoCoroutine, for the SpecialInfo array named by
	/// Global.SpecialInfoFile.
	/// </summary>
	private IEnumerator LoadSpecialInfoCoroutine()
	{
		specialInfoReady = false;
		
		string path = System.IO.Path.Combine(Application.streamingAssetsPath, "SpecialInfo/" + Global.SpecialInfoFile + ".txt");
		
		byte[] bytes = null;
		
		if(path.Contains("://"))
		{
			WWW www = new WWW(path);
			yield return www;
			bytes = www.bytes;
		}
		else
		{
			bytes = File.ReadAllBytes(path);
		}
		
		MemoryStream mStream = new MemoryStream(bytes);
		
		try
		{
			BinaryFormatter bformatter = new BinaryFormatter();
			specialInfo = (SpecialInfo[])bformatter.Deserialize(mStream);
		}
		catch(SerializationException e)
		{
			Debug.LogError("Exception when loading SpawnInfo: " + e.Message);
			DebugConsole.Log("Exception when loading SpawnInfo: " + e.Message);
		}
		finally
		{
			mStream.Close();
		}
		
		specialInfoReady = true;
		yield break;
	}
	#endregion
	#endregion
	
	#region Public Methods
	/// <summary>
	/// Starts a run. It uses _singleton directly, so Awake must have run first.
	/// </summary>
	public static void Go()
	{
		started = true;
		// A reset that came while no queue ran is not left for the new run's first queue.
		_singleton.reset = false;
		
		// The first SecondsCog spawn comes 10 to 30 seconds in.
		_singleton.secondsTime = UnityEngine.Random.Range(MIN_SECONDS_TIME, MAX_SECONDS_TIME);
		
		_singleton.zigzagActive = false;
		// Zigzag mode is turned on if any active FlameObjective has a negative first value.
		Objective[] objs = ObjectiveData.ActiveObjectives;
		for(int i = 0; i < objs.Length; i++)
		{
			if(objs[i] is FlameObjective && System.Convert.ToInt32(objs[i].values[0]) < 0)
			{
				_singleton.zigzagActive = true;
			}
		}
		
		Singleton.NextSequence();	
		
		// The int overload of Random.Range gives 10 to 19, so worm bursts start 10 to 19 seconds
		// into the run.
		Singleton.Invoke("StartWorm", UnityEngine.Random.Range(10, 20));
	}
	#endregion
	
	#region Private Methods
	/// <summary>
	/// Starts the next step of sequenceList and advances the index. Once all four steps have been
	/// used outside a headstart, it starts a special event, goes IDLE and clears the ready flag, so
	/// Update waits for the mode switch to set that flag again.
	/// </summary>
	private void NextSequence()
	{
		if(sequenceIndex == sequenceList.Length && !Ground.HeadstartActive)
		{
			Player.Singleton.StartNextSpecialEvent();
			spawnMode = SpawnMode.IDLE;
			readyForNextSequence = false;
			return;
		}
		
		// During a headstart the list wraps instead of triggering a special event, so gold and
		// obstacle steps keep cycling.
		if(Ground.HeadstartActive && sequenceIndex >= sequenceList.Length)
		{
			sequenceIndex = 0;
		}
		
		StartSequence(sequenceList[sequenceIndex++]);
	}

	/// <summary>
	/// The int ranges give a first worm after 10 to 19 seconds and a burst of 1 to 4 worms; the
	/// float range gives 0.5 to 1.0 seconds between worms.
	/// </summary>
	private void StartWorm()
	{
		wormTimer = UnityEngine.Random.Range(10,20);
		wormsToSpawn = UnityEngine.Random.Range(1,5);
		wormInterval = UnityEngine.Random.Range(0.5f,1.0f);
	}

	#region Switching Code
	/// <summary>
	/// Prepares depths for the mode the player enters next. switchDepth is the distance at which
	/// Update performs the switch.
	/// </summary>
	private void Idle()
	{
		switch(Player.Singleton.NextMode)
		{
			case GameMode.LAVAPATH:
				// Zero lets Update switch as soon as Ground.Distance is above zero.
				switchDepth = 0;
				break;
			case GameMode.PRE_RAILCARTS:
				ground.NewLayer(LayerType.CAVE,Ground.Distance + distanceToBottom + 150);
				switchDepth = Ground.Distance + distanceToBottom + 90;
				break;
			
			
			case GameMode.RAILCARTS:
				// With Ground.Distance 1000, switchDepth is 1240 and the first TRIPLE section goes
				// at depth 1290.
				switchDepth = Ground.Distance + distanceToBottom;
				obstacleSpawnDepth = switchDepth + 50;
				pathSpawnDepth = obstacleSpawnDepth;
				pathDepth = pathSpawnDepth;

				railBasePosition = 0;

				TrackSection sectionTwo = TrackSection.Create(TrackPiece.TRIPLE);
				sectionTwo.gameObject.transform.parent = LevelTransform;
				sectionTwo.gameObject.transform.localPosition = new Vector3(railBasePosition,-obstacleSpawnDepth,20);
				lastSection = sectionTwo;
				
				// The follow-on piece is drawn from the pieces allowed after the previous type and
				// placed 200 units lower, at 1490 in the example, and the two sections are linked
				// both ways.
				int choice = UnityEngine.Random.Range(0, TrackSection.availablePieces[(int)lastSection.sectionType].Length);
				int nextPiece = TrackSection.availablePieces[(int)lastSection.sectionType][choice];
				
				sectionTwo = TrackSection.Create((TrackPiece)nextPiece);
				sectionTwo.gameObject.transform.parent = LevelTransform;
				sectionTwo.gameObject.transform.localPosition = new Vector3(railBasePosition,lastSection.transform.localPosition.y - 200,20);
				
				lastSection.SetNext(sectionTwo.sectionType);
				sectionTwo.SetPrevious(lastSection.sectionType);
				lastSection = sectionTwo;
				
				break;
			
			case GameMode.NORMAL:
				switch(Player.Singleton.PrevMode)
				{
					case GameMode.RAILCARTS:
						// The switch waits until the player is 300 units past the last rail
						// section; obstacles resume 540 below that.
						switchDepth = -lastSection.transform.position.y + 300 + Ground.Distance;
						obstacleSpawnDepth = switchDepth + distanceToBottom + 300;
						pathSpawnDepth = obstacleSpawnDepth;
						pathDepth = pathSpawnDepth;

						ground.NewLayer(LayerType.DIRT, lastSection.transform.position.y + 250, false);
						break;
					case GameMode.LAVAPATH:
						switchDepth = Ground.Distance;
						obstacleSpawnDepth = switchDepth + distanceToBottom + 300;
						pathSpawnDepth = obstacleSpawnDepth;
						pathDepth = pathSpawnDepth;
						break;
					default:
						break;
				}

				break;
			
			case GameMode.MOTHERWORM:
				switchDepth = Ground.Distance + distanceToBottom;
				// Boosters keep coming for as long as the mother worm mode, or the idle state
				// leading into it, lasts.
				StartCoroutine("SpawnBoosters");
				break;
		}
	}
	#endregion
	
	#region spawn booster queries
	/// <summary>
	/// Each frame, if nextSpawnDepth is within 250 of Ground.Distance, it places one booster at a
	/// random x between xMin and xMax and moves the depth 200 deeper. With switchDepth 1240,
	/// boosters go at 1340, 1540 and so on.
	/// </summary>
	private IEnumerator SpawnBoosters()
	{
		nextSpawnDepth = switchDepth +100;
		while(Player.Singleton.currentMode == GameMode.MOTHERWORM || (Player.Singleton.currentMode == GameMode.IDLE && Player.Singleton.NextMode == GameMode.MOTHERWORM))
		{
			if(nextSpawnDepth < Ground.Distance + distanceToBottom + 10)
			{
				GameObject go = Booster.Create();
				go.transform.parent = LevelTransform;
				
				float randomX = UnityEngine.Random.Range(xMin,xMax);
				
				go.transform.localPosition = new Vector3(randomX,-nextSpawnDepth,0);
				nextSpawnDepth += 200;
			}
			
			yield return 0;
		}
	}
	#endregion
	
	
	/// <summary>
	/// Advances spawn steps, counts down SecondsCog and worm spawns, extends the rails in RAILCARTS
	/// mode, and switches game modes once the ground passes switchDepth.
	/// </summary>
	private void Update()
	{
		if(spawnMode != prevMode)
		{
			prevMode = spawnMode;
		}
		
		if(Player.Singleton.currentMode != prevGMode)
		{
			prevGMode = Player.Singleton.currentMode;
		}
		
		if(!started)
		{
			return;
		}
		
		//Trigger a new spawn pattern if it's possible
		switch(spawnMode)
		{
			case SpawnMode.GOLD:
				if(readyForNextSequence && Ground.Distance > targetDistance)
				{
					NextSequence();	
				}
				break;
			
			case SpawnMode.OBSTACLE:
				if(readyForNextSequence && Ground.Distance > targetDistance)
				{
					NextSequence();	
				}
				break;
				
			case SpawnMode.IDLE:
				if(readyForNextSequence && Ground.Distance > targetDistance)
				{
					sequenceIndex = 0;
					NextSequence();	
				}
				break;
		}
		
		if(started && !PauseManager.Paused)
		{
			if(Player.Singleton.currentMode == GameMode.NORMAL || Player.Singleton.currentMode == GameMode.RAILCARTS)
			{
				if(!Player.Singleton.Dead)
				{
					secondsTime -= Time.deltaTime;
					if(secondsTime <= 0)
					{
						secondsTime = UnityEngine.Random.Range(MIN_SECONDS_TIME, MAX_SECONDS_TIME);
						SecondsCog.Spawn();
					}
				}
				
				#region Worms
				if(Player.Singleton.currentMode == GameMode.NORMAL && !Player.Singleton.Dead && !Player.InTransition)
				{
					wormTimer -= Time.deltaTime;
					
					// When the timer runs out, it spawns one worm and waits wormInterval if the
					// burst has worms left; otherwise StartWorm sets up a new burst after a 10 to
					// 19 second wait.
					if(wormTimer <= 0)
					{
						if(wormsToSpawn == 0)
						{
							StartWorm();
						}
						else
						{
							SpawnWorm();
							wormsToSpawn--;
							wormTimer += wormInterval;
						}
					}
				}
				#endregion

				switch(Player.Singleton.currentMode)
				{
					case GameMode.RAILCARTS:
						// Adds 200-unit sections until the frontier is 640 below the current
						// distance. With Ground.Distance 1000, sections are added until
						// obstacleSpawnDepth reaches 1640.
						while(obstacleSpawnDepth < Ground.Distance + distanceToBottom + 400)
						{
							if(lastSection == null)
							{
								TrackSection section = TrackSection.Create(TrackPiece.TRIPLE);
								section.gameObject.transform.parent = LevelTransform;
								section.gameObject.transform.localPosition = new Vector3(railBasePosition,-obstacleSpawnDepth,20);
								lastSection = section;
								obstacleSpawnDepth += 200;
								
								SpawnOnTrack(lastSection);
							}
							else
							{
								int choice = UnityEngine.Random.Range(0, TrackSection.availablePieces[(int)lastSection.sectionType].Length);
								int nextPiece = TrackSection.availablePieces[(int)lastSection.sectionType][choice];
								
								TrackSection section = TrackSection.Create((TrackPiece)nextPiece);
								section.gameObject.transform.parent = LevelTransform;
								section.gameObject.transform.localPosition = new Vector3(railBasePosition,lastSection.transform.localPosition.y - 200,20);
								
								lastSection.SetNext(section.sectionType);
								section.SetPrevious(lastSection.sectionType);
								lastSection = section;
								
								if(Player.Singleton.CurrentSpecialInfo.obstacles)
								{
									// Single-lane pieces and LEFT_RIGHT never get a rail obstacle.
									// obstacleChance is compared with a value from 0 to 100, so it
									// acts as a percentage.
									if(section.sectionType != TrackPiece.LEFT && section.sectionType != TrackPiece.RIGHT && section.sectionType != TrackPiece.MIDDLE && section.sectionType != TrackPiece.LEFT_RIGHT)
									{
										float rando = UnityEngine.Random.value * 100;
										if(rando < Player.Singleton.CurrentSpecialInfo.obstacleChance)
										{
											GameObject go = RailObstacle.Create();
											go.transform.parent = LevelTransform;
											
											float XPos = 0;
											
											switch(lastSection.sectionType)
											{
												case TrackPiece.LEFT_MIDDLE:
													// The obstacle goes on one of the lanes the piece
													// has, at -50, 0 or +50 from railBasePosition, with
													// near-equal odds.
													XPos = UnityEngine.Random.value < 0.5f ? -50 : 0;
													break;
												case TrackPiece.MIDDLE_RIGHT:
													XPos = UnityEngine.Random.value < 0.5f ? 0 : 50;
													break;
												case TrackPiece.TRIPLE:
													rando = UnityEngine.Random.value;
													if(rando < 0.33f)
														XPos = -50;
													else if(rando < 0.66f)
														XPos = 0;
													else
														XPos = 50;
													break;
											}
											
											go.transform.localPosition = new Vector3(railBasePosition + XPos,lastSection.transform.localPosition.y ,0);
										}
									}
								}
								
								obstacleSpawnDepth += 200;
								
								SpawnOnTrack(lastSection);
							}
						}
						break;
					default:
						break;
				}
			}
		}
		
		//Check for switching conditions
		if(Player.Singleton.currentMode == GameMode.IDLE && switchDepth < Ground.Distance)
		{
			//next mode has depths and variables that are already initialized (from whichever callback set this off: IE Idle)
			//the current mode is going to be complete, just check to see if we should be started the next mode
			if(Player.Singleton.NextMode == GameMode.NORMAL)
			{
				//if next mode == normal, we're idling in a rail -> normal
				readyForNextSequence = true;
				// After the switch to NORMAL, the next step begins once the player passes
				// switchDepth, or 520 later when the player comes from the lava path.
				targetDistance = switchDepth;
				if(Player.Singleton.PrevMode == GameMode.LAVAPATH)
				{
					targetDistance += 520;
				}
			}
			
			// Pushes the spawn frontier 520 deeper so that content for the new mode starts below
			// the switch point.
			obstacleSpawnDepth += 520;
			Player.Singleton.GotoNextMode();
			
			if(Player.Singleton.currentMode == GameMode.RAILCARTS)
			{
				// Starts the chain of parallax props, which keeps itself going through its timer.
				SpawnParralaxItem();
			}
		}
	}
	
	private void SpawnWorm()
	{
		// Created at x 1000, then initialized with the bottom spawn point and the value 150.
		GameObject go = (GameObject)Instantiate(wormObject, Vector3.right * 1000, Quaternion.identity);
		go.GetComponent<Worm>().Initialize(WormSpawnPoint.BOTTOM, 150);
		go.transform.parent = LevelTransform;
	}
	#endregion
	
	#region Spawning Methods
	
	#region Sequencing
	/// <summary>
	/// StartSequence
	/// Start the spawning coroutine that corresponds to the given
	/// SpawnMode.
	/// </summary>
	/// <param name="manual">A SpawnMode to manually activate (IDLE activates random)</param>
	/// <returns>None</returns>
	private void StartSequence(SpawnMode manual)
	{
		// IDLE picks a random mode from the first three enum values.
		if(manual == SpawnMode.IDLE)
		{
			spawnMode = (SpawnMode)UnityEngine.Random.Range(0, 3);
		}
		else
		{
			spawnMode = manual;
		}
		
		// Content starts 250 units below the current distance.
		nextSpawnDepth = Ground.Distance + distanceToBottom + 10;
		numSpawns = 0;
		
		// Only GOLD and OBSTACLE start a coroutine; any other mode is recorded without spawning.
		switch(spawnMode)
		{
			case SpawnMode.GOLD:
				StartCoroutine("SpawnGoldClusters");
				break;
			
			case SpawnMode.OBSTACLE:
				// Once every queue has been used, the list restarts, reshuffled unless the sequence
				// is fixed.
				if(spawnQueueIndex >= spawnQueues.Count)
				{
					if(fixedSequence == -1)
						MathUtils.Shuffle(ref spawnQueues);
					spawnQueueIndex = 0;
				}
				
				StartCoroutine("SpawnQueued");
				break;
		}
	}
	#endregion
	
	#region Debug
	/// <summary>
	/// Text report of the current and previous queue numbers and their start depths.
	/// </summary>
	public static string GetDepthInfo()
	{
		return "Previous Queue Index & Depth: " + prevSequence + " / " + prevDepth 
		+ "; Current Queue Index & Depth: " + curSequence + " / " + curDepth
		+ "; Current Player Position: " + Ground.Distance;
	}
	
	/// <summary>
	/// Names the queue whose start depth the player has passed, or the previous one if the current
	/// queue has not been reached.
	/// </summary>
	public static string GetSequence()
	{
		if(Ground.Distance > curDepth)
		{
			return "SEQUENCE " + curSequence;
		}
		return "SEQUENCE " + prevSequence;
	}
	
	/// <summary>
	/// Player distance past that queue's start, scaled by 0.1. Distance 3000 with curDepth 2500
	/// gives 50.
	/// </summary>
	public static int GetRelativeDepth()
	{
		if(Ground.Distance > curDepth)
		{
			return (int)((Ground.Distance - curDepth) * 0.1f);
		}
		return (int)((Ground.Distance - prevDepth) * 0.1f);
	}
	#endregion
	
	#region Coroutines
	/// <summary>
	/// Spawns a pre-fabricated queue of spawnables
	/// </summary>
	/// <returns></returns>
	private IEnumerator SpawnQueued()
	{
		// Runs the next queue. Each object is placed at startDepth - depth and is created once
		// that position is within the 520-unit lookahead. When every object is placed,
		// targetDistance is set to the deepest one.
		readyForNextSequence = false;
		
		SpawnQueue queue = spawnQueues[spawnQueueIndex++];

		// Sorts objects by descending depth: a swap steps i back so the loop rechecks the previous
		// pair, and the clamp keeps i from going below -1.
		for(int i = 0; i < queue.objects.Length-1; i++)
		{
			if(queue.objects[i].depth < queue.objects[i+1].depth)
			{
				Spawnable swap = queue.objects[i];
				queue.objects[i] = queue.objects[i+1];
				queue.objects[i+1] = swap;
				i -= 2;
				if(i < -1)
				{
					i = -1;
				}
			}
		}
		int spawnIndex = 0;
		// Example: at Ground.Distance 1000, startDepth is 1250. An object with depth -300 is
		// placed at 1550 and created once Ground.Distance exceeds 1030.
		float startDepth = Ground.Distance + distanceToBottom + 10;
		
		float highestDepth = startDepth;
		
		prevDepth = curDepth;
		curDepth = startDepth;
		prevSequence = curSequence;
		curSequence = queue.originalIndex;
		
		// A queue gets either a special pickup or a heart, never both. A heart is skipped while an
		// active heart sits below y 300.
		if(startDepth > specialSpawnDistance && !Ground.HeadstartActive && !Ground.SpecialActive)
		{
			SpawnSpecial(queue, startDepth);
		}
		else
		{
			if(startDepth > healthSpawnDistance && !Ground.SpecialActive && !Ground.HeadstartActive)
			{
				if(!HeartPickup.Active || !(HeartPickup.CurrentPosition.y < 300))
				{
					SpawnHealth(queue, startDepth);
				}
			}
		}
		
		while(spawnIndex < queue.objects.Length)
		{
			// A pool reset ends the queue early; targetDistance is then left alone.
			if(reset)
				break;
			
			if(Ground.Distance + distanceToBottom + distanceToSpawnAhead > startDepth - queue.objects[spawnIndex].depth)
			{
				Transform tr = queue.objects[spawnIndex].Spawn();
				if(tr)
				{
					tr.parent = LevelTransform;
					tr.localPosition = new Vector3(queue.objects[spawnIndex].xPos, - startDepth + queue.objects[spawnIndex].depth, 0);
					
					// Placement depth grows with each object after the sort, so the last object
					// placed sets the queue's end.
					highestDepth = startDepth - queue.objects[spawnIndex].depth;
					
					// In zigzag mode an obstacle more than 100 units from the last collider
					// position gets the collider, on alternating sides.
					zigzagActive = ObjectiveData.ObjectiveActive(ObjectiveType.FLAME_ZIGZAG);
					if(zigzagActive && queue.objects[spawnIndex] is SpawnObstacle && tr.gameObject.active && !Ground.HeadstartActive)
					{
						if(Mathf.Abs(ZigzagCollider.LastPosition.y - tr.localPosition.y) > 100)
						{
							ZigzagCollider.SetPosition(currentSide, tr.GetComponentInChildren<Destructible>());
							currentSide = currentSide == Side.RIGHT ? Side.LEFT : Side.RIGHT;
						}
					}
				}
				
				spawnIndex++;
			}
			
			// Waits a frame between checks, and spawns at most one object per frame.
			yield return 0;
		}
		
		if(!reset)
			targetDistance = highestDepth;
		
		readyForNextSequence = true;
		
		// Clears the flag so that the next queue is not stopped by an old reset.
		reset = false;
		
		yield return 0;
	}
	
	/// <summary>
	/// SpawnIndexed
	/// This coroutine is started when the SpawnInfo selected has 
	/// useIndex == true. This then attempts to spawn parts of an
	/// obstacle map determined by the index in the obstacles in the
	/// sequences.
	/// </summary>
	/// <returns>Null</returns>
	private IEnumerator SpawnIndexed()
	{
		// Spawns index 0, 1, 2 and so on of currentInfo's obstacle map, one obstacle per index,
		// and ends at the first index with no obstacles or when the mode leaves OBSTACLE.
		bool nextIndexExists = true;
		int currentIndex = 0;
		
		nextIndexExists = FindIndex(currentIndex, currentInfo);
		
		while(nextIndexExists)
		{	
			if(nextSpawnDepth < Ground.Distance + distanceToBottom + distanceToSpawnAhead)
			{
				//spawn at currentIndex in normalForCurrentIndex/rotatingForCurrentIndex
				//and increment current index
				
				if(normalForCurrentIndex.Count > 0 && rotatingForCurrentIndex.Count > 0)
				{
					// If both kinds exist at this index, each kind is chosen with about equal
					// odds.
					if(UnityEngine.Random.Range(0f,100f) <= 50)
					{
						this.SpawnObstacle(normalForCurrentIndex[UnityEngine.Random.Range(0, normalForCurrentIndex.Count)], currentIndex);
					}
					else
					{
						this.SpawnObstacle(rotatingForCurrentIndex[UnityEngine.Random.Range(0, rotatingForCurrentIndex.Count)], currentIndex);
					}
				}
				else if(normalForCurrentIndex.Count > 0)
				{
					this.SpawnObstacle(normalForCurrentIndex[UnityEngine.Random.Range(0, normalForCurrentIndex.Count)], currentIndex);
				}
				else
				{
					this.SpawnObstacle(rotatingForCurrentIndex[UnityEngine.Random.Range(0, rotatingForCurrentIndex.Count)], currentIndex);
				}
				
				// Refills the index lists for the next index; false ends the loop.
				nextIndexExists = FindIndex(++currentIndex, currentInfo);
			}
			
			// Polls every 0.1 seconds instead of every frame.
			yield return new WaitForSeconds(0.1f);
			
			if(spawnMode != SpawnMode.OBSTACLE)
			{
				break;
			}
		}
		
		yield break;
	}
	
	/// <summary>
	/// FindIndex
	/// for the given index, gets all obstacles that should spawn at that 
	/// index adding them to normalForCurrentIndex and rotatingForCurrentIndex
	/// </summary>
	/// <param name="index"></param>
	/// <param name="info"></param>
	/// <returns>True if one or more obstacles can spawn, false otherwise</returns>
	private bool FindIndex(int index, SpawnInfo info)
	{
		// Clears both lists first, so they only hold obstacles for this index.
		normalForCurrentIndex.Clear();
		rotatingForCurrentIndex.Clear();
		
		for(int i = 0; i < info.obstacleSequence.NormalObstacles.Length; i++)
		{
			if(info.obstacleSequence.NormalObstacles[i].index == index)
			{
				normalForCurrentIndex.Add(info.obstacleSequence.NormalObstacles[i]);
			}
		}
		
		for(int i = 0; i < info.obstacleSequence.RotatingObstacles.Length; i++)
		{
			if(info.obstacleSequence.RotatingObstacles[i].index == index)
			{
				rotatingForCurrentIndex.Add(info.obstacleSequence.RotatingObstacles[i]);
			}
		}
		
		return normalForCurrentIndex.Count > 0 || rotatingForCurrentIndex.Count > 0;
	}
	
	/// <summary>
	/// SpawnObstacle
	/// Spawns the specified Normal Obstacle using the objects possible locations based
	/// on the locationIndex.
	/// </summary>
	/// <param name="toSpawn"></param>
	/// <param name="locationIndex"></param>
	private void SpawnObstacle(NormalObstacle toSpawn, int locationIndex)
	{
		// Places a normal obstacle at nextSpawnDepth and x possibleLocations[locationIndex],
		// clamped to xMin..xMax, or x 0 when there are no locations. It then moves nextSpawnDepth
		// past it.
		obstacleSpawnDepth = nextSpawnDepth;
		
		GameObject pillar = Obstacle.Create();
		pillar.transform.parent = LevelTransform;
		
		float chosenX = 0; 
		if(currentInfo.obstacleSequence.possibleLocations.Length > 0)
		{
			chosenX = currentInfo.obstacleSequence.possibleLocations[locationIndex];
		}
		
		float ClampedX = Mathf.Clamp(chosenX, xMin, xMax);
		
		pillar.transform.localPosition = new Vector3(ClampedX, -obstacleSpawnDepth, 0);
		
		float dist = 0;
		pillar.GetComponent<Obstacle>().Initialize(toSpawn);
		// Moves the obstacle half its width deeper, so its top edge lies at the spawn depth.
		pillar.transform.localPosition = pillar.transform.localPosition - Vector3.up * (pillar.GetComponent<Obstacle>().width * 0.5f);
		dist += pillar.GetComponent<Obstacle>().width;
		// Gap to the next obstacle: width plus a random interdistance plus the obstacle's
		// modifier. Width 40, interdistance 30 and modifier 5 give 75.
		dist += UnityEngine.Random.Range(currentInfo.minInterdistance, currentInfo.maxInterdistance) + toSpawn.interdistanceModifier;
		
		nextSpawnDepth += dist;
	}
	
	/// <summary>
	/// SpawnObstacle
	/// Spawns the specified Rotating Obstacle using the objects possible locations based
	/// on the locationIndex.
	/// </summary>
	/// <param name="toSpawn"></param>
	/// <param name="locationIndex"></param>
	private void SpawnObstacle(RotatingObstacle toSpawn, int locationIndex)
	{
		// Same placement as the NormalObstacle overload, for a rotating obstacle.
		obstacleSpawnDepth = nextSpawnDepth;
				
		GameObject pillar = Obstacle.Create();
		pillar.transform.parent = LevelTransform;
		
		float chosenX = 0; 
		if(currentInfo.obstacleSequence.possibleLocations.Length > 0)
		{
			chosenX = currentInfo.obstacleSequence.possibleLocations[locationIndex];
		}
		
		float ClampedX = Mathf.Clamp(chosenX, xMin, xMax);
		
		pillar.transform.localPosition = new Vector3(ClampedX, -obstacleSpawnDepth, 0);
		
		float dist = 0;
		pillar.GetComponent<Obstacle>().Initialize(toSpawn);
		pillar.transform.localPosition = pillar.transform.localPosition - Vector3.up * (pillar.GetComponent<Obstacle>().width * 0.5f);
		dist += pillar.GetComponent<Obstacle>().width;
		dist += UnityEngine.Random.Range(currentInfo.minInterdistance, currentInfo.maxInterdistance) + toSpawn.interdistanceModifier;
		
		nextSpawnDepth += dist;
	}
	
	/// <summary>
	/// SpawnObstacles
	/// This coroutine is started when the SpawnInfo selected has 
	/// useIndex == false. We pick obstacles from the two Sequences ("NormalObstacles"
	/// and "RotatingObstacles") and spawn them until numSpawns obstacles
	/// have been spawned.
	/// </summary>
	/// <returns>Null</returns>
	private IEnumerator SpawnObstacles()
	{
		// Places up to numSpawns obstacles, polling every 0.1 seconds, and stops early once the
		// mode leaves OBSTACLE.
		int counter = 0;
		while(counter < numSpawns)
		{	
			if(nextSpawnDepth < Ground.Distance + distanceToBottom + distanceToSpawnAhead)
			{
				if(ValidForMode(currentInfo, SpawnMode.ROCK))
				{
					this.SpawnObstacle();
				}
				else
				{
					this.SpawnObstacle();
				}
				counter++;
			}
			
			yield return new WaitForSeconds(0.1f);
			
			if(spawnMode != SpawnMode.OBSTACLE)			
			{
				break;
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Polls every 0.1 seconds for as long as the run is started, and places rocks only in NORMAL
	/// game mode while a spawn step is active.
	/// </summary>
	private IEnumerator SpawnRocks()
	{
		Debug.LogError("START SPAWNING ROCKS");
		while(started)
		{
			if(Player.Singleton.currentMode == GameMode.NORMAL)
			{
				if(spawnMode != SpawnMode.IDLE)
				{
					//spawn a rock
					if(nextRockDepth < Ground.Distance + distanceToBottom + distanceToSpawnAhead)
					{
						SpawnRock();
					}
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
		yield break;
	}
	
	private IEnumerator SpawnGoldClusters()
	{
		// Places two gold clusters 0.1 seconds apart. SpawnGoldCluster sets targetDistance, so
		// Update moves on once the player passes the second cluster.
		readyForNextSequence = false;
		int numberOfClusters = 2;
		for(int counter = 0; counter < numberOfClusters; counter++)
		{
			SpawnGoldCluster();
			yield return new WaitForSeconds(0.1f);
		}
		readyForNextSequence = true;
		yield break;
	}
	#endregion
	
	#region Different Spawning Methods
	private void SpawnParralaxItem()
	{
		SpawnParralaxItem(true);
	}

	/// <summary>
	/// Spawns one cave parallax prop beside the rails in RAILCARTS mode and, when keepSpawning is
	/// true, restarts the timer that calls it again.
	/// </summary>
	private void SpawnParralaxItem(bool keepSpawning)
	{
		if(Player.Singleton.currentMode != GameMode.RAILCARTS || Player.Singleton.Dead)
		{
			return;
		}
		
		// Rerolls until the index differs from the last one, so caveParralaxItems needs at least
		// two entries.
		int rand = lastRand;
		while(rand == lastRand)
		{
			rand = UnityEngine.Random.Range(0,caveParralaxItems.Count);
		}
		
		lastRand = rand;
		
		GameObject go = (GameObject)Instantiate(caveParralaxItems[rand]);
		go.transform.parent = LevelTransform;
		float value = UnityEngine.Random.Range(0.1f, 0.25f);
		go.GetComponent<Parralax>().ParralaxValue = value;

		Vector3 goPos = Vector3.zero;

		float pos = 85 + UnityEngine.Random.Range(10f, 20f);

		// Item 0 goes to the left and item 1 to the right, 95 to 105 units from railBasePosition;
		// other items are centred.
		if(rand == 0)
		{
			goPos.x = railBasePosition - pos;
		}
		else if(rand == 1)
		{
			goPos.x = railBasePosition + pos;
		}
		else
		{
			goPos.x = railBasePosition;
		}

		// Half the time the prop is mirrored across railBasePosition and turned 180 degrees about
		// y.
		if(UnityEngine.Random.value > 0.5f)
		{
			goPos.x = railBasePosition - (goPos.x - railBasePosition);
			go.transform.Rotate(0,180,0);
		}

		goPos.y = -290;
		// Fixed world y of -290; z runs from 21 to 22.5, following the parallax value.
		goPos.z = 20 + 10 * value;

		go.transform.position = goPos;
		
		if(keepSpawning)
		{
			if(parralaxTimer == null)
			{
				parralaxTimer = TimerManager.Create(SpawnParralaxItem, 0.5f, 2f, true, false);
			}
			else
			{
				parralaxTimer.Start();
			}
		}
	}
	#region Different Spawning Methods
	/// <summary>
	/// Places one obstacle from currentInfo at a random allowed x and advances nextSpawnDepth by
	/// its width plus a random gap. If the pillar has no Obstacle component, the depth stays where
	/// it is.
	/// </summary>
	private void SpawnObstacle()
	{
		obstacleSpawnDepth = nextSpawnDepth;
		
		GameObject pillar = Obstacle.Create();
		pillar.transform.parent = LevelTransform;
		
		float chosenX = 0; 
		if(currentInfo.obstacleSequence.possibleLocations.Length > 0)
		{
			chosenX = currentInfo.obstacleSequence.possibleLocations[UnityEngine.Random.Range(0, currentInfo.obstacleSequence.possibleLocations.Length)];
		}
		
		float ClampedX = Mathf.Clamp(chosenX, xMin, xMax);
		
		pillar.transform.localPosition = new Vector3(ClampedX, -obstacleSpawnDepth, 0);
		
		float dist = 0;
		
		if(pillar.GetComponent<Obstacle>())
		{
			int ran;
			
			//Both lists have obstacles, choose one
			if(currentInfo.obstacleSequence.NormalObstacles.Length > 0 && currentInfo.obstacleSequence.RotatingObstacles.Length > 0)
			{
				int total = currentInfo.obstacleSequence.NormalObstacles.Length + currentInfo.obstacleSequence.RotatingObstacles.Length;
				
				// Chooses a list in proportion to its length: with 3 normal and 1 rotating, a
				// normal obstacle is picked three times in four. It then picks uniformly within
				// that list.
				ran = UnityEngine.Random.Range(0, total);
				
				if(ran < currentInfo.obstacleSequence.NormalObstacles.Length)
				{
					ran = UnityEngine.Random.Range(0, currentInfo.obstacleSequence.NormalObstacles.Length);	
					pillar.GetComponent<Obstacle>().Initialize(currentInfo.obstacleSequence.NormalObstacles[ran]);
					pillar.transform.localPosition = pillar.transform.localPosition - Vector3.up * (pillar.GetComponent<Obstacle>().width * 0.5f);
					dist += pillar.GetComponent<Obstacle>().width;
					dist += UnityEngine.Random.Range(currentInfo.minInterdistance, currentInfo.maxInterdistance);
				}
				else
				{
					ran -= currentInfo.obstacleSequence.NormalObstacles.Length;
					ran = UnityEngine.Random.Range(0, currentInfo.obstacleSequence.RotatingObstacles.Length);
					pillar.GetComponent<Obstacle>().Initialize(currentInfo.obstacleSequence.RotatingObstacles[ran]);
					pillar.transform.localPosition = pillar.transform.localPosition - Vector3.up * (pillar.GetComponent<Obstacle>().width * 0.5f);
					dist += pillar.GetComponent<Obstacle>().width;
					dist += UnityEngine.Random.Range(currentInfo.minInterdistance, currentInfo.maxInterdistance);
				}
			}
			else if(currentInfo.obstacleSequence.NormalObstacles.Length > 0)
			{
				ran = UnityEngine.Random.Range(0, currentInfo.obstacleSequence.NormalObstacles.Length);	
				pillar.GetComponent<Obstacle>().Initialize(currentInfo.obstacleSequence.NormalObstacles[ran]);
				pillar.transform.localPosition = pillar.transform.localPosition - Vector3.up * (pillar.GetComponent<Obstacle>().width * 0.5f);
				dist += pillar.GetComponent<Obstacle>().width;
				dist += UnityEngine.Random.Range(currentInfo.minInterdistance, currentInfo.maxInterdistance);
			}
			else
			{
				ran = UnityEngine.Random.Range(0, currentInfo.obstacleSequence.RotatingObstacles.Length);
				pillar.GetComponent<Obstacle>().Initialize(currentInfo.obstacleSequence.RotatingObstacles[ran]);
				pillar.transform.localPosition = pillar.transform.localPosition - Vector3.up * (pillar.GetComponent<Obstacle>().width * 0.5f);
				dist += pillar.GetComponent<Obstacle>().width;
				dist += UnityEngine.Random.Range(currentInfo.minInterdistance, currentInfo.maxInterdistance);
			}
		}
		
		nextSpawnDepth += dist;
	}
	#endregion
	
	private void SpawnRock()
	{			
		// Restarts at the lookahead depth if the rock depth is unset or the player has passed it.
		if(nextRockDepth == -1 || nextRockDepth < Ground.Distance + distanceToBottom)
		{
			nextRockDepth = rockSpawnDepth = Ground.Distance + distanceToBottom + distanceToSpawnAhead;
		}
		else
		{
			rockSpawnDepth = nextRockDepth;
		}
		
		float dist = 0;
		
		int amountToSpawn = 1;
		// One time in five, two rocks are placed, one on each side; otherwise one rock goes on a
		// random side.
		if(UnityEngine.Random.Range(0f,100f) < 20)
		{
			amountToSpawn = 2;
		}
		
		for(int counter = 0; counter < amountToSpawn; counter++)
		{
			GameObject rock = SideMountain.Create();
				
			rock.transform.parent = LevelTransform;
			
			float chosenX = 0;
			
			if(counter == 1)
			{
				// The second rock goes 0 to 9 units deeper.
				rockSpawnDepth += UnityEngine.Random.Range(0,10);
			}
			
			if(amountToSpawn == 2)
			{
				chosenX = counter == 0 ? xMin : xMax;
			}
			else
			{
				chosenX = UnityEngine.Random.Range(0f,100f) < 50 ? xMin : xMax;
			}
			
			rock.transform.localPosition = new Vector3(chosenX, -rockSpawnDepth, -10);
			
			// Each side has a normal and a big variant, with even odds.
			if(chosenX == xMin)
			{
				rock.GetComponent<SideMountain>().SetType(UnityEngine.Random.Range(0f,100f) < 50 ? MountainType.LEFT : MountainType.LEFT_BIG);
			}
			else
			{
				rock.GetComponent<SideMountain>().SetType(UnityEngine.Random.Range(0f,100f) < 50 ? MountainType.RIGHT : MountainType.RIGHT_BIG);
			}
			
			PackedSprite sprite = rock.GetComponent<PackedSprite>();
			
			if(sprite)
			{
				// Moves the rock half its sprite height deeper and counts that height toward the
				// gap to the next rock.
				rock.transform.localPosition = rock.transform.localPosition - Vector3.up * (sprite.height * 0.5f);
				dist += sprite.height;
			}
		}
		
		// Adds a random gap of 30 to 49 units on top of the sprite heights.
		dist += UnityEngine.Random.Range(30,50);
			
		nextRockDepth += dist;
	}

	/// <summary>
	/// Picks a random cluster name and one of the seven gold x positions.
	/// </summary>
	private void SpawnGoldCluster()
	{
		SpawnGoldCluster(GoldCluster.GetRandom(), goldSpawnLocations);
	}
	
	private void SpawnGoldCluster(string clusterName, float[] possibleLocations)
	{
		SpawnGoldCluster(clusterName, possibleLocations[UnityEngine.Random.Range(0, possibleLocations.Length)]);
	}
	
	private void SpawnGoldCluster(string clusterName, float location)
	{
		// An unset next depth falls back to 250 below the current distance.
		if(nextSpawnDepth == -1)
		{
			obstacleSpawnDepth = Ground.Distance + distanceToBottom + 10;
		}
		else
		{
			obstacleSpawnDepth = nextSpawnDepth;
		}
		
		GameObject cluster = GoldCluster.Create(clusterName);
		cluster.transform.parent = LevelTransform;

		cluster.transform.localPosition = new Vector3(location, -obstacleSpawnDepth, 0);
		
		cluster.GetComponent<GoldCluster>().Activate();
		
		// Clusters without a GoldCluster component are given a size of 100.
		float dist = 100;
			
		if(cluster.GetComponent<GoldCluster>())
		{
			dist = cluster.GetComponent<GoldCluster>().Size;
		}
		
		// The next cluster starts at the cluster's size plus 100. A cluster of size 80 at 1250
		// moves the next one to 1430, and targetDistance follows.
		nextSpawnDepth += dist + 100;
		
		targetDistance = nextSpawnDepth;
	}
	
	/// <summary>
	/// Places the special pickup at a random SpawnDummy of the queue. With no dummy, nothing is
	/// placed and the threshold stays the same, so the next queue tries again.
	/// </summary>
	private void SpawnSpecial(SpawnQueue queue, float startDepth)
	{
		Spawnable dummy = RandomDummyFromQueue(queue);
		
		if(dummy == null)
		{
			return;
		}
		
		float YPos = startDepth - dummy.depth;
		float XPos = dummy.xPos;
		
		// The next special becomes possible 7500 below this one.
		specialSpawnDistance = YPos + 7500;
		
		GameObject special = (GameObject)Instantiate(specialObject);
		special.transform.parent = LevelTransform;
		special.transform.localPosition = new Vector3(XPos, -YPos, 0);
	}
	
	/// <summary>
	/// Places a heart at a random SpawnDummy unless the player is at full life. The threshold rises
	/// by 20000 from its old value, not from the heart's depth.
	/// </summary>
	private void SpawnHealth(SpawnQueue queue, float startDepth)
	{
		if(Player.Singleton.MaxLife)
		{
			return;
		}
		
		Spawnable dummy = RandomDummyFromQueue(queue);
		
		if(dummy == null)
		{
			return;
		}
		
		float YPos = startDepth - dummy.depth;
		float XPos = dummy.xPos;
		
		healthSpawnDistance += 20000;
		
		GameObject heart = HeartPickup.Create();
		heart.transform.parent = LevelTransform;
		heart.transform.localPosition = new Vector3(XPos, -YPos, 0);
	}
	
	/// <summary>
	/// Returns a random SpawnDummy from the queue, or null if the queue has no objects list or no
	/// dummies.
	/// </summary>
	private Spawnable RandomDummyFromQueue(SpawnQueue q)
	{
		List<Spawnable> dummies = new List<Spawnable>();
		
		
		if(q.objects == null)
		{
			Debug.LogError("Queue Object List Null");
			return null;
		}
		
		for(int i = 0; i < q.objects.Length; i++)
		{
			if(q.objects[i] != null && q.objects[i] is SpawnDummy)
			{
				dummies.Add(q.objects[i]);
			}
		}
		
		if(dummies == null || dummies.Count == 0)
		{
			return null;
		}
		
		return dummies[UnityEngine.Random.Range(0, dummies.Count)];
	}

	/// <summary>
	/// Lays a line of pickups down one lane of a rail section. Every piece type that reaches here
	/// needs a case below, since an empty list has nothing to pick.
	/// </summary>
	private void SpawnOnTrack(TrackSection track)
	{
		List<int> possibleLocs = new List<int>();

		switch(track.sectionType)
		{
			case TrackPiece.LEFT:			
				possibleLocs.Add(-1);
				break;
			case TrackPiece.LEFT_MIDDLE:
				possibleLocs.Add(-1);
				possibleLocs.Add(0);
				break;
			case TrackPiece.LEFT_RIGHT:
				possibleLocs.Add(-1);
				possibleLocs.Add(1);
				break;
			
			case TrackPiece.MIDDLE:		
				possibleLocs.Add(0);
				break;
			
			case TrackPiece.MIDDLE_RIGHT:
				possibleLocs.Add(0);
				possibleLocs.Add(1);
				break;
			
			case TrackPiece.RIGHT:		
				possibleLocs.Add(1);
				break;
			
			case TrackPiece.TRIPLE:	
				possibleLocs.Add(-1);
				possibleLocs.Add(0);
				possibleLocs.Add(1);
				break;
		}
		
		int loc = possibleLocs[UnityEngine.Random.Range(0, possibleLocs.Count)];

		// Pickups go every 30 units from 100 above the section's y to just above 100 below it:
		// y+100, +70, +40, +10, -20, -50 and -80, seven in all.
		float Y = track.transform.position.y + 100;
		float endY = Y - 200;

		// Lanes -1, 0 and 1 map to x -50, 0 and +50 from railBasePosition.
		float XPos = loc * 50 + railBasePosition;

		while(Y > endY)
		{
			GameObject go = Pickup.Create();
			go.transform.parent = LevelTransform;
			go.transform.position = new Vector3(XPos, Y, 0);
			Y -= (pathGoldDistance * 2);
		}
	}
	
	/// <summary>
	/// Gets the lower path position.
	/// </summary>
	/// <returns>
	/// The path position.
	/// </returns>
	/// <param name='depth'>
	/// Depth.
	/// </param>
	private Vector2 GetLowerPathPosition(float depth)
	{
		// Drops points that lie more than one step above depth, which means y above -depth + 60.
		// For depth 600, every point shallower than 540 is dropped.
		for(int i = 0; i < pathPositions.Count; i++)
		{
			if(pathPositions[i].y > -depth + pathStepDistance)
			{
				pathPositions.RemoveAt(i--);
			}
		}
		
		// Refills to two points, pruning again after each add, and returns the shallower of the
		// two remaining points.
		while(pathPositions.Count < 2)
		{
			AddPathPosition();
			for(int i = 0; i < pathPositions.Count; i++)
			{
				if(pathPositions[i].y > -depth + pathStepDistance)
				{
					pathPositions.RemoveAt(i--);
				}
			}
		}
		
		return pathPositions[0];
	}
	
	/// <summary>
	/// Same pruning as GetLowerPathPosition, but the refill does not prune again; it returns the
	/// second point.
	/// </summary>
	private Vector2 GetUpperPathPosition(float depth)
	{
		for(int i = 0; i < pathPositions.Count; i++)
		{
			if(pathPositions[i].y > -depth + pathStepDistance)
			{
				pathPositions.RemoveAt(i--);
			}
		}
		
		while(pathPositions.Count < 2)
		{
			AddPathPosition();
		}
		return pathPositions[1];
	}
	
	private void AddPathPosition()
	{
		// An empty list restarts the count, so the first rail point after a clear picks a new
		// lane.
		if(pathPositions.Count == 0)
		{
			pathIndex = 0;
		}
		
		Vector2 newVec;
		
		switch(Player.Singleton.currentMode)
		{
			case GameMode.RAILCARTS:
				// Random.Range(-1,2) with ints returns -1, 0 or 1, so this offset is -50, 0 or 50.
				// Only every other point picks a new x; the rest copy the previous point's x.
				float railX = UnityEngine.Random.Range(-1,2) * 50 + railBasePosition;
				newVec = new Vector2(pathIndex++ % 2 == 0 ? railX : pathPositions[pathPositions.Count - 1].x, -pathDepth);
				break;
			default:
				newVec = new Vector2(UnityEngine.Random.Range(xMin,xMax), -pathDepth);
				break;
		}
		
		// Each new point sits one step, 60 units, below the previous one.
		pathDepth += pathStepDistance;
		pathPositions.Add(newVec);
	}
	#endregion

	/// <summary>
	/// Cosine-eased blend from v1 to v2 for a from 0 to 1. a = 0 gives v1, a = 0.5 the midpoint and
	/// a = 1 gives v2, with the change slowest at both ends.
	/// </summary>
	float CosInterpolate(float v1, float v2, float a)
	{
	    float value = a * Mathf.PI;
	    float cos2 = (1- Mathf.Cos(value))*0.5f;
	    
	    return v1*(1-cos2)+v2*cos2;
	}

	/// <summary>
	/// Derivative of CosInterpolate with respect to a: (v2 - v1) times sin(pi a) times pi/2. It is
	/// zero at a = 0 and a = 1 and largest at a = 0.5.
	/// </summary>
	float CosInterpolateDeriv(float v1, float v2, float a)
	{
	    float fac = Mathf.Sin(a * Mathf.PI) * 0.5f * Mathf.PI;
	    
	    return (v2 * fac) -(v1 * fac);
	}
	#endregion
	#endregion
}
