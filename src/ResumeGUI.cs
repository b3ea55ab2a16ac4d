/*
 * Shows a resume countdown that ignores Time.timeScale, then restores normal time, runs the
 * callback and hides itself.
 */
using System;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ResumeGUI : MonoBehaviour
{
    [SerializeField] private Text textCounting;
    private Tween tweenCounting;

    public void StartCountingDown(Action callback = null)
    {
        textCounting.text = Constant.COUNTING_AFTER_REVIVE + "";

        // Kills an earlier countdown so restarting does not run two at once.
        if (tweenCounting != null) tweenCounting.Kill();
        int checkingNum = Constant.COUNTING_AFTER_REVIVE;
        // f falls linearly from count+1 to 1 over count seconds; with a count of 3, digits 3, 2
        // and 1 appear as f drops below 4, 3 and 2, one per second.
        tweenCounting = DOVirtual.Float(Constant.COUNTING_AFTER_REVIVE + 1, 1, Constant.COUNTING_AFTER_REVIVE, f =>
        {
            if (((int) f) <= checkingNum)
            {
                SetTextAnimate(checkingNum + "");
                checkingNum--;
            }
        }).SetEase(Ease.Linear).OnComplete(() =>
        {
            textCounting.text = string.Empty;
            if (callback != null) callback();
            Time.timeScale = 1f;
            gameObject.SetActive(false);
        });
        // The countdown runs while game time is stopped.
        tweenCounting.SetUpdate(true);
    }

    private void SetTextAnimate(string text)
    {
        textCounting.text = text;
        textCounting.transform.localScale = Vector3.one * 1.5f;
        textCounting.transform.DOKill();
        // Each digit pops from 1.5x to normal size over one second, unscaled like the countdown.
        var tween = textCounting.transform.DOScale(Vector3.one, 1f).SetEase(Ease.InBack);
        tween.SetUpdate(true);
    }
}
