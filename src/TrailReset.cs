/*
 * Clears the trail whenever the object is enabled, so a reused object does not draw from its old
 * position.
 */
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class TrailReset : MonoBehaviour {
    TrailRenderer _trail;
    private void Awake() {
        _trail = GetComponent<TrailRenderer>();
    }

    private void OnEnable() {
        _trail.Clear();
    }
}
