using System.Collections;
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Builds the road ahead of the car from pooled road-part prefabs. Five straight parts and then
/// _blocksBeforeCar more, one per frame, form the start, and each EnterSection for the next section
/// adds one part. Each part is placed at the previous exit, lowered by heightDelta, and the
/// RoadChecker moves to its exit to test the next candidate. Part choice tracks net turn direction
/// and straight streaks, inserts level-up parts at listed turn counts, and in stage mode forces
/// straights once the stage's turn count is reached.
/// </summary>
public class LevelController : Singleton<LevelController>
{
	#region - Field -

	[Header("LowLevel")]
	[SerializeField] private RoadPart[] lowLevelPart;
	/// <summary>
	/// Until this many turns have been generated, parts are drawn from lowLevelPart instead of
	/// _roadPrefabs.
	/// </summary>
	[SerializeField] private int lowLevelTurn;


	[Header("Common")]
	[SerializeField] RoadPart[] _roadPrefabs;
	[SerializeField] RoadPart _roadPrefabLevelup;

	/// <summary>
	/// Turn counts at which a level-up part is wanted; each entry is removed once reached.
	/// </summary>
	[SerializeField] List<int> _partsToLevelUpList;
	[SerializeField] RoadChecker _roadChecker;
	[SerializeField] float _heightDelta = 3;
	[SerializeField] int _roadPartIdStarting = 1;

	[SerializeField] int _partsToLevelUp = 20;
	[SerializeField] private int _blocksBeforeCar;
	[SerializeField] private int _blocksAfterCar;

	SpawnChance spc;
	Vector3 roadpos = Vector2.zero;
	Quaternion roadrot;

	[SerializeField] int _partId;

	GameObject _roadPartCurrent;
	int _roadTurnsCurrent;

	RoadPart _roadLine;

	const string BEST_TURN_KEY = "best_road_key";

	private int endRoadNumber = 3;
	private bool isRoadEnd;
	private bool isBestRoadSetted;
	private int zeros;

	private static readonly object Lock = new object();

	#endregion

	#region - Getter -

	public RoadChecker roadChecker => _roadChecker;
	
	public int blocksAfterCar => _blocksAfterCar;

	public float heightDelta => _heightDelta;

	public int generatedRoadParts => _partId;

	public GameObject roadPartCurrent => _roadPartCurrent;

	public int roadTurnsCurrent => _roadTurnsCurrent;

	private RoadPart roadLine
	{
		get
		{
			if (_roadLine == null)
			{
				// The first prefab with direction 0 serves as the straight part and is also the
				// fallback when no candidate fits.
				_roadLine = _roadPrefabs.FirstOrDefault(x => x.direction == 0);
			}
			return _roadLine;
		}
	}

	public int BestTurn
	{
		get
		{
			// -1 means no best yet; ENDLESS mode only places the best-road marker when the stored
			// best is above zero.
			return PlayerPrefs.GetInt(BEST_TURN_KEY, -1);
		}
		set
		{
			PlayerPrefs.SetInt(BEST_TURN_KEY, value);
		}
	}
	#endregion

	#region - Unity -

	protected override void AwakeEx()
	{
		_partId = _roadPartIdStarting;
		spc = new SpawnChance(_roadPrefabs);
		PrepareRoads();
	}

	void PrepareRoads()
	{
		foreach (var item in _roadPrefabs)
		{
			PoolManager.Add(item.gameObject, 10);
		}
		PoolManager.Add(_roadPrefabLevelup.gameObject, 2);
	}

	public void SetRoadEndIn(int numberOfTurns)
	{
		endRoadNumber = numberOfTurns;
		Debug.Log("LevelController : on set end road in turn : " + numberOfTurns);
	}

	void Start()
	{
		SetRoadEndIn(StageManager.Instance.GetRoadTurnOfThisStage());
		StartCoroutine(SpawnRoad());
	}

	IEnumerator SpawnRoad()
	{
		for (int i = 0; i < 5; i++)
			GenerateRoadPart(GetRoadLine());
		for (int i = 0; i < _blocksBeforeCar; i++)
		{
			GenerateNext();
			yield return null;
		}
	}

