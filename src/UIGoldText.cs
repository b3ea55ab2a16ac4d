/*
 * Shows the special-point total from PlayerPrefs followed by a sprite tag. While enabled, it
 * listens to ScoreHandler.onSpecialPointUpdated. Each update counts the text from the old value to
 * the new one over one second, while the label pops from 1.3 scale back to 1.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class UIGoldText : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textGold;
    
    private int currentGold;
    private Tween _onChangeTextTweener;
    private Tweener _onScaleTextTweener;

    void OnEnable()
    {
        ScoreHandler.onSpecialPointUpdated += OnSpecialPointUpdate;
        
        currentGold = PlayerPrefs.GetInt("SPECIALPOINTS", 0);
        textGold.text = currentGold + " <sprite=0>";
    }

    void OnDisable()
    {
        ScoreHandler.onSpecialPointUpdated -= OnSpecialPointUpdate;
    }

    void OnSpecialPointUpdate(int gold)
    {
        OnChangeText(gold);
    }

    void OnChangeText(int number)
    {
        if (!textGold)
        {
            return;
        }
            
        // Killing both tweens first keeps an earlier count from writing stale numbers over the new
        // one.
        if (_onChangeTextTweener != null) _onChangeTextTweener.Kill();
        if (_onScaleTextTweener != null) _onScaleTextTweener.Kill();

        _onChangeTextTweener = DOVirtual.Float(currentGold, number, 1f, f => { textGold.text = (int)f + " <sprite=0>"; })
            .OnComplete(() =>
            {
                // The per-step value is truncated to int, so the exact target is written once the
                // count completes.
                textGold.text = number + " <sprite=0>";
            });

        // Stored at once, not at tween end: 100→200 interrupted by 250 jumps to 200 and counts to
        // 250.
        currentGold = number;
        textGold.gameObject.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
        _onScaleTextTweener = textGold.gameObject.transform.DOScale(Vector3.one, 1f).SetEase(Ease.InOutBack);
    }
}
