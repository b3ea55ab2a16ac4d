/*
 * Shared static tuning values for the game: the default car id, spawn and reward amounts, car
 * prices, star gold and ratios, and a continue timer.
 */
using UnityEngine;

public static class Constant {
    /// <summary>
    /// When no purchase has been saved, the skin holder treats this id as the first bought car.
    /// </summary>
    public static string DEFAULT_CAR = "12";
    public static float DIAMOND_SPAWN_RATIO = 0.25f;
    public static int COUNTING_AFTER_REVIVE = 3;
    public static string RATING_URL = "https://play.google.com/store/apps/details?id=com.example.driftcar";
    public static string MOREGAME_URL = "https://play.google.com/store/apps/developer?id=Example+Studio";
    public static int REWARD_VIDEO_BONUS = 50;



    public static int MONEY_UNLOCK_CAR = 1250;
    public static int MONEY_RANDOM_CAR = 1000;


    public static int GOLD_ONE_STARS = 20;
    public static int GOLD_TWO_STARS = 40;
    public static int GOLD_THREE_STARS = 60;

    public static float THREE_STAR_RATIO = 0.6f;
    public static float TWO_STAR_RATIO = 0.3f;

    public static float CONTINUES_TIME = 5f;
}
