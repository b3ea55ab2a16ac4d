using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The shop screen: picks an owned car and unlocks a random locked one for gems. Its camera is on
/// while the screen shows.
/// </summary>
public class ShopHandler : UIFadeAnimate
{
    public static string shopItemToUsePlayerPrefString = "SHOPITEMTOUSE";

    public static event Action<ShopItem> OnChangePickedItem;

    [SerializeField] private ShopItemContainer itemContainer;
    [SerializeField] private ShopCamera shopCamera;

    public override void Show(Action callback = null)
    {
        base.Show(callback);
        shopCamera.CameraActive(true);
    }

    /// <summary>
    /// An owned car is saved as the one to use and announced; a locked one does nothing.
    /// </summary>
    public static void PickItem(ShopItem item)
    {
        if (!CarSkinHolder.Instance.GetBoughtItemsNames().Contains(item.id))
        {
            return;
        }

        PlayerPrefs.SetString(shopItemToUsePlayerPrefString, item.id);
        if (OnChangePickedItem != null)
        {
            OnChangePickedItem(item);
        }
    }

    /// <summary>
    /// For MONEY_RANDOM_CAR gems, one of the locked cars, drawn at random, is bought.
    /// </summary>
    public void OnTouch_RandomUnlockButton()
    {
        List<string> bought = CarSkinHolder.Instance.GetBoughtItemsNames();
        var locked = itemContainer.GetComponentsInChildren<ShopItem>(true).Where(i => !bought.Contains(i.id)).ToList();
        if (locked.Count == 0 || ScoreHandler.instance.specialPoints < Constant.MONEY_RANDOM_CAR)
        {
            return;
        }

        var item = locked[UnityEngine.Random.Range(0, locked.Count)];
        string key = CarSkinHolder.boughtShopItemsPlayerPrefString;
        // Same comma-ended list, and the same default, that CarSkinHolder reads.
        PlayerPrefs.SetString(key, PlayerPrefs.GetString(key, Constant.DEFAULT_CAR + ",") + item.id + ",");
        ScoreHandler.instance.specialPoints -= Constant.MONEY_RANDOM_CAR;
    }

    public void OnTouch_BackButton()
    {
        shopCamera.CameraActive(false);
        Hide();
        GUIManager.instance.ShowHomeMenuGUI();
    }
}
