using UnityEngine;

/// <summary>
/// Shows one mission row in one of three states by activating one child view and hiding the other
/// two. Completed or skipped missions use the complete view, the manager's current active mission
/// uses the progress view, and any other mission uses the locked view. The row number is shown and
/// stored in the active view for its buttons.
/// </summary>
public class MissionItemView : MonoBehaviour
{
    public MissionItemView_Progress missionItemView_Progress;
    public MissionItemView_Complete missionItemView_Complete;
    public MissionItemView_Locked missionItemView_Locked;

    public void Init(BaseMission mission, int number)
    {
        if (mission.IsCompleted || mission.IsSkipped)
        {
            missionItemView_Complete.gameObject.SetActive(true);
            missionItemView_Progress.gameObject.SetActive(false);
            missionItemView_Locked.gameObject.SetActive(false);
            // The claim button is hidden when the mission was skipped or its reward was already
            // claimed.
            missionItemView_Complete.Init(mission.Target, mission.Reward, mission.Description, mission.IsSkipped || mission.IsClaimed);
            missionItemView_Complete.number.text = number.ToString();
            // The stored index is reported to MissionsManager as numberIdx + 1 when claiming.
            missionItemView_Complete.numberIdx = number;

        }
        else if (MissionsManager.Instance.GetCurrentActiveMission() == mission)
        {
            missionItemView_Complete.gameObject.SetActive(false);
            missionItemView_Progress.gameObject.SetActive(true);
            missionItemView_Locked.gameObject.SetActive(false);
            missionItemView_Progress.Init(mission.CurrentValue, mission.Target, mission.Reward, mission.Description);
            missionItemView_Progress.number.text = number.ToString();
            missionItemView_Progress.numberIdx = number;
        }
        else
        {
            missionItemView_Complete.gameObject.SetActive(false);
            missionItemView_Progress.gameObject.SetActive(false);
            missionItemView_Locked.gameObject.SetActive(true);
            missionItemView_Locked.number.text = number.ToString();
            missionItemView_Locked.numberIdx = number;

        }
    }
}
