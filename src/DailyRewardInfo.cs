using System;

/// <summary>
/// One day of the daily reward: gold, or a car when gold is 0 and carName is set.
/// </summary>
[Serializable]
public class DailyRewardInfo
{
    // Counts from 0.
    public int dayNum;
    public int gold;
    public string carName;
    public bool isSpecial;
}
