/*
 * Fades a CanvasGroup with linear easing over animDuration. Show activates the object and fades
 * alpha from 0 to 1, and Hide fades to 0 and then deactivates it. Each runs its optional callback
 * when its tween finishes.
 */
using System;
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
public class UIFadeAnimate : MonoBehaviour
{
    [SerializeField] private float animDuration = 0.35f;

    private CanvasGroup canvasGroup;

    private void CheckCanvas()
    {
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }
    }

    public virtual void Show(Action callback = null)
    {
        CheckCanvas();

        gameObject.SetActive(true);

        canvasGroup.alpha = 0f;
        // Killing the running fade stops a pending Hide from deactivating the object later; the
        // killed tween's callback never runs.
        canvasGroup.DOKill();
        canvasGroup.DOFade(1f, animDuration)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                callback?.Invoke();
            });
    }

    public virtual void Hide(Action callback = null)
    {
        CheckCanvas();

        canvasGroup.DOKill();
        canvasGroup.DOFade(0f, animDuration).SetEase(Ease.Linear).OnComplete(() =>
        {
            gameObject.SetActive(false);

            callback?.Invoke();
        });
    }
}
