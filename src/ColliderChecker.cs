/*
 * Forwards each 2D trigger entry on this object to onTriggerEnter2D subscribers, and does nothing
 * when there are none.
 */
using System;
using UnityEngine;

public class ColliderChecker : MonoBehaviour {
    public event Action<Collider2D> onTriggerEnter2D;

    private void OnTriggerEnter2D(UnityEngine.Collider2D collision) {
        if (onTriggerEnter2D != null) {
            onTriggerEnter2D(collision);
        }
    }
}
