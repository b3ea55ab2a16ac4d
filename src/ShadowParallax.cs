/*
 * Creates or reuses a child object that shows a black copy of this sprite at 30% opacity, placed
 * at an offset and depth as a drop shadow. UpdateShadow builds it in Awake. SetPosition places it
 * on enable when isUpdateOnEnable is set, and every frame through a coroutine while isUpdate is
 * set and the object stays enabled.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ShadowParallax : MonoBehaviour {
    [SerializeField] private Vector2 offset;
    [SerializeField] private float depth = 0.01f;

    [SerializeField] private bool isUpdateOnEnable;

    [SerializeField] private bool isUpdate;

    private SpriteRenderer spr;

    const string GO_NAME = "[Generated] Shadow";
    Transform _shadow;
    Vector3 pos;
    bool _isUpdateNow;

    private void Awake() {
        UpdateShadow();
    }
    
	public void UpdateShadow () {
		// Looking the child up by its fixed name lets an existing shadow be reused instead of
		// duplicated.
		_shadow = transform.Find (GO_NAME);
		if (_shadow == null) {
			_shadow = new GameObject().transform;
			_shadow.SetParent (transform);
			_shadow.gameObject.name = GO_NAME;
			// Only a new child is positioned here; a reused one keeps its place until SetPosition
			// runs.
			SetPosition ();
			_shadow.localEulerAngles = Vector3.zero;
			_shadow.localScale = Vector3.one;
			spr = _shadow.gameObject.AddComponent<SpriteRenderer> ();
		} else {
			spr = _shadow.GetComponent<SpriteRenderer> ();
		}
		// The sprite is copied when this runs, so a later sprite change needs another UpdateShadow
		// call.
		spr.sprite = GetComponent<SpriteRenderer> ().sprite;
		Color c = Color.black;
		c.a = 0.3f;
		spr.color = c;
	}

    void Update() {
    }

    private void OnEnable() {
        if (isUpdateOnEnable) {
            SetPosition();
        }
        if (isUpdate) {
            _isUpdateNow = true;
            StartCoroutine(Updater());
        }
    }

    private void OnDisable() {
        // Clearing the flag ends the Updater loop at its next check, even when only this component
        // is disabled.
        _isUpdateNow = false;
    }

    IEnumerator Updater() {
        while (_isUpdateNow) {
            SetPosition();
            yield return null;
        }
    }

    private void SetPosition() {
        pos.x = transform.position.x + offset.x;
        pos.y = transform.position.y + offset.y;
        // Depth is added to z, so the shadow sits that far from the sprite along z.
        pos.z = transform.position.z + depth;
        _shadow.position = pos;
    }
}
