/*
 * Finish-line marker that reacts once when the player's car leaves its trigger, telling the car it
 * crossed and playing a win effect and a scale pulse.
 */
using UnityEngine;
using DG.Tweening.Plugins;
using DG.Tweening;

public class RoadFinish : MonoBehaviour
{
    private bool isContactWithCar = false;

    public void ResetPosition()
    {
        // Matches the parent's x scale and resets y to 1.
        float x = transform.parent.localScale.x;
        transform.localScale = new Vector2(x, 1f);
    }

    public void Active()
    {
        gameObject.SetActive(true);
        isContactWithCar = false;
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        // The flag blocks repeats until Active clears it.
        if (col.CompareTag("Player") && !isContactWithCar)
        {
            Debug.Log("<color=red>Finish on Contact with car</color>");
            isContactWithCar = true;
            Car car = col.gameObject.GetComponent<Car>();
            if (car != null)
            {
                car.CrossTheFinishMark();
                Singleton<EffectWinStageController>.Instance.PlayEffect();
            }
            DoFinishAnimate();
        }
    }

    void DoFinishAnimate()
    {
        //scale animation
        Vector2 normalScale = transform.localScale;
        transform.DOKill();
        Sequence s = DOTween.Sequence();
        // Grows to 1.5 times in 0.15 s, then settles back over 0.5 s.
        s.Append(transform.DOScale(normalScale * 1.5f, 0.15f));
        s.Append(transform.DOScale(normalScale, 0.5f).SetEase(Ease.OutBack));
    }
}
