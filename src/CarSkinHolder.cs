/*
 * Builds an id-to-sprite map from a serialized list of car skins and reads bought car ids from a
 * comma-separated PlayerPrefs string, which the unlock check compares against the number of known
 * skins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CarSkinInfo {
    public string id;
    public Sprite sprite;
}

public class CarSkinHolder : Singleton<CarSkinHolder> {

    [SerializeField]
    List<CarSkinInfo> infos = new List<CarSkinInfo>();

    Dictionary<string, Sprite> carSkinMap = new Dictionary<string, Sprite>();
    List<string> boughtItems = new List<string>();

    protected override void AwakeEx() {
        // A later entry with the same id overwrites an earlier one, so the map holds one sprite
        // per distinct id.
        infos.ForEach(c => carSkinMap[c.id] = c.sprite);
    }

    /// <summary>
    /// An unknown id returns null instead of throwing, because the lookup exception is caught.
    /// </summary>
    public Sprite GetCardSkinOf(string id) {
        try {
            return carSkinMap[id];
        } catch (Exception) {
            return null;
        }
    }

    /// <summary>
    /// Compares counts only, leaving out the empty entry after the last comma, so duplicates or
    /// unknown ids in the saved list can report all cars as unlocked.
    /// </summary>
    public bool IsAllCarUnlocked() {
        return GetBoughtItemsNames().FindAll(id => id != string.Empty).Count >= carSkinMap.Keys.Count;
    }
    string savedString = string.Empty;
    public static string boughtShopItemsPlayerPrefString = "BOUGHTITEMS";

    public List<string> GetBoughtItemsNames() {
        List<string> itemNames = new List<string>();
        // With nothing saved, the default car id plus a trailing comma is used, so Split gives
        // that id and an empty string.
        string boughtItemsString = PlayerPrefs.GetString(boughtShopItemsPlayerPrefString, Constant.DEFAULT_CAR + ",");
        if (savedString.Equals(boughtItemsString)) {
            return boughtItems;
        }

        var items = boughtItemsString.Split(',');
        foreach (var item in items) {
            itemNames.Add(item);
        }
        // The shared boughtItems list is refilled with the same entries, while the caller receives
        // a separate list.
        boughtItems.Clear();
        boughtItems.AddRange(itemNames);
        return itemNames;
    }
}
