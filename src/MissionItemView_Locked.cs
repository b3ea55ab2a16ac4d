/*
 * Holds the number label and index shown on a locked mission row.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionItemView_Locked : MonoBehaviour
{
    public Text number;
    public int numberIdx;
}
