/*
 * Drives a car that always moves along its facing direction at a speed ramped toward a target, and
 * while the mouse button is held tethers it with a DistanceJoint2D to a sling point in reach so it
 * swings around it. Trigger contacts record which sling point is in reach, raise or lower height,
 * kill the car on walls at its height and collect stars. FixedUpdate polls input and calls Attach
 * on press and Detach on release. Detach snaps the heading to the nearest right angle and judges
 * the release by the car's gap to the sling point; three perfects in a row enter fever, and a miss
 * ends it. GameplayController state changes start play and set the stage speed, while Death and
 * CrossTheFinishMark stop it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Car : Singleton<Car>
{
	private Rigidbody2D rb;

	[SerializeField]
	private Transform _carSpriteTransform;

	[SerializeField]
	private SpriteRenderer spritecar;

	[SerializeField]
	private float speed;

	[SerializeField]
	private float force;

	[SerializeField]
	private float angleSpeed;

	[SerializeField]
	private Animator animCar;

	[SerializeField]
	private Material matFeverTrail;

	[SerializeField]
	private GameObject objFeverTrail;

	[SerializeField]
	private GameObject _trails;

	[SerializeField]
	private ParticleSystem _particleSmoke;

	[SerializeField]
	private ParticleSystem _particleDrift;

	[SerializeField]
	private ParticleSystem _particleDeath;

	[SerializeField]
	private ParticleSystem particleDeathSmoke;

	[Header("Sounds")]
	public AudioSource crash_audio;

	[Header("Sounds")]
	public AudioSource screech_audio;

	[Header("Sounds")]
	public AudioSource swoosh_audio;

	public AudioSource sfxSourcePerfect;

	public List<AudioClip> sfxPerfects = new List<AudioClip>();

	/// <summary>
	/// Length of the current run of perfect releases; reset to 0 by any judged release that is not
	/// perfect.
	/// </summary>
	private int _perfectSlings;

	/// <summary>
	/// Best run reached; missions are told each time the current run matches or passes it.
	/// </summary>
	private int _perfectSlingsCount;

	private bool isFever;

	private DistanceJoint2D _distanceJoint;

	[SerializeField]
	private Transform _lineStartPoint;

	private Coroutine _feverCoroutine;

	/// <summary>
	/// Speed applied along transform.up each physics step, stepped toward speed by force per
	/// second.
	/// </summary>
	private float _cForce;

	public float angleTest;

	private bool isPlaying;

	private float rotTmp;

	private Vector3 v3tmp;

	[SerializeField]
	private LineRenderer _lineRenderer;

	[SerializeField]
	private Transform _lineCarAnchor;

	private bool _isLineShow;

	/// <summary>
	/// How far, from 0, the drawn tether has grown from the car toward the sling point; reset in
	/// Attach and never clamped, so once past 1 the line simply ends at the sling point.
	/// </summary>
	private float pointer;

	[SerializeField]
	private float _slingLineSpeed = 5f;

	[SerializeField]
	private float _radiusSlingPointMax = 3.28f;

	private bool isDetectedSlingPoint;

	private bool isRotate;

	[SerializeField]
	private float _driftAngleMultiplier = 0.2f;

	[SerializeField]
	private float _driftAngleSpeed = 100f;

	private Vector2 v2;

	private GameObject currentRoad;

	private RoadSlingAnchorPoint currentSlingAnchorPoint;

	private bool isAnimated;

	private Transform _slingPoint;

	/// <summary>
	/// Keeps one sling point from being judged twice; it is cleared only on entering a different
	/// sling point.
	/// </summary>
	private bool _isSlingCheckedPerfect;

	/// <summary>
	/// Set by any perfect and cleared by Death and the finish; gates the score-without-perfect
	/// mission.
	/// </summary>
	private bool hasPerfect;

	private float angleCorrection;

	private bool isAngleCorrecting;

	private float rotationTarget;

	[SerializeField]
	private float _carColliderSize = 0.45f;

	private GameObject _trailsCurrent;

	private bool _isTrailsOn;

	[SerializeField]
	private float _perfectDriftDistance = 1.9f;

	[SerializeField]
	private float _perfectDriftDelta = 0.5f;

	private Vector3 _carSpriteRotation;

	private bool _isCarSpriteRotate;

	private Tween tweenChangeColor;

	private int soundPerfectIndex;

	private static System.Action cachedCallback;

	protected override void AwakeEx()
	{
		_particleSmoke.gameObject.SetActive(value: false);
	}

	private void Start()
	{
		rb = GetComponent<Rigidbody2D>();
		_distanceJoint = GetComponent<DistanceJoint2D>();
		_isCarSpriteRotate = true;
		// Paired with the unsubscribe in OnDestroy.
		GameplayController.instance.onSatateChanged += OnStateChanged;
	}

	private void OnDestroy()
	{
		GameplayController.instance.onSatateChanged -= OnStateChanged;
	}

	public void SetReviveState()
	{
		spritecar.color = Color.white;
		particleDeathSmoke.Stop(withChildren: true);
	}

	private void SetColor(states state)
	{
		switch (state)
		{
		case states.PLAY:
			spritecar.color = Color.white;
			particleDeathSmoke.Stop(withChildren: true);
			DoFeverTrailAnimate(isAppear: false);
			break;
		case states.DEATH:
			spritecar.color = Color.black;
			particleDeathSmoke.Play(withChildren: true);
			SingletonDontDestroy<VibrateController>.Instance.ActiveVibrate();
			break;
		}
	}

	private void OnStateChanged(states state)
	{
		// Only PLAY changes anything here; other states leave isPlaying as it is, so Death and the
		// finish clear it themselves.
		if (state != states.PLAY)
		{
		}
		else
		{
			isPlaying = true;
			speed = StageManager.Instance.GetSpeedOfThisStage();
			Debug.Log("Car : on set speed : " + speed);
		}
		SetColor(state);
	}

	private void FixedUpdate()
	{
		if (!isPlaying)
		{
			_particleSmoke.gameObject.SetActive(value: false);
			return;
		}
		_particleSmoke.gameObject.SetActive(value: true);
		// Ramp toward speed: with force 10 and a 0.02 s step, _cForce moves 0.2 per step, so 0 to
		// 5 takes 25 steps. Going up can overshoot by one step; going down snaps to speed once
		// within 0.05.
		if (_cForce < speed)
		{
			_cForce += force * Time.fixedDeltaTime;
		}
		else if (_cForce > speed)
		{
			if (Mathf.Abs(speed - _cForce) < 0.05f)
			{
				_cForce = speed;
			}
			else
			{
				_cForce -= force * Time.fixedDeltaTime;
			}
		}
		rb.velocity = base.transform.up * _cForce;
		// A press attaches only while a sling point is inside the trigger; a release always
		// detaches, even when nothing was attached.
		if (Input.GetMouseButtonDown(0) && isDetectedSlingPoint)
		{
			Attach();
		}
		if (Input.GetMouseButtonUp(0))
		{
			Detach();
		}
		if (isRotate)
		{
			if (!screech_audio.isPlaying && SoundsManager.EnableAudio)
			{
				screech_audio.Play();
			}
			angleTest = Vector2.Angle(base.transform.up, _slingPoint.position - base.transform.position);
			float distance = Vector2.Distance(base.transform.position, _slingPoint.position);
			// The joint length is only ever shortened, so the tether tightens as the car curls
			// inward and never pays out.
			if (distance < _distanceJoint.distance)
			{
				_distanceJoint.distance = distance;
			}
			// Once the sling point is more than 90 degrees off the heading, drifting starts and
			// the turn made by LookAt2D in this step is measured.
			if (angleTest > 90f)
			{
				if (!_isTrailsOn)
				{
					SetTrails(isOn: true);
					Setparticles(isDrift: true);
				}
				rotTmp = base.transform.eulerAngles.z;
				rb.LookAt2D(_slingPoint);
				rotTmp = base.transform.eulerAngles.z - rotTmp;
				v3tmp = Vector3.one;
				// Wraps the turn into -180..180 (350 becomes -10); its sign mirrors the drift
				// particles, -1 on x for a positive turn.
				if (rotTmp > 180f)
				{
					rotTmp -= 360f;
				}
				else if (rotTmp < -180f)
				{
					rotTmp += 360f;
				}
				v3tmp.x = ((rotTmp > 0f) ? (-1f) : 1f);
				_particleDrift.transform.localScale = v3tmp;
			}
		}
		else
		{
			screech_audio.Stop();
		}
		ShowLine();
		CarSpriteRotation();
	}

	private void CarSpriteRotation()
	{
		if (_isCarSpriteRotate)
		{
			_carSpriteRotation = _carSpriteTransform.eulerAngles;
			// Sprite tilt is the signed angle to the sling point times the multiplier, e.g. 50 *
			// 0.2 = 10 degrees, reached at most _driftAngleSpeed * step degrees per step (2 with
			// defaults); unattached the angle is 0, so the sprite eases back straight.
			_carSpriteRotation.z = Vector2.SignedAngle(base.transform.up, (isRotate ? (_slingPoint.position - base.transform.position) : base.transform.up)) * _driftAngleMultiplier;
			_carSpriteTransform.localRotation = Quaternion.RotateTowards(_carSpriteTransform.localRotation, Quaternion.Euler(_carSpriteRotation), Time.fixedDeltaTime * _driftAngleSpeed);
		}
	}

	private void ShowLine()
	{
		if (_isLineShow)
		{
			// Both ends are shifted 0.02 toward negative z; the far end runs from the car, not the
			// line start, toward the sling point by pointer.
			v3tmp = _lineStartPoint.position;
			v3tmp.z -= 0.02f;
			_lineRenderer.SetPosition(0, v3tmp);
			v3tmp = _slingPoint.position;
			v3tmp.z -= 0.02f;
			_lineRenderer.SetPosition(1, Vector3.Lerp(base.transform.position, v3tmp, pointer));
			pointer += Time.deltaTime * _slingLineSpeed;
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (!isPlaying)
		{
			return;
		}
		if (collision.CompareTag("SlingPoint"))
		{
			// Re-entering the same sling point keeps its judged flag, but score still rises on
			// every entry.
			if (_slingPoint != collision.transform)
			{
				_isSlingCheckedPerfect = false;
			}
			_slingPoint = collision.transform;
			isDetectedSlingPoint = true;
			currentSlingAnchorPoint = collision.GetComponent<RoadSlingAnchorPoint>();
			ScoreHandler.instance.score++;
		}
		else if (collision.CompareTag("HeightChange"))
		{
			// A height marker is taken within 1.1 height steps in z, while a wall kills only
			// within 0.51, so walls on other levels are passed.
			if (Mathf.Abs(collision.transform.position.z - base.transform.position.z) <= 1.1f * Singleton<LevelController>.instance.heightDelta)
			{
				ChangeHeight(collision.transform.position.z);
			}
		}
		else if (collision.CompareTag("Wall"))
		{
			if (Mathf.Abs(collision.transform.position.z - base.transform.position.z) < 0.51f * Singleton<LevelController>.instance.heightDelta)
			{
				Death();
			}
		}
		else if (collision.CompareTag("Star"))
		{
			collision.gameObject.SetActive(value: false);
			ScoreHandler.instance.specialPoints++;
			MissionsManager.Instance.EventReport(MissionsType.CollectGem, 1);
		}
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		// Leaving any other sling point keeps the current one.
		if (collision.transform.CompareTag("SlingPoint") && collision.transform == _slingPoint)
		{
			isDetectedSlingPoint = false;
			_slingPoint = null;
		}
	}

	private void Death()
	{
		rb.velocity = Vector2.zero;
		isPlaying = false;
		hasPerfect = false;
		_particleDrift.Stop(withChildren: true);
		_particleSmoke.Stop();
		_particleDeath.Play(withChildren: true);
		if (SoundsManager.EnableAudio)
		{
			crash_audio.Play();
		}
		screech_audio.Stop();
		// Also cancels any running angle correction or level-up motion.
		StopAllCoroutines();
		GameplayController.instance.Death();
	}

	public void CrossTheFinishMark()
	{
		isDetectedSlingPoint = false;
		isPlaying = false;
		hasPerfect = false;
		// isPlaying is false, so FixedUpdate no longer drives velocity and drag 12 brings the car
		// to a stop; the callback fires once speed is at most 0.5.
		rb.drag = 12f;
		_particleDrift.Play(withChildren: true);
		SetTrails(isOn: true);
		Singleton<CameraController>.Instance.ExitFever();
		StopAllCoroutines();
		StartCoroutine(C_CheckCarStop(delegate
		{
			GameplayController.instance.OnCrossTheFinishMark();
		}));
	}

	private IEnumerator C_CheckCarStop(System.Action callback = null)
	{
		yield return new WaitUntil(() => rb.velocity.magnitude <= 0.5f);
		_particleDrift.Stop(withChildren: true);
		SetTrails(isOn: false);
		callback?.Invoke();
	}

	private void ChangeHeight(float posZ)
	{
		// Only ever lowers z to half a height step below the marker: with step 2 and marker z 4
		// the target is 3, so a car at 5 moves to 3 and a car at 2 stays.
		if (!(posZ - Singleton<LevelController>.instance.heightDelta * 0.5f >= base.transform.position.z))
		{
			Vector3 position = base.transform.position;
			position.z = posZ - Singleton<LevelController>.instance.heightDelta * 0.5f;
			base.transform.position = position;
		}
	}

	private void DoConnectToSlingAnchorPointAnimate(bool isAttach)
	{
		// isAnimated keeps the same attach or release animation from being sent twice in a row.
		if (!(currentSlingAnchorPoint == null) && isAnimated != isAttach)
		{
			currentSlingAnchorPoint.DoAnimatse(isAttach);
			isAnimated = isAttach;
		}
	}

	private void Attach()
	{
		// Needs the sling point within _radiusSlingPointMax; the joint is anchored there at the
		// current distance so the swing starts with no jump.
		if (!(_slingPoint == null) && !(Vector2.Distance(base.transform.position, _slingPoint.position) > _radiusSlingPointMax))
		{
			// Stops an angle correction still running from the last release.
			isAngleCorrecting = false;
			isRotate = true;
			_distanceJoint.connectedAnchor = _slingPoint.position;
			_distanceJoint.distance = Vector2.Distance(base.transform.position, _slingPoint.position);
			_distanceJoint.enabled = true;
			_isLineShow = true;
			if (SoundsManager.EnableAudio)
			{
				swoosh_audio.Play();
			}
			_lineRenderer.positionCount = 2;
			pointer = 0f;
			DoConnectToSlingAnchorPointAnimate(isAttach: true);
		}
	}

	private void Detach()
	{
		DoConnectToSlingAnchorPointAnimate(isAttach: false);
		currentSlingAnchorPoint = null;
		_isLineShow = false;
		_lineRenderer.positionCount = 0;
		isRotate = false;
		_distanceJoint.enabled = false;
		// Target is the nearest multiple of 90: z 130 gives 40, target 90; z 80 gives 80, over 45
		// so -10, target 90; z 350 gives target 360.
		angleCorrection = base.transform.eulerAngles.z % 90f;
		angleCorrection += ((Mathf.Abs(angleCorrection / 45f) > 1f) ? (-90f) : 0f);
		rotationTarget = base.transform.eulerAngles.z - angleCorrection;
		// Each sling point is judged once, and only if it is still in reach at release.
		if (_slingPoint && !_isSlingCheckedPerfect)
		{
			if (IsSlingExitPerfect())
			{
				_perfectSlings++;
				// Fever starts on the third perfect in a row; the sound index goes to -1 so the
				// next perfect sound plays the first clip.
				if (_perfectSlings >= 3 && !isFever)
				{
					DoFeverTrailAnimate(isAppear: true);
					Singleton<EffectChangeColor>.instance.PlayChangeColor(base.transform.position, ColorsManager.instance.GetRandomColor());
					MissionsManager.Instance.EventReport(MissionsType.EnterFever, 1);
					_particleSmoke.Play();
					isFever = true;
					soundPerfectIndex = -1;
				}
				if (_perfectSlings >= _perfectSlingsCount)
				{
					_perfectSlingsCount = _perfectSlings;
					MissionsManager.Instance.EventReport(MissionsType.PerformConsPerfectTurn, 1);
				}
				MissionsManager.Instance.EventReport(MissionsType.PerformPerfectTurnTotal, 1);
				hasPerfect = true;
				StageManager.Instance.AddPerfect(1);
				// True on the entering perfect too, so its animation and sound play at once.
				if (isFever)
				{
					DoPerfectAnim();
					PlayPerfectSound(isBegin: false);
				}
			}
			else
			{
				// A miss ends fever and resets the streak; the mission fires only when the score
				// equals its target exactly and no perfect has happened yet.
				if (isFever)
				{
					_particleDrift.Stop(withChildren: true);
					_particleSmoke.Stop();
					DoFeverTrailAnimate(isAppear: false);
					isFever = false;
				}
				_perfectSlings = 0;
				if (MissionsManager.Instance.GetCurrentActiveMission().Type == MissionsType.ReachScoreWOPerfect && MissionsManager.Instance.GetCurrentActiveMission().Target == ScoreHandler.instance.score && !hasPerfect)
				{
					MissionsManager.Instance.EventReport(MissionsType.ReachScoreWOPerfect, ScoreHandler.instance.score);
				}
			}
			Singleton<UIController>.instance.SetPerfectCount(_perfectSlings);
		}
		// Runs after every release; the coroutine exits at once if a correction is already active.
		StartCoroutine(CorrectAngleCoroutine());
		Setparticles(isDrift: false);
		SetTrails(isOn: false);
	}

	private IEnumerator CorrectAngleCoroutine()
	{
		if (isAngleCorrecting)
		{
			yield break;
		}
		isAngleCorrecting = true;
		// Lerps from the start angle to rotationTarget over 1 / angleSpeed seconds (0.25 s at 4);
		// the last step can pass 1 since LerpUnclamped is used, and clearing isAngleCorrecting
		// ends the loop early.
		float rot = base.transform.eulerAngles.z;
		if (!(Mathf.Abs(rot - rotationTarget) <= 0.01f))
		{
			float rotCrrnt = base.transform.eulerAngles.z;
			float pointer = 0f;
			while (pointer < 1f && isAngleCorrecting)
			{
				pointer += Time.deltaTime * angleSpeed;
				rotCrrnt = Mathf.LerpUnclamped(rot, rotationTarget, pointer);
				rb.MoveRotation(rotCrrnt);
				yield return new WaitForEndOfFrame();
			}
		}
		isAngleCorrecting = false;
	}

	private void SetTrails(bool isOn)
	{
		if (isOn)
		{
			_isTrailsOn = true;
			// A pooled trail follows the car while on; turning off only unparents it, leaving it
			// behind in the world.
			_trailsCurrent = PoolManager.Get(_trails);
			_trailsCurrent.transform.SetParent(base.transform);
			_trailsCurrent.transform.position = _trails.transform.position;
			_trailsCurrent.transform.rotation = _trails.transform.rotation;
			_trailsCurrent.SetActive(value: true);
		}
		else
		{
			_isTrailsOn = false;
			if (_trailsCurrent)
			{
				_trailsCurrent.transform.SetParent(null);
			}
		}
	}

	private void Setparticles(bool isDrift)
	{
		// During fever drift particles stay on even after release.
		if (isDrift || isFever)
		{
			_particleDrift.Play();
		}
		else
		{
			_particleDrift.Stop(withChildren: true);
		}
	}

	public void LevelUp(float alignPos, bool isCoordX, float length)
	{
		// Each level raises speed by 10%, e.g. 10 to 11.
		speed *= 1.1f;
		Singleton<UIController>.instance.LeveUp();
		StartCoroutine(LevelUpRoadMoving(alignPos, isCoordX, length));
	}

	private IEnumerator LevelUpRoadMoving(float alignPos, bool isCoordX, float length)
	{
		// Until the car has travelled length along y (isCoordX) or x, speed is held at double and
		// the other coordinate is eased toward alignPos.
		float startPos = (isCoordX ? base.transform.position.y : base.transform.position.x);
		Vector3 pos = base.transform.position;
		while (Mathf.Abs(((!isCoordX) ? base.transform.position.x : base.transform.position.y) - startPos) < length)
		{
			_cForce = speed * 2f;
			pos = base.transform.position;
			if (isCoordX)
			{
				pos.x = Mathf.Lerp(pos.x, alignPos, Time.deltaTime);
			}
			else
			{
				pos.y = Mathf.Lerp(pos.y, alignPos, Time.deltaTime);
			}
			rb.position = pos;
			yield return null;
		}
	}

	public void SetPosition(Vector3 pos, Quaternion rot)
	{
		// Places the car half a height step below pos, the same offset ChangeHeight uses.
		pos.z -= Singleton<LevelController>.instance.heightDelta * 0.5f;
		Detach();
		// Detach started a correction; clearing the flag ends it so the new rotation is kept.
		isAngleCorrecting = false;
		base.transform.position = pos;
		base.transform.rotation = rot;
		_carSpriteTransform.localEulerAngles = Vector3.zero;
		rb.velocity = Vector2.zero;
	}

	private bool IsSlingExitPerfect()
	{
		// Buckets the heading into 45-degree steps within 0..180; buckets 0 and 4 (vertical)
		// measure the x gap to the sling point, the rest the y gap.
		int bucket = Mathf.RoundToInt(base.transform.eulerAngles.z % 180f / 45f);
		bool isVertical = bucket == 0 || bucket == 4;
		// Heading 90 gives bucket 2, so the y gap is used; with defaults a gap from 1.4 to 2.4 is
		// perfect.
		float gap = ((!isVertical) ? Mathf.Abs(_slingPoint.position.y - base.transform.position.y) : Mathf.Abs(_slingPoint.position.x - base.transform.position.x));
		_isSlingCheckedPerfect = true;
		return Mathf.Abs(_perfectDriftDistance - gap) <= _perfectDriftDelta;
	}

	private void DoFeverTrailAnimate(bool isAppear)
	{
		if (isAppear)
		{
			objFeverTrail.SetActive(value: true);
		}
		tweenChangeColor?.Kill();
		// Fades the trail tint alpha to 0.5 or 0 over 0.25 s, killing any fade in progress; the
		// trail object is hidden only after a fade-out ends.
		Color finalCol = matFeverTrail.GetColor("_TintColor");
		tweenChangeColor = DOVirtual.Float(finalCol.a, isAppear ? 0.5f : 0f, 0.25f, delegate(float f)
		{
			finalCol.a = f;
			matFeverTrail.SetColor("_TintColor", finalCol);
		}).OnComplete(delegate
		{
			if (!isAppear)
			{
				objFeverTrail.SetActive(value: false);
			}
		});
	}

	private void DoPerfectAnim()
	{
		animCar.SetTrigger("Perfect");
	}

	private void PlayPerfectSound(bool isBegin)
	{
		if (isBegin)
		{
			soundPerfectIndex = -1;
		}
		try
		{
			// The index is raised, then clamped, so clips play in order and the last repeats: with
			// 3 clips, 0, 1, 2, 2. Any failure is logged.
			sfxSourcePerfect.clip = sfxPerfects[Mathf.Clamp(++soundPerfectIndex, 0, sfxPerfects.Count - 1)];
			if (SoundsManager.EnableAudio)
			{
				sfxSourcePerfect.Play();
			}
		}
		catch (System.Exception)
		{
			Debug.LogError("Can not play perfect effect sound");
		}
	}
}