	[ContextMenu("Gen")]
	private void GenerateNext()
	{
		// A level-up part that did not fit is retried on later calls through isNeedToSpawnLevelup,
		// with an ordinary part placed meanwhile.
		if (_partsToLevelUpList.Contains(_roadTurnsCurrent) || isNeedToSpawnLevelup)
		{
			_partsToLevelUpList.Remove(_roadTurnsCurrent);
			// A true result from CheckRoad is treated as a blocked spot, so the level-up part is
			// placed only when the check returns false.
			bool canSpawnLevelup = !_roadChecker.CheckRoad(_roadPrefabLevelup.check1Pos, _roadPrefabLevelup.check2Pos, false, _roadPartCurrent, false);
			if (canSpawnLevelup)
			{
				var road = PrepareRoad(_roadPrefabLevelup, false);
				GenerateRoadPart(road);
				isNeedToSpawnLevelup = false;
			}
			else
			{
				GenerateRoadPart(GetRandomRoad());
				isNeedToSpawnLevelup = true;
			}
		}
		else
		{
			// In STAGE mode, once the turn count reaches endRoadNumber, straight parts are forced
			// until one reports that the road ends there.
			bool isForceRoadLine = GameplayController.instance.GetGameType() == GameType.STAGE && _roadTurnsCurrent >= endRoadNumber && !isRoadEnd;
			RoadPart roadObject = GenerateRoadPart(GetRandomRoad(isForceRoadLine));
			if (isForceRoadLine)
			{
				if (roadObject.RoadEndHere())
				{
					isRoadEnd = true;
				}
			}

			if (GameplayController.instance.GetGameType() == GameType.ENDLESS)
			{
				// The best-turn marker is placed once, on the first part at or past the stored
				// best that accepts it.
				if (_roadTurnsCurrent >= BestTurn && !isBestRoadSetted)
				{
					if (BestTurn > 0)
					{
						if (roadObject.BestRoadHere())
						{
							isBestRoadSetted = true;
						}
					}
				}
			}
		}
	}

	#endregion

	#region - Main -

	private RoadPart GenerateRoadPart(GameObject road)
	{
		// The part takes the checker's rotation at the previous exit; the exit is then lowered by
		// heightDelta and becomes the checker's position, so each call builds on the last.
		RoadPart currentRoadPart = road.GetComponent<RoadPart>();

		_roadPartCurrent = road;
		_roadPartCurrent.transform.position = roadpos;
		_roadPartCurrent.transform.rotation = _roadChecker.transform.rotation;

		roadpos = currentRoadPart.transOut.position;
		roadrot = currentRoadPart.transOut.rotation;
		_roadPartCurrent.gameObject.SetActive(true);
		_partId++;

		roadpos.z -= _heightDelta;
		_roadChecker.transform.position = roadpos;
		_roadChecker.transform.rotation = roadrot;

		return currentRoadPart;
	}

	private GameObject GetRandomRoad(bool isForceRoadLine = false)
	{
		var isInvert = false;
		// With lowLevelTurn 5, turn counts 0 to 5 draw from lowLevelPart and later ones from
		// _roadPrefabs.
		var rp = GetRandomRoadPrefab(ref isInvert, _roadTurnsCurrent <= lowLevelTurn ? lowLevelPart : _roadPrefabs, isForceRoadLine);

		return PrepareRoad(rp, isInvert);
	}

	private GameObject GetRoadLine()
	{
		return PrepareRoad(roadLine, false);
	}

	private GameObject PrepareRoad(RoadPart rp, bool isInvert)
	{
		// Only non-straight parts count as turns, and they are counted when prepared, before
		// placement.
		if (rp.direction != 0)
		{
			_roadTurnsCurrent++;
		}
		GameObject go = PoolManager.Get(rp.gameObject);
		var scale = go.transform.localScale;
		if (isInvert)
		{
			// Mirrored parts get x scale -1 and others 1, so a pooled object never keeps an
			// earlier flip.
			scale.x = -1;
		}
		else
		{
			scale.x = 1;
		}
		go.transform.localScale = scale;
		return go;
	}

