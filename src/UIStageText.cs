/*
 * On enable, shows "STAGE n" for the current stage, or clears the label when the game type equals
 * the enum's default value.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStageText : MonoBehaviour
{
    [SerializeField]
    private Text lbMain;

    void OnEnable()
    {
        if (GameplayController.instance.GetGameType() == default(GameType))
        {
            lbMain.text = string.Empty;
            return;
        }

        lbMain.text = "STAGE " + StageManager.Instance.GetCurrentStage();
    }
}
