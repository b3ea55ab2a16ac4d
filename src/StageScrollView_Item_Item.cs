/*
 * Drives one stage entry in a stage list. SetUp hides the entry for a negative stage number;
 * otherwise it shows the number, the star count and a background that appears only when unlocked.
 * Touching an unlocked entry hands the stage start to AdManager as a callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageScrollView_Item_Item : MonoBehaviour
{
    public Image stageBackground;
    public Text stageText;
    public Color disableColor;
    public GameObject rewardObj;
    public UIStars stars;
    bool isUnlocked = false;
    private int stage = 0;

    public void SetUp(int stage)
    {
        if (stage < 0)
        {
            stars.SetUp(-1);
            gameObject.SetActive(false);
            return;
        }

        this.stage = stage;
        isUnlocked = IsThisStageUnlocked();
        stageBackground.gameObject.SetActive(isUnlocked);
        stageText.text = $"{stage}";
        stars.SetUp(GetStarOfThisStage());
    }

    bool IsThisStageUnlocked()
    {
        // Unlocked means the stage is at most the highest stage StageManager reports, e.g. highest
        // 5 unlocks stage 5 but not 6.
        return stage <= StageManager.Instance.GetHighestStage();
    }

    int GetStarOfThisStage()
    {
        return StageManager.Instance.GetStarOfStage(stage);
    }

    public void OnTouchItem()
    {
        Debug.Log("Just touch stage: " + stage);
        if (!isUnlocked)
        {
            return;
        }

        // Game type, stage, reload and pre-start screen are applied only inside this callback, so
        // nothing changes until AdManager invokes it.
        AdManager.Instance.ShowAdFullAfterSelectStage(() =>
        {
        GameplayController.instance.SetGameType(GameType.STAGE);

        StageManager.Instance.SetStage(stage);
        GameplayController.instance.Reload();
        GUIManager.instance.ShowPreStartGame();
        });
    }
}
