/*
 * A level-up road piece: when the player enters its child trigger, it tells the car to level up,
 * aligned to a point on the piece's axis.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoadPartLevelup : MonoBehaviour
{
    [SerializeField]
    private ColliderChecker _colliderIn;

    [SerializeField]
    private Transform _alignPoint;

    [SerializeField]
    private Transform _endPoint;

    [SerializeField]
    private Transform _starsParent;

    private List<Transform> _stars = new List<Transform>();

    private void Awake()
    {
        for(int i = 0; i < _starsParent.childCount; i++)
        {
            // Star children are collected once; OnEnable re-shows them each time the piece is
            // enabled.
            _stars.Add(_starsParent.GetChild(i).transform);
        }

        if (_colliderIn == null)
        {
            _colliderIn = GetComponentInChildren<ColliderChecker>();
        }

        _colliderIn.onTriggerEnter2D += OnColliderEnter;
    }

    private void OnEnable()
    {
        for (int i = 0; i < _stars.Count; i++)
        {
            _stars[i].gameObject.SetActive(true);
        }
    }

    private void OnColliderEnter(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // A z rotation within 45 degrees of 0 or 180 counts as horizontal, e.g. 10, 170, 190
            // and 350 do, 100 does not.
            bool isHorizontal = Mathf.Abs((transform.eulerAngles.z + 45) % 180 - 45) < 45;

            // Passes the align point's x for horizontal pieces, else its y, plus the end point's
            // local y.
            Car.Instance.LevelUp(isHorizontal ? _alignPoint.position.x : _alignPoint.position.y, isHorizontal, _endPoint.localPosition.y);
        }
    }
}
