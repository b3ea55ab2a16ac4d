using UnityEngine;

/// <summary>
/// One page of stage buttons for StageScrollView.
/// </summary>
public class StageScrollView_Item : MonoBehaviour
{
    [SerializeField] private StageScrollView_Item_Item[] stageItems;

    public int GetNumberOfLevel()
    {
        return stageItems.Length;
    }

    /// <summary>
    /// Button i shows stage startIdx + i; past endIdx a button is hidden.
    /// </summary>
    public void SetUp(StageItemRange range)
    {
        for (int i = 0; i < stageItems.Length; i++)
        {
            int stage = range.startIdx + i;
            if (stage <= range.endIdx)
            {
                // A button hidden on an earlier use of the page shows again.
                stageItems[i].gameObject.SetActive(true);
                stageItems[i].SetUp(stage);
            }
            else
            {
                stageItems[i].SetUp(-1);
            }
        }
    }
}
