/*
 * Pulses the anchor to 1.15 scale when attached and back to 1 when released.
 */
using UnityEngine;
using DG.Tweening;

public class RoadSlingAnchorPoint : MonoBehaviour
{
    public void DoAnimatse(bool isAttach)
    {
        transform.DOKill();
        transform.DOScale(isAttach ? 1.15f : 1f, 0.35f).SetEase(isAttach ? Ease.OutBack : Ease.InBack);
    }
}
