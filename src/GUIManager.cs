using System;
using UnityEngine;

/// <summary>
/// Shows the screens, one method a screen.
/// </summary>
public class GUIManager : MonoBehaviour
{
    public static GUIManager instance;

    [SerializeField] private HomeMenuGUI homeMenuGUI;
    [SerializeField] private DailyRewardGUI dailyRewardGUI;
    [SerializeField] private MissionGUI missionGUI;
    [SerializeField] private StageGUI stageGUI;
    [SerializeField] private ShopHandler shopGUI;
    [SerializeField] private EndStageGUI endStageGUI;
    [SerializeField] private ResumeGUI resumeGUI;
    [SerializeField] private InGameGUI inGameGUI;
    [SerializeField] private GameObject preStartGamePanel;
    [SerializeField] private GameObject tutorialPanel;
    [SerializeField] private GameObject pausePanel;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        GameplayController.instance.onSatateChanged += OnStateChanged;
    }

    private void OnDestroy()
    {
        if (GameplayController.instance)
        {
            GameplayController.instance.onSatateChanged -= OnStateChanged;
        }
    }

    private void OnStateChanged(states state)
    {
        // The tap-to-start screen goes once play starts.
        if (state == states.PLAY)
        {
            HidePrestartGameNow();
        }
    }

    public void ShowHomeMenuGUI()
    {
        homeMenuGUI.Show();
    }

    public void ShowDailyRewardGUI()
    {
        dailyRewardGUI.Show();
    }

    public void ShowMissionGUI()
    {
        missionGUI.Show();
    }

    public void ShowStage()
    {
        stageGUI.Show();
    }

    public void ShowShopGUI()
    {
        shopGUI.Show();
    }

    /// <summary>
    /// The in-game menu: pause, tutorial and score.
    /// </summary>
    public void ShowMainMenuGUI()
    {
        inGameGUI.gameObject.SetActive(true);
    }

    public void ShowPreStartGame()
    {
        preStartGamePanel.SetActive(true);
    }

    public void HidePrestartGameNow()
    {
        preStartGamePanel.SetActive(false);
    }

    public void ShowTutorialGUI()
    {
        tutorialPanel.SetActive(true);
    }

    /// <summary>
    /// Game time stops until the continue button.
    /// </summary>
    public void ShowPauseGUI()
    {
        Time.timeScale = 0f;
        pausePanel.SetActive(true);
    }

    public void OnTouch_ContinueButton()
    {
        pausePanel.SetActive(false);
        Time.timeScale = 1f;
    }

    public void ShowEndStage(bool isWin)
    {
        endStageGUI.Show();
        endStageGUI.Init(isWin);
    }

    public void StartCountingScreen(Action callback)
    {
        resumeGUI.gameObject.SetActive(true);
        resumeGUI.StartCountingDown(callback);
    }
}
