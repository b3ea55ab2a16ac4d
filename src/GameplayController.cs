/*
 * Holds the game state (menu, play, death, stage win), announces each change through
 * onSatateChanged, and links those changes to stage start, mission reports, scene reload and a
 * rating prompt. Awake keeps the first instance across scene loads and destroys later copies. Play
 * moves from menu or death to play and starts the stage. Death and crossing the finish report
 * score missions before the state changes. Reload returns to the menu and clears pools before the
 * scene reloads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameplayController : MonoBehaviour {
    public static GameplayController instance {
        get {
            return _instance;
        }
    }
    public states state {
        get {
            return _state;
        }
    }
    private static GameplayController _instance;

    states _state;
    GameType gameType;
    public bool isRetrying;
    int currentCheck;
    public event System.Action<states> onSatateChanged;
    const string RATING_KEY = "rating_key";
    int ratingNumTrigger = 3;

    [ContextMenu("ClearPref")]
    public void ClearPref() {
        PlayerPrefs.DeleteAll();
    }

    private void Awake() {
        // A reloaded scene brings a new copy of this object, and it is destroyed here so the first
        // instance keeps its state.
        if (_instance != null) {
            Destroy(this.gameObject);
        } else {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    private void Start() {
        ChangeState(states.MENU);
    }

    public void SetGameType(GameType type) {
        this.gameType = type;
        // Both cases are empty, so the type only matters to callers of GetGameType.
        switch (type) {
            case GameType.ENDLESS:
                break;
            case GameType.STAGE:
                break;
        }
    }

    public GameType GetGameType() {
        return gameType;
    }

    /// <summary>
    /// In any other state, such as a stage win, the state stays as it is but the stage still
    /// starts.
    /// </summary>
    public void Play() {
        if (_state == states.DEATH) {
            ChangeState(states.PLAY);
        } else if (_state == states.MENU) {
            ChangeState(states.PLAY);
        }
        StageManager.Instance.StartGame();
        Debug.Log("<color=blue>OnStartGame : " + gameType + "stage(ifHave) : " + StageManager.Instance.GetCurrentStage() + "</color>");
    }

    void ReportMission() {
        // Total-score missions get every round's score, whatever mission is active.
        MissionsManager.Instance.EventReport(MissionsType.ScoreTotalOfPoint, ScoreHandler.instance.score);
        // An exact-score mission counts only on an equal score; a single-round mission counts at
        // or above its target, e.g. a target of 50 with a score of 62 reports.
        if (MissionsManager.Instance.GetCurrentActiveMission().Type == MissionsType.ScoreExactlyPoint) {
            if (MissionsManager.Instance.GetCurrentActiveMission().Target == ScoreHandler.instance.score) {
                MissionsManager.Instance.EventReport(MissionsType.ScoreExactlyPoint, ScoreHandler.instance.score);
            }
        }
        if (MissionsManager.Instance.GetCurrentActiveMission().Type == MissionsType.ScorePointInSingleRound) {
            if (MissionsManager.Instance.GetCurrentActiveMission().Target <= ScoreHandler.instance.score) {
                MissionsManager.Instance.EventReport(MissionsType.ScorePointInSingleRound, ScoreHandler.instance.score);
            }
        }
    }

    public void Death() {
        // The game-over call and the mission report run on every call; only the state change is
        // limited to play.
        BramerexGameManager.instance.GameOver(1f);
        ReportMission();
        if (_state == states.PLAY) {
            ChangeState(states.DEATH);
        }
    }

    public void OnCrossTheFinishMark() {
        ReportMission();
        ChangeState(states.WIN_STAGE);
    }

    /// <summary>
    /// Subscribers run right after the field is set, so reading the state property inside them
    /// gives the new value.
    /// </summary>
    private void ChangeState(states state) {
        _state = state;
        if (onSatateChanged != null) {
            onSatateChanged(_state);
        }
    }

    public bool IsAlreadyRated {
        get {
            // Stored as 1 or 0; a missing key counts as not rated.
            return PlayerPrefs.GetInt(RATING_KEY, 0) == 1;
        }
        set {
            PlayerPrefs.SetInt(RATING_KEY, value ? 1 : 0);
        }
    }

    public void Reload() {
        // Listeners see MENU before the pools are cleared and the active scene is loaded again.
        ChangeState(states.MENU);
        PoolManager.DisposeAll();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void CheckToShowRating() {
        if (IsAlreadyRated) {
            return;
        }
        // Each third call while unrated shows the prompt: calls 1 and 2 only count, and call 3
        // resets the counter to 0 and shows it. Cancelling leaves the game unrated, so the prompt
        // returns three calls later.
        if (++currentCheck >= ratingNumTrigger) {
            currentCheck = 0;
            PopupManager.Instance.ShowYesNo("Do you like this game? Rate us!!", "OK", "Cancel", () => {
                Application.OpenURL(Constant.RATING_URL);
                IsAlreadyRated = true;
            }, null);
        }
    }
}
