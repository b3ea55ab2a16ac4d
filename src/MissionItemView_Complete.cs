using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a finished mission and handles its claim button: Claim reports the mission as numberIdx +
/// 1, adds the stored reward to special points, hides the button and refreshes the mission list.
/// </summary>
public class MissionItemView_Complete : MonoBehaviour
{
    public Text progress;
    public Text reward;
    public Text desc;
    public Text number;
    public int numberIdx;
    public GameObject buttonClaim;
    private int rewardValue;

    public void Init(int progress, int reward, string desc, bool hasClaim)
    {
        rewardValue = reward;
        // Both slots use the first argument, so a target of 5 shows "5/5".
        this.progress.text = string.Format("{0}/{0}", progress);
        this.reward.text = string.Format("+{0}", reward.ToString());
        this.desc.text = desc;
        buttonClaim.SetActive(!hasClaim);
    }

    public void Claim()
    {
        MissionsManager.Instance.MissionClaimed(numberIdx + 1, null);
        ScoreHandler.instance.specialPoints += rewardValue;
        buttonClaim.SetActive(false);
        MissionGUI.instance.Refresh();
    }
}
