/*
 * Holds one mission's settings as a ScriptableObject asset and keeps its state in PlayerPrefs
 * under keys built from SaveKey. Each stored value is read on its first get, cached in a private
 * field with a matching Loaded flag, and written to both cache and PlayerPrefs by its private
 * setter. Initialize resets non-persistent progress and fills completed missions up to Target.
 * EnterValue then feeds progress, CompletionCheck compares it with Target, and the complete, skip
 * and claim calls set flags that stay stored.
 */
using System;
using UnityEngine;

/// <summary>
/// Mission data class
/// </summary>
public class BaseMission : ScriptableObject
{
    public string Name;
    public string Description;
    public MissionsType Type;
    public bool IsPersistent;
    public bool IsAdditive;
    public int Target;
    public string SaveKey; // Key to identify saved statistics
    public int Reward;

    private bool isCurrentValueLoaded = false;
    private int currentValue;

    private bool isCompletedLoaded = false;
    private bool isCompleted;

    private bool isSkippedLoaded = false;
    private bool isSkipped;

    private bool isClaimedLoaded = false;
    private bool isClaimed;

    public int SkipPrice
    {
        get
        {
            return -1;
        }
    }


    #region getters and setters

    public int CurrentValue
    {
        get
        {
            // Only persistent missions read PlayerPrefs; a non-persistent one starts from the
            // field default 0 and is reset by Initialize.
            if (IsPersistent && !isCurrentValueLoaded)
            {
                isCurrentValueLoaded = true;
                currentValue = PlayerPrefs.GetInt(SaveKey, 0);
            }
            return currentValue;
        }
        protected set
        {
            currentValue = value;
            if (IsPersistent)
            {
                PlayerPrefs.SetInt(SaveKey, value);
            }

        }
    }

    public bool IsCompleted
    {
        get
        {
            if (!isCompletedLoaded)
            {
                isCompletedLoaded = true;
                // Stored as 1 or 0 under SaveKey plus "Completed"; with SaveKey "m1" the key is
                // "m1Completed".
                isCompleted = PlayerPrefs.GetInt(string.Format("{0}Completed", SaveKey), 0) == 1;
            }
            return isCompleted;
        }
        private set
        {
            isCompleted = value;
            PlayerPrefs.SetInt(string.Format("{0}Completed", SaveKey), value ? 1 : 0);
        }
    }

    public bool IsSkipped
    {
        get
        {
            if (!isSkippedLoaded)
            {
                isSkippedLoaded = true;
                isSkipped = PlayerPrefs.GetInt(string.Format("{0}Skipped", SaveKey), 0) == 1;
            }

            return isSkipped;
        }
        private set
        {
            isSkipped = value;
            PlayerPrefs.SetInt(string.Format("{0}Skipped", SaveKey), value ? 1 : 0);
        }
    }

    public bool IsClaimed
    {
        get
        {
            if (!isClaimedLoaded)
            {
                isClaimedLoaded = true;
                isClaimed = PlayerPrefs.GetInt(string.Format("{0}Claimed", SaveKey), 0) == 1;
            }

            return isClaimed;
        }
        private set
        {
            isClaimed = value;
            PlayerPrefs.SetInt(string.Format("{0}Claimed", SaveKey), value ? 1 : 0);
        }
    }

#endregion

    public void Initialize()
    {
        // The reset runs before the completed check, so a completed mission with Target 50 still
        // reads 50 after Initialize.
        if (!IsPersistent)
            CurrentValue = 0;
        if (IsCompleted)
            CurrentValue = Target;
    }

    public virtual void EnterValue(int value)
    {
        // Additive missions sum their reports, so 3 then 4 gives 7; others keep only the latest
        // value.
        if (IsAdditive)
            CurrentValue += value;
        else
            CurrentValue = value;
    }

    public void SkipMission()
    {
        // Setting the flag before the setter means a later get keeps the cached true instead of
        // reading PlayerPrefs again.
        isSkippedLoaded = true;
        IsSkipped = true;
    }

    public void CompleteMission()
    {
        if (!IsCompleted)
        {
            IsCompleted = true;
        }
    }

    /// <summary>
    /// Claim prize for mission that is completed
    /// </summary>
    public void ClaimReward()
    {
        IsClaimed = true;
    }

    /// <summary>
    /// Check if mission is completed
    /// </summary>
    /// <returns></returns>
    public virtual bool CompletionCheck()
    {
        return CurrentValue >= Target;
    }

    /// <summary>
    /// Print mission name
    /// </summary>
    /// <returns></returns>
    new public string ToString()
    {
        return Name;
    }
}
