/*
 * Serializable record of one mission's name with its skipped, claimed and completed flags, all set
 * by the constructor.
 */
using System;

/// <summary>
/// Objet to save progress for mission
/// </summary>
[Serializable]
public class MissionSaveData
{
    public string missionName;
    public bool isSkipped;
    public bool isClaimed;
    public bool isCompleted;

    public MissionSaveData(string name, bool isSkipped, bool isClaimed, bool isCompleted)
    {
        missionName = name;
        this.isSkipped = isSkipped;
        this.isClaimed = isClaimed;
        this.isCompleted = isCompleted;
    }
}
