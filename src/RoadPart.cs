/*
 * A road segment that registers with LevelController when enabled, spawns diamonds at its marked
 * points and can show finish or best-score marks. Entering its child trigger reports the segment's
 * id. Each onSectionEntered value is compared with that id, and once the car is far enough ahead
 * the segment disables itself, first waiting until the camera no longer sees it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoadPart : SpawnChanceGameobject
{
    [SerializeField]
    private string name;

    [SerializeField]
    private int _direction = 0;

    [SerializeField]
    private SpriteRenderer _slingPointSprite;

    public Transform transOut;

    [SerializeField, Header("OverlapPosition")]
    private Transform _check1;

    [SerializeField, Header("OverlapPosition")]
    private Transform _check2;

    [SerializeField, Header("DirectionPos")]
    private Transform rayPos1st;

    [SerializeField]
    private Transform rayPos2nd;

    [SerializeField]
    private List<Transform> pointDiamonds = new List<Transform>();

    [SerializeField]
    private Text _textCounter;

    [SerializeField]
    private RoadFinish finishMark;

    [SerializeField]
    private RoadBest bestMark;

    private WaitForSeconds wfs = new WaitForSeconds(0.3f);

    public bool isCircle = false;

    public bool checkLeft = false;
    public bool checkRight = false;
    public bool checkFrontNear = false;
    public bool checkFrontFar = false;
    public bool checkLeftDouble = false;
    public bool checkRightDouble = false;
    private int id;

    /// <summary>
    /// Local positions of the overlap and ray markers, relative to this segment.
    /// </summary>
    public Vector3 check1Pos { get { return _check1.localPosition; } }
    public Vector3 check2Pos { get { return _check2.localPosition; } }
    public Vector3 ray1Pos { get { return rayPos1st.localPosition; } }
    public Vector3 ray2Pos { get { return rayPos2nd.localPosition; } }
    public int direction { get { return _direction; } }    

    [SerializeField]
    private ColliderChecker _colliderIn;

    private bool _isWaitCamera;

    private void Awake()
    {
        if (_colliderIn == null)
        {
            _colliderIn = GetComponentInChildren<ColliderChecker>();
        }

        // The trigger lives on a child collider, so its enter events are forwarded here.
        _colliderIn.onTriggerEnter2D += OnTriggerEnter2D;
    }

    /// <summary>
    /// Returns false when the segment has no finish mark; otherwise resets and shows it.
    /// </summary>
    public bool RoadEndHere()
    {
        if(finishMark == null)
        {
            return false;
        }

        finishMark.ResetPosition();
        finishMark.Active();

        return true;
    }

    public bool BestRoadHere()
    {
        if (bestMark == null)
        {
            return false;
        }

        bestMark.ResetPosition();
        bestMark.Active();

        return true;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.CompareTag("Player"))
        {
            LevelController.Instance.EnterSection(id, transform.position, transform.rotation);
        }
    }

    private void CheckPosition(int pos)
    {
        // Example: with id 5 and blocksAfterCar 3, the segment starts disabling once section 8 or
        // later is entered.
        if(pos >= id + LevelController.Instance.blocksAfterCar)
        {
            Disable();
        }
    }

    private void Disable()
    {
        // Hidden at once when the camera check between both overlap markers fails; otherwise
        // polled every 0.3 s, with the wait started only once.
        if (!LevelController.Instance.roadChecker.CheckCamera(_check1.position, _check2.position))
        {
            gameObject.SetActive(false);
        }
        else if (!_isWaitCamera && gameObject.activeInHierarchy)
        {
            _isWaitCamera = true;
            StartCoroutine(WaitCamera());
        }
    }

    private IEnumerator WaitCamera()
    {
        bool isCameraDetected = true;
        while (isCameraDetected && _isWaitCamera)
        {
            isCameraDetected = LevelController.Instance.roadChecker.CheckCamera(_check1.position, _check2.position);
            yield return wfs;
        }

        // OnDisable clears the flag, so a segment disabled while waiting skips this step.
        if (_isWaitCamera)
        {
            _isWaitCamera = false;
            if(_slingPointSprite != null)
                _slingPointSprite.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {

        // The id is the generated count at enable time, so a re-enabled segment gets a fresh id.
        id = LevelController.Instance.generatedRoadParts;

        if (_direction != 0 && _textCounter)
        {
            _textCounter.text = LevelController.Instance.roadTurnsCurrent + "";
        }

        if (pointDiamonds.Count > 0)
        {
            // Diamond requests carry this segment as their owner.
            pointDiamonds.ForEach(p =>
            {
                DiamondSpawner.Instance.RequestSpawnDiamonAt(p.position, this);

            });
        }

        if (finishMark != null) finishMark.gameObject.SetActive(false);
        if (bestMark != null) bestMark.gameObject.SetActive(false);

        // Paired with the unsubscribe in OnDisable so a disabled segment receives no section
        // events.
        LevelController.Instance.onSectionEntered += CheckPosition;

        if (_slingPointSprite != null)
            _slingPointSprite.gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        // Skips the unsubscribe when no LevelController instance is available.
        if (LevelController.Instance)
        {
            LevelController.Instance.onSectionEntered -= CheckPosition;
        }

        _isWaitCamera = false;
    }
}