	private int dir;
	private RoadPart lastRoadPart;
	private int _sectionCounter;
	private Vector3 _playerPositionCurrent;
	private Quaternion _playerRotoaotionCurrent;
	private bool isNeedToSpawnLevelup;

	private RoadPart GetRandomRoadPrefab(ref bool isInvert, RoadPart[] roads, bool isForceRoadLine = false)
	{
		// A rejected candidate is first tried mirrored, then a new index is drawn; when
		// PopTheRandomObject returns a negative index, the straight part is used instead.
		isInvert = UnityEngine.Random.value > .5f;
		bool gotLeftTurn = false;

		spc = new SpawnChance(roads);
		int rnd = spc.PopTheRandomObject();
		// The drawn index is used on roads, so the low-level set is really used.
		RoadPart rp = roads[rnd];

		// After two net turns one way, the limit lets only turns back the other way through; the
		// left side mirrors the right.
		int left = dir <= -2 ? -1 : dir < 0 ? -2 : -1;
		int right = dir >= 2 ? 1 : 2;

		GameObject roadPart = _roadPartCurrent.name.Contains("circle") ? null : _roadPartCurrent;

		bool generateFlag = true;
		if (!isForceRoadLine)
		{
			// Rejects a candidate that CheckRoad flags, a third straight in a row, a direction
			// blocked by IsDirectionBlocked, or a turn that moves dir outside left and right. With
			// dir 2, right is 1, so a +1 turn giving 3 is refused.
			while (_roadChecker.CheckRoad(rp.check1Pos, rp.check2Pos, isInvert, roadPart, true)
			   || (zeros > 1 && rp.direction == 0)
			   || (dir + (isInvert ? -rp.direction : rp.direction)) < left
			   || ((dir + (isInvert ? -rp.direction : rp.direction)) > right || _roadChecker.IsDirectionBlocked(rp.ray1Pos, rp.ray2Pos, isInvert)))
			{
				if (!gotLeftTurn)
				{
					isInvert = !isInvert;
					gotLeftTurn = true;
				}
				else
				{
					rnd = spc.PopTheRandomObject();
					if (rnd < 0)
					{
						generateFlag = false;
						break;
					}
					rp = roads[rnd];
					gotLeftTurn = false;
				}
			}
		}
		else
		{
			generateFlag = false;
		}

		if (!generateFlag)
		{
			rp = roadLine;
		}

		// A straight increases the streak; Random.Range(-1, 1) yields -1 or 0, so half the time
		// dir also moves one step toward zero, for example from 2 to 1.
		if (rp.direction == 0)
		{
			zeros++;
			if (UnityEngine.Random.Range(-1, 1) >= 0)
			{
				dir -= System.Math.Sign(dir);
			}
		}
		else
		{
			zeros = 0;
			dir += isInvert ? -rp.direction : rp.direction;
		}

		return rp;
	}

	#endregion


	#region - Public -

	public void CheckNewBest(int passedTurn)
	{
		var best = BestTurn;
		if (best < passedTurn)
		{
			BestTurn = passedTurn;
		}
	}

	#endregion

	#region - Check -

	public void ResetCar()
	{
		_playerPositionCurrent.z -= 0.0002f;
		Car.instance.SetPosition(_playerPositionCurrent, _playerRotoaotionCurrent);
		Car.instance.SetReviveState();
	}

	#endregion

	public event Action<int> onSectionEntered;

	public void EnterSection(int roadId, Vector3 pos, Quaternion rot)
	{
		// Only the section right after the last one counts: 5 after 4 passes, while a repeat of 4
		// or a jump to 6 is ignored, so each section generates one part.
		if (roadId - _sectionCounter != 1) return;

		_playerPositionCurrent = pos;
		_playerRotoaotionCurrent = rot;

		_sectionCounter = roadId;

		if (onSectionEntered != null)
		{
			onSectionEntered.Invoke(_sectionCounter);
		}

		GenerateNext();
	}


}
