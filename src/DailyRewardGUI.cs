/*
 * Shows the daily reward panel. On Show it hides both buttons, rebuilds one pooled row for each
 * entry from DailyRewardManager.GetDailyInfos, and marks days before the current one as already
 * claimed. A coroutine then does one of two things. If a reward is pending, it highlights the day
 * to claim and reveals the claim button after two one-second waits. If none is pending, it reveals
 * the close button at once. The main button handler either closes to the home menu or grants the
 * highlighted row's gold or car and calls DailyRewardManager.Claim. claimedItem is the state
 * shared between the coroutine and the handler, so a claim does nothing until the coroutine has
 * set it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardGUI : UIFadeAnimate
{
	public static string boughtShopItemsPlayerPrefString = "BOUGHTITEMS";
	
    public static string shopItemToUsePlayerPrefString = "SHOPITEMTOUSE";

    [SerializeField] private GameObject objClaimButton;
    [SerializeField] private GameObject objCloseButton;
    [SerializeField] private GameObject prefabItem;
    [SerializeField] private Transform transItemContainer;
    [SerializeField] private Transform transPoolContainer;
    private SimplePool<UIDailyRewardItem> itemPool;

    private UIDailyRewardItem claimedItem;

    private void Awake()
    {
        itemPool = new SimplePool<UIDailyRewardItem>(prefabItem, transPoolContainer);
    }

    public override void Show(Action callback = null)
    {
        base.Show(callback);

        Init();
    }

    private void Init()
    {
        InitButtons();
        InitSrollView();
    }

    private void InitButtons()
    {
        objClaimButton.SetActive(false);
        objCloseButton.SetActive(false);
    }

    private void InitSrollView()
    {
        // Clears the rows of a previous Show before new ones are popped, so rows from repeated
        // showings do not pile up.
        itemPool.RemoveAllObjects();

        int currentDay = DailyRewardManager.Instance.DayOfReward;

        bool hasReward = DailyRewardManager.Instance.HasReward;

        // A pending reward lowers the day by one so that its own row is not drawn as claimed. For
        // example, DayOfReward 3 with a reward pending gives currentDay 2: rows with dayNum below
        // 2 show as claimed, and the coroutine targets day 3.
        currentDay -= hasReward ? 1 : 0;

        DailyRewardManager.Instance.GetDailyInfos().ForEach(i =>
        {
            var item = itemPool.PopFromPool();

            item.transform.SetParent(transItemContainer);

            item.Init(i);
            item.SetState(i.dayNum < currentDay, false);
        });

        // Reset here so a row from an earlier showing cannot be claimed before the coroutine picks
        // the new one.
        claimedItem = null;

        StartCoroutine(C_StartActiveDay(currentDay + 1));
    }

    /// <summary>
    /// Linear search over the pooled rows by dayNum; returns null when no row has that day, which
    /// leaves claimedItem null.
    /// </summary>
    private UIDailyRewardItem GetItemOfDay(int day)
    {
        foreach(var item in itemPool.GetObjectList())
        {
            if(item.info.dayNum == day)
            {
                return item;
            }
        }

        return null;
    }

    IEnumerator C_StartActiveDay(int day)
    {
        // HasReward is read again after InitSrollView, and the day argument is used only in this
        // branch.
        if (DailyRewardManager.Instance.HasReward)
        {
            yield return new WaitForSeconds(1);

            claimedItem = GetItemOfDay(day);

            if (claimedItem != null)
            {
                claimedItem.SetState(true, true);
            }

            yield return new WaitForSeconds(1);

            objClaimButton.SetActive(true);
        }
        else
        {
            objClaimButton.SetActive(false);
            objCloseButton.SetActive(true);
        }
    }

    public void OnTouch_MainButton()
    {
        if (!DailyRewardManager.Instance.HasReward)
        {
            Hide();

            GUIManager.instance.ShowHomeMenuGUI();

            return;
        }

        if (claimedItem == null)
        {
            return;
        }

        var gold = claimedItem.info.gold;

        // A row with zero gold and a car name grants the car. Any other row, including one with
        // both gold and a car, adds its gold to specialPoints instead.
        if (gold == 0 && !string.IsNullOrEmpty(claimedItem.info.carName))
        {
            // When the key is missing, the list starts with the default car followed by a comma,
            // so every entry ends with a comma.
            var itemsBoughtString = PlayerPrefs.GetString(boughtShopItemsPlayerPrefString, Constant.DEFAULT_CAR + ",");

            // Bought cars are kept as a comma-separated string, and a name already in the list is
            // not appended again.
            if (!CarSkinHolder.Instance.GetBoughtItemsNames().Contains(claimedItem.info.carName))
            {
                itemsBoughtString = itemsBoughtString + claimedItem.info.carName + ",";

                PlayerPrefs.SetString(boughtShopItemsPlayerPrefString, itemsBoughtString);
            }
        }
        else
        {
            ScoreHandler.instance.specialPoints += gold;
        }

        // Claim runs only after the reward has been granted, on both the car and the gold branch.
        DailyRewardManager.Instance.Claim();

        // Here the panel is switched off directly, while the no-reward branch goes through Hide.
        gameObject.SetActive(false);

        GUIManager.instance.ShowHomeMenuGUI();
    }
}
