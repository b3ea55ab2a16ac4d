/*
 * Deactivates its object once none of its child trail renderers is visible, checking every
 * _checkDelay seconds while enabled.
 */
using System.Collections;
using UnityEngine;

public class TrailDisabler : MonoBehaviour {
    TrailRenderer[] _trails;
    bool _isCheck;
    [SerializeField] private float _checkDelay = 0.5f;
    WaitForSeconds _wfs;

    private void Awake() {
        _trails = GetComponentsInChildren<TrailRenderer>();
        // The delay is read once here, so changing _checkDelay later has no effect.
        _wfs = new WaitForSeconds(_checkDelay);
    }

    private void OnEnable() {
        _isCheck = true;
        StartCoroutine(Check());
    }

    private void OnDisable() {
        _isCheck = false;
    }

    IEnumerator Check() {
        bool isDisable = true;
        while (_isCheck) {
            yield return _wfs;
            // Any visible trail keeps the object active; with no trails at all, the first check
            // deactivates it.
            isDisable = true;
            for (int i = 0; i < _trails.Length; i++) {
                if (_trails[i].isVisible) {
                    isDisable = false;
                }
            }

            if (isDisable) {
                _isCheck = false;
                this.gameObject.SetActive(false);
            }
        }
    }
}
