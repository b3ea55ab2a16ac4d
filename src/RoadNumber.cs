/*
 * Labels a road marker with the level's current turn count when it is enabled. When the player
 * passes through it, the marker glows and offers that number as a possible new best.
 */
using TMPro;
using UnityEngine;

public class RoadNumber : MonoBehaviour {
    [SerializeField] private TextMeshPro textNumber;
    [SerializeField] private Animator animCarPass;
    private RectTransform mainRect;
    private float _scale;
    private int turn;
    private void Awake() {
        // The prefab's own scale is kept once, so each reuse rescales from it without compounding,
        // e.g. 0.5 under a parent scale of 2 gives 1.
        _scale = this.transform.localScale.x;
    }

    private void OnEnable() {
        this.transform.localScale = this.transform.parent.localScale * _scale;
        textNumber.transform.eulerAngles = Vector3.zero;
        animCarPass.SetBool("isGlowing", false);
        // The number is fixed when the marker is enabled, so later turns do not change it.
        turn = LevelController.Instance.roadTurnsCurrent;
        textNumber.text = "" + turn + "";
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.CompareTag("Player")) {
            animCarPass.SetBool("isGlowing", true);
            LevelController.Instance.CheckNewBest(turn);
        }
    }
}
