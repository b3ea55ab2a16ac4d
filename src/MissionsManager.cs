/*
 * Keeps a persistent singleton list of missions, of which at most one is active: the first that is
 * neither skipped nor completed. UpdateMissions recomputes the active mission after start-up,
 * completion, skip and claim, and fires OnMissionsUpdate each time. EventReport passes a value
 * only to the active mission and only when its type matches. CheckMissionCompleted must be called
 * separately to complete that mission and move on to the next.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class MissionsManager : MonoBehaviour
{
    public static MissionsManager Instance = null;

    public UnityEngine.Events.UnityAction OnMissionsUpdate;

    public int CurrentSkipPrice
    {
        get
        {
            return 200;
        }
    }

    public List<BaseMission> Missions;

    public int ActiveMission { get; private set; }

    void Awake()
    {
        // A later instance destroys its own GameObject, so the first one loaded stays as Instance
        // across scenes.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        
        Instance = this;
        DontDestroyOnLoad(Instance.gameObject);
    }

    void Start()
    {
        foreach (BaseMission mission in Missions)
        {
            mission.Initialize();
        }

        UpdateMissions();
    }

    public void EventReport(MissionsType type, int value)
    {
        // ActiveMission is -1 once no mission remains, and this range check turns that case into a
        // no-op.
        if (Missions.Count > ActiveMission && ActiveMission >= 0)
        {
            BaseMission currentMission= Missions[ActiveMission];

            if (currentMission.Type == type)
            {
                currentMission.EnterValue(value);
            }
        }
    }

    public BaseMission GetCurrentActiveMission()
    {
        BaseMission currentMission = null;

        if (Missions.Count > ActiveMission && ActiveMission >= 0)
        {
            currentMission = Missions[ActiveMission];
        }

        return currentMission;
    }

    public void CheckMissionCompleted()
    {
        if (Missions.Count > ActiveMission && ActiveMission >= 0)
        {
            BaseMission currentMission = Missions[ActiveMission];

            if (currentMission.CompletionCheck())
            {
                currentMission.CompleteMission();

                UpdateMissions();
            }
        }
    }

    public bool IsActive(int index)
    {
        return ActiveMission == index;
    }

    /// <summary>
    /// Takes a one-based index, so 1 means Missions[0], unlike ActiveMission and IsActive, which
    /// are zero-based.
    /// </summary>
    public void MissionSkipped(int index)
    {
        Missions[index - 1].SkipMission();

        UpdateMissions();
    }

    /// <summary>
    /// Uses the same one-based index as MissionSkipped.
    /// </summary>
    public void MissionClaimed(int index, Transform rubyIcon)
    {
        var mission = Missions[index - 1];

        mission.ClaimReward();

        UpdateMissions();
    }

    private void UpdateMissions()
    {
        // -1 remains when every mission is skipped or completed, including when the list is empty.
        ActiveMission = -1;

        for (int i = 0; i < Missions.Count; i++)
        {
            BaseMission mission = Missions[i];

            if (!mission.IsSkipped && !mission.IsCompleted)
            {
                ActiveMission = i;
                break;
            }
        }

        if (OnMissionsUpdate != null)
        {
            OnMissionsUpdate();
        }
    }

    /// <summary>
    /// Counts completed missions whose reward has not yet been claimed.
    /// </summary>
    public int GetUnclaimedMissionCount()
    {
        return Missions.Count(p => p.IsCompleted && !p.IsClaimed);
    }

    public int GetSkippedMissionCount()
    {
        return Missions.Count(o => o.IsSkipped);
    }
}
