/*
 * Shows the end-of-stage result panel. Init must be called with the outcome. On a win it reads the
 * star count, computes the gold reward for that stage and star count, records the stage as passed,
 * credits the gold to specialPoints, and then fills the win panel. The button handlers set a game
 * type and reload gameplay: home switches to endless mode, retry replays in stage mode, and next
 * advances the stage first.
 */
using UnityEngine;
using UnityEngine.UI;

using I2.Loc;
using System;

public class EndStageGUI : UIFadeAnimate
{

    [Header("WinLose")]
    [SerializeField]
    private GameObject panelWin;
    [SerializeField]
    private GameObject panelLose;
    [SerializeField]
    private Text textGoldReward;
    [SerializeField]
    private UIStars stars;
    [SerializeField]
    private Button btnNext;
    private bool isWin;
    private int currentStage;
    private int currentStar;
    private int rewardGold;
    public override void Show(Action callback = null)
    {
        base.Show(callback);
    }
    /// <summary>
    /// On a win, every call credits the gold and records the pass again, so calling Init twice for
    /// one result grants the reward twice.
    /// </summary>
    public void Init(bool isWin)
    {
        this.isWin = isWin;

        currentStage = StageManager.Instance.GetCurrentStage();

        if (isWin)
        {
            currentStar = StageManager.Instance.GetStarOfThisStage();

            rewardGold = StageManager.Instance.GetRewardGoldOfStage(currentStar, currentStage);

            StageManager.Instance.OnPassAStage(currentStage, currentStar);

            ScoreHandler.instance.specialPoints += rewardGold;
        }

        SetUpInterface();
    }

    void SetUpInterface()
    {
        InitWinLose();
        // On a loss only the panels switch; the stars, gold text and next button keep whatever
        // they last held.
        if (isWin == true)
        {
            InitStars();
            InitGolds();
            InitNextButton();
        }    
    }

    public void InitWinLose()
    {
        panelWin.SetActive(isWin);
        panelLose.SetActive(!isWin);
    }
    void InitStars()
    {
        stars.SetUp(currentStar);
    }
    void InitGolds()
    {
        textGoldReward.text = rewardGold + "";
    }

    void InitNextButton()
    {
        // Next is enabled only while a following stage exists. For example, at stage 5 with max
        // stage 5, 6 <= 5 is false, so the button is disabled.
        btnNext.interactable = (currentStage + 1) <= StageManager.Instance.GetMaxStage();
    }
    public void OnTouch_HomeButton()
    {
        GameplayController.instance.SetGameType(GameType.ENDLESS);
        GameplayController.instance.Reload();
    }
    public void OnTouch_RetryButton()
    {
        GameplayController.instance.SetGameType(GameType.STAGE);
        GameplayController.instance.Reload();
    }

    public void OnTouch_NextButton()
    {    
        // currentStage is incremented in place and the new value is passed on, so stage 3 becomes
        // 4.
        StageManager.Instance.SetStage(currentStage += 1);
        GameplayController.instance.SetGameType(GameType.STAGE);
        GameplayController.instance.Reload();
    }
}
