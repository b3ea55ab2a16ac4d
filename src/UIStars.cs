/*
 * Shows a star rating as one Image whose sprite is taken from stars by star count, and a negative
 * count hides it. SetUp swaps the sprite at once. SetStarWithAnimate steps through sprites
 * 0..starNum every 0.75 s, growing the image 0.2 per step, then shrinks it back to scale 1.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIStars : MonoBehaviour
{
    public Sprite[] stars;

    public Image starSprite;

    public float animationDuration = .5f;

    public void SetUp(int starNum)
    {
        if (starNum < 0)
        {
            starSprite.gameObject.SetActive(false);
            return;
        }

        starSprite.gameObject.SetActive(true);
        // An out-of-range index is logged and rethrown, leaving the image active with its previous
        // sprite.
        try
        {
            starSprite.sprite = stars[starNum];
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            throw;
        }
    }

    public void SetStarWithAnimate(int starNum)
    {
        this.StartCoroutine(C_IncreaseStar(starNum));
    }

    IEnumerator C_IncreaseStar(int starNum)
    {
        if (starNum < 0)
        {
            starSprite.gameObject.SetActive(false);
            yield break;
        }

        starSprite.gameObject.SetActive(true);
        var currentStar = 0;
        while (currentStar <= starNum)
        {
            starSprite.sprite = stars[currentStar];
            // Example: starNum 2 scales to 1, 1.2, then 1.4 before the final shrink.
            starSprite.transform.DOScale(Vector3.one * (1 + .2f * currentStar), animationDuration).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(.75f);
            currentStar++;
        }
        starSprite.transform.DOScale(Vector3.one, animationDuration).SetEase(Ease.InBack);
    }
}
