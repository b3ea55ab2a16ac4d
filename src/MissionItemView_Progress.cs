/*
 * Shows an active mission's progress as value/target with its reward and description. Skip charges
 * special points and reports the mission as numberIdx + 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionItemView_Progress : MonoBehaviour
{
    public Text progress;
    public Text reward;
    public Text desc;
    public Text number;
    public int numberIdx;

    public void Init(int progress, int target, int reward, string desc)
    {
        this.progress.text = string.Format("{0}/{1}",progress,target);
        this.reward.text = string.Format("+{0}", reward.ToString());
        this.desc.text = desc;
    }

    public void Skip()
    {
        // Nothing happens unless points cover CurrentSkipPrice; the mission is reported skipped
        // before the points are taken and the list redrawn.
        if (ScoreHandler.instance.specialPoints >= MissionsManager.Instance.CurrentSkipPrice)
        {
            MissionsManager.Instance.MissionSkipped(numberIdx + 1);
            ScoreHandler.instance.specialPoints -= MissionsManager.Instance.CurrentSkipPrice;
            MissionGUI.instance.Refresh();
        }
    }
}
