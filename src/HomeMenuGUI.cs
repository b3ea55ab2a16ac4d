/*
 * Home menu panel that sends its buttons to GUIManager screens and hides itself when it leaves,
 * and shows the shop notice badge. Awake mirrors the stored sound, music and vibration settings
 * onto paired on/off icons by calling the same handler a button press would, and each handler
 * writes the setting back as it swaps icons. A settings group fades in and out from the settings
 * button. Start may hand over straight to the daily reward screen when a reward is waiting.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HomeMenuGUI : UIFadeAnimate
{
    public static HomeMenuGUI instance;
    public GameObject soundOn;
    public GameObject soundOff;
    public GameObject vibOn;
    public GameObject vibOff;
    public GameObject musicOn;
    public GameObject musicOff;
    public GameObject objNoticeShop;

    public override void Show(Action callback = null)
    {
        base.Show(callback);
        // The badge shows only when special points reach Constant.MONEY_RANDOM_CAR and at least
        // one car skin is still locked; at exactly the threshold it shows.
        objNoticeShop.SetActive(ScoreHandler.instance.specialPoints >= Constant.MONEY_RANDOM_CAR && !Singleton<CarSkinHolder>.Instance.IsAllCarUnlocked());
    }
    void Awake()
    {
        instance = this;
        // Each branch picks the handler that leaves the current setting as it is: with audio
        // enabled, SoundOffClick sets EnableAudio to true again and shows soundOn.
        if (SoundsManager.EnableAudio)
        {
            SoundOffClick();
        }
        else
        {
            OnSoundOnClick();
        }
        // With vibration on, VibOffClick also calls ActiveVibrate, so opening the menu in that
        // state triggers it once.
        if (SingletonDontDestroy<VibrateController>.Instance.Vibrate)
        {
            VibOffClick();
        }
        else
        {
            VibOnClick();
        }
        if (SoundsManager.EnableMusic)
        {
            OnTouch_MusicOffButton();
        }
        else
        {
            OnTouch_MusicOnButton();
        }
    }

    [SerializeField] private CanvasGroup cgSetting;

    /// <summary>
    /// Flipped by OnTouch_SettingButton; its new value picks the fade direction.
    /// </summary>
    public bool isShowSetting;

    private void DoSettingShowHideAnimte(bool isShow)
    {
        if (isShow)
        {
            cgSetting.gameObject.SetActive(true);
            // Killing first stops a running fade-out, whose OnComplete would otherwise deactivate
            // the group after it was reopened; the object is activated before fading so the
            // fade-in is visible.
            cgSetting.DOKill();
            cgSetting.DOFade(1, 0.35f);
        }
        else
        {
            cgSetting.DOKill();
            cgSetting.DOFade(0, 0.35f).OnComplete(() => { cgSetting.gameObject.SetActive(false); });
        }
    }
    void Start()
    {
        Singleton<DailyRewardManager>.Instance.Load();
        // A waiting reward replaces this menu with the daily reward screen; the car is enabled
        // either way.
        if (Singleton<DailyRewardManager>.Instance.HasReward)
        {
            GUIManager.instance.ShowDailyRewardGUI();
            gameObject.SetActive(false);
        }

        Singleton<Car>.Instance.gameObject.SetActive(true);
    }
    public void OnShopButtonClick()
    {
        SoundsManager.instance.PlayMenuButtonSound();
        gameObject.SetActive(false);
        GUIManager.instance.ShowShopGUI();
        // The pre-start screen is hidden here, while the play button shows it alongside the main
        // menu.
        GUIManager.instance.HidePrestartGameNow();
    }
    public void OnPlayButtonClick()
    {
        SoundsManager.instance.PlayMenuButtonSound();
        GUIManager.instance.ShowMainMenuGUI();
        GUIManager.instance.ShowPreStartGame();
        Singleton<Car>.Instance.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }

    public void OnTouch_StageButton()
    {
        SoundsManager.instance.PlayMenuButtonSound();
        GUIManager.instance.ShowStage();
    }

    public void OnChallengeClick()
    {
        GUIManager.instance.ShowMissionGUI();
        gameObject.SetActive(false);
    }
    public void OnDailyRewardClick()
    {
        GUIManager.instance.ShowDailyRewardGUI();
        gameObject.SetActive(false);
    }
    public void OnVIPAccessClick()
    {
    }
    public void OnSoundOnClick()
    {
        SoundsManager.EnableAudio = false;
        soundOff.SetActive(true);
        soundOn.SetActive(false);
    }

    public void SoundOffClick()
    {
        SoundsManager.EnableAudio = true;
        soundOn.SetActive(true);
        soundOff.SetActive(false);
    }

    public void OnTouch_MusicOnButton()
    {
        SoundsManager.EnableMusic = false;
        musicOff.SetActive(true);
        musicOn.SetActive(false);
    }

    public void OnTouch_MusicOffButton()
    {
        SoundsManager.EnableMusic = true;
        musicOff.SetActive(false);
        musicOn.SetActive(true);
    }
    public void VibOnClick()
    {
        vibOff.SetActive(true);
        vibOn.SetActive(false);
        SingletonDontDestroy<VibrateController>.Instance.SetVibrate(false);
    }
    public void VibOffClick()
    {
        vibOn.SetActive(true);
        vibOff.SetActive(false);
        SingletonDontDestroy<VibrateController>.Instance.SetVibrate(true);
        SingletonDontDestroy<VibrateController>.Instance.ActiveVibrate();
    }

    public void OnTouch_RateGameButton()
    {
        Application.OpenURL(Constant.RATING_URL);
    }

    public void OnTouch_MoreGameButton()
    {
        Application.OpenURL(Constant.MOREGAME_URL);
    }

    public void OnTouch_SettingButton()
    {
        isShowSetting = !isShowSetting;
        DoSettingShowHideAnimte(isShowSetting);
    }
}
