using DG.Tweening;
using UnityEngine;

public class RoadBest : MonoBehaviour
{
    public void ResetPosition()
    {
        // Matches the parent's x scale, for example a flip of -1, with y reset to 1.
        var x = transform.parent.localScale.x;
        transform.localScale = new Vector2(x, 1);
    }

    public void Active()
    {
        gameObject.SetActive(true);
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            Debug.Log("<color=red>on Contact with car</color>");
            DoBestAnimate();
        }
    }

    private void DoBestAnimate()
    {
        // The rest scale, as ResetPosition sets it, so a pulse cut short is not taken as the base.
        var localScale = new Vector2(transform.parent.localScale.x, 1);
        var seq = DOTween.Sequence();
        // Stops earlier tweens on this transform so two pulses never fight. Scale (2,1) pulses to
        // (3,1.5) and settles back.
        transform.DOKill();
        seq.Append(transform.DOScale(localScale * 1.5f, 0.15f));
        seq.Append(transform.DOScale(localScale, 0.5f).SetEase(Ease.OutBack));
    }
}
