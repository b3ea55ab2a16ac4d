/*
 * Fills one daily reward cell from a DailyRewardInfo and shows whether it was claimed. Init stores
 * the info and sets the day label and reward visuals. SetState toggles the claimed and unclaimed
 * panels and shows the tick either through its animator or by activating it directly.
 */
using UnityEngine;
using TMPro;

public class UIDailyRewardItem : MonoBehaviour
{
    #region Field
    [SerializeField] private GameObject panelClaimed;
    [SerializeField] private GameObject panelNotClaimed;
    [SerializeField] private TextMeshProUGUI textDay;
    [SerializeField] private TextMeshProUGUI textGold;

    [SerializeField] private Animator tickAnim;
    [SerializeField] private GameObject objTick;
    [SerializeField] private GameObject objSpecialSprite;
    [SerializeField] private GameObject objCarSprite;

    public DailyRewardInfo info;

    #endregion

    #region - Main -

    public void Init(DailyRewardInfo _info)
    {
        info = _info;
        SetUpInterface();
    }

    /// <summary>
    /// The cases run in order and can overlap: a car reward after gold clears the gold text, and
    /// the special sprite is added on top of either.
    /// </summary>
    private void SetUpInterface()
    {
        // dayNum counts from zero, so dayNum 0 shows "DAY 1".
        textDay.text = "DAY " + (info.dayNum+1);

        // CASE : GOLD
        if (info.gold > 0) InitGold();

        // CASE : CAR
        if (!string.IsNullOrEmpty(info.carName)) InitCar();

        // CASE : SPECIAL REWARD
        if (info.isSpecial) InitSpecial();
    }

    private void InitGold()
    {
        objCarSprite.SetActive(false);
        // The TextMeshPro sprite tag places sprite 0 after the amount.
        textGold.text = "+" + info.gold + "<sprite=0>";
    }

    private void InitCar()
    {
        textGold.text = string.Empty;
        objCarSprite.SetActive(true);
    }

    private void InitSpecial()
    {
        objSpecialSprite.SetActive(true);
    }

    public void SetState(bool isClaimed, bool isHaveTickAnim = false)
    {
        panelClaimed.SetActive(isClaimed);
        panelNotClaimed.SetActive(!isClaimed);

        if (isHaveTickAnim)
        {
            tickAnim.SetBool("isShow", isClaimed);
        }
        else
        {
            objTick.SetActive(isClaimed);
        }
    }


    #endregion
}
