/*
 * Offers coins for watching a rewarded video. A click plays the menu sound, requests a video with
 * watched and skipped callbacks, and disables the button. Only the watched callback adds
 * rewardCoins to specialPoints.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetCoinsButton : MonoBehaviour {
    public int rewardCoins;
    
    private Button _button;
    private Button button
    {
        get
        {
            if (_button == null)
            {
                _button = GetComponent<Button>();
            }

            return _button;
        }
    }

    public void OnClick()
    {
        SoundsManager.instance.PlayMenuButtonSound();

        AdManager.Instance.RequestRewardVideo(OnVideoWatched, OnVideoSkipped);

        // Neither callback re-enables the button, so it stays disabled after one click.
        button.interactable = false;
    }

    public void OnVideoWatched()
    {
        ScoreHandler.instance.specialPoints += rewardCoins;
    }

    public void OnVideoSkipped()
    {

    }
}
