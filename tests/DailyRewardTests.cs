using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class DailyRewardTests
{
    static DailyRewardManager Manager => DailyRewardManager.Instance;
    static int Gems => ScoreHandler.instance.specialPoints;

    // A new start with the saved last opening, streak start and day index.
    static void StartWith(DateTime last, DateTime first, int day, string bought = null)
    {
        // Wipe every key first so nothing saved by an earlier test leaks into this start.
        PlayerPrefs.DeleteAll();
        // Dates are kept as the text of DateTime.ToBinary, the same form Saved reads back.
        PlayerPrefs.SetString("lastOpen", last.ToBinary().ToString());
        PlayerPrefs.SetString("firstOpen", first.ToBinary().ToString());
        PlayerPrefs.SetInt("dayOfReward", day);
        if (bought != null) PlayerPrefs.SetString("BOUGHTITEMS", bought);
        // keepPrefs so the new start reads the values just written instead of a fresh save.
        TestScene.Start(keepPrefs: true);
    }

    static DateTime DaysBack(int n) => DateTime.Now.AddDays(-n);

    static DateTime Saved(string key) => DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(key)));

    /// <summary>
    /// Starts a scene only to learn the list length; StartWith then wipes what this start saved.
    /// </summary>
    static int CountFromScene()
    {
        TestScene.Start();
        return Manager.GetDailyInfos().Count;
    }

    /// <summary>
    /// Only active objects count, so tiles of a hidden panel are left out.
    /// </summary>
    static UIDailyRewardItem[] Tiles() => Engine.Objects.Where(o => o.activeInHierarchy)
        .Select(o => o.GetComponent<UIDailyRewardItem>()).Where(t => t != null).ToArray();

    static bool Ticked(int day)
    {
        Transform t = Tiles().Single(i => i.info.dayNum == day).transform;
        // A tick needs both the Claimed marker shown and the Tick animator's isShow set.
        return t.Find("Claimed").gameObject.activeSelf && t.Find("Tick").GetComponent<Animator>().GetBool("isShow");
    }

    static void Claim()
    {
        Assert.True(Program.Click("ClaimReward", "OnTouch_MainButton"));
        // 0.4 s lets the panel's close finish before the menus are checked.
        Engine.Run(0.4f);
        Assert.True(TestScene.Shown("HomeMenu"));
        Assert.False(TestScene.Shown("DailyReward"));
    }

    [Fact]
    public void FirstStartShowsTheTilesThenClaimAddsDayOneGoldAndGoesHome()
    {
        TestScene.Start();
        Assert.True(TestScene.Shown("DailyReward"));
        Assert.False(TestScene.Shown("HomeMenu"));
        var days = Manager.GetDailyInfos();
        Assert.Equal(days.Select(d => "DAY " + (d.dayNum + 1)),
            Tiles().Select(t => t.transform.Find("DayText").GetComponent<TextMeshProUGUI>().text));
        // The car icon shows exactly on the days that name a car.
        Assert.All(Tiles(), t => Assert.Equal(!string.IsNullOrEmpty(t.info.carName), t.transform.Find("CarIcon").gameObject.activeSelf));

        // The tick lands within about a second, and the claim button only after a second more; the
        // other tests wait 2.1 s for both.
        Engine.Run(1.1f);
        Assert.True(Ticked(0));
        Assert.False(TestScene.Shown("ClaimReward"));
        Engine.Run(1f);
        Assert.True(TestScene.Shown("ClaimReward"));
        Assert.False(TestScene.Shown("CloseReward"));

        int gems = Gems;
        Claim();
        Assert.Equal(gems + days[0].gold, Gems);
    }

    [Fact]
    public void OnTheNextDayTheNextTileIsTickedAndItsGoldOrCarIsGiven()
    {
        // Last opened yesterday, streak begun yesterday, day index 1: the second tile is due.
        StartWith(DaysBack(1), DaysBack(1), 1);
        Assert.True(Manager.HasReward);
        Assert.True(TestScene.Shown("DailyReward"));
        Engine.Run(2.1f);
        Assert.True(Ticked(1));
        Assert.False(Ticked(0) || Ticked(2));
        var days = Manager.GetDailyInfos();
        int gems = Gems;
        Claim();
        Assert.Equal(gems + days[1].gold, Gems);
        Assert.Equal(2, Manager.DayOfReward);
        Assert.Equal(2, PlayerPrefs.GetInt("dayOfReward", 0));
        Assert.Equal(DateTime.Now.Date, Saved("lastOpen").Date);
        Assert.Equal(DaysBack(1).Date, Saved("firstOpen").Date);

        // A car day: the car joins the bought cars (once), the gems stay.
        int car = days.FindIndex(d => d.gold == 0 && !string.IsNullOrEmpty(d.carName));
        string owned = Constant.DEFAULT_CAR + "," + days[car].carName + ",";
        // The car is already owned, so the claim adds no gems and leaves the bought list
        // unchanged.
        StartWith(DaysBack(1), DaysBack(car), car, owned);
        Engine.Run(2.1f);
        Assert.True(Ticked(car));
        gems = Gems;
        Claim();
        Assert.Equal(gems, Gems);
        Assert.Equal(owned, PlayerPrefs.GetString("BOUGHTITEMS"));

        StartWith(DaysBack(1), DaysBack(car), car);
        Engine.Run(2.1f);
        Claim();
        var bought = CarSkinHolder.Instance.GetBoughtItemsNames();
        Assert.Contains(days[car].carName, bought);
        Assert.Contains(Constant.DEFAULT_CAR, bought);

        // An owned id that holds the car's id in it is another car.
        StartWith(DaysBack(1), DaysBack(car), car, Constant.DEFAULT_CAR + ",1" + days[car].carName + ",");
        Engine.Run(2.1f);
        Claim();
        Assert.Contains(days[car].carName, CarSkinHolder.Instance.GetBoughtItemsNames());
    }

    [Fact]
    public void TheSameDayGivesNoRewardAndTheDailyButtonOnlyCloses()
    {
        TestScene.Start();
        // A restart before claiming keeps the same reward on offer.
        TestScene.Start(keepPrefs: true);
        Assert.True(Manager.HasReward, "an unclaimed reward is offered again");
        Engine.Run(2.1f);
        Claim();
        int gems = Gems;

        TestScene.Start(keepPrefs: true);
        Assert.False(Manager.HasReward);
        Assert.True(TestScene.Shown("HomeMenu"));
        Assert.False(TestScene.Shown("DailyReward"));
        for (int i = 0; i < 2; i++)
        {
            Assert.True(Program.Click("Daily", "OnDailyRewardClick"));
            Engine.Run(2.1f);
            Assert.Equal(Manager.GetDailyInfos().Count, Tiles().Length);
            Assert.False(TestScene.Shown("ClaimReward"));
            Assert.True(TestScene.Shown("CloseReward"));
            // Only viewing the tiles ticks nothing new.
            Assert.False(Ticked(1));
            Assert.True(Program.Click("CloseReward", "OnTouch_MainButton"));
            Engine.Run(0.4f);
            Assert.True(TestScene.Shown("HomeMenu"));
            Assert.False(TestScene.Shown("DailyReward"));
        }
        Assert.Equal(gems, Gems);
        Assert.Equal(1, Manager.DayOfReward);
    }

    [Fact]
    public void AMissedDayGivesNoRewardAndRestartsTheStreak()
    {
        StartWith(DaysBack(2), DaysBack(2), 2);
        Assert.False(Manager.HasReward);
        Assert.True(TestScene.Shown("HomeMenu"));
        Assert.False(TestScene.Shown("DailyReward"));

        // The streak starts again from today (kept in memory; progress is saved only on a claim).
        Assert.Equal(DateTime.Now.Date, DateTime.FromBinary(TestScene.Get<long>(Manager, "_firstOpen")).Date);
    }

    [Fact]
    public void ALastOpeningInThePreviousYearRewardsOnlyOnTheFirstOfJanuary()
    {
        DateTime now = DateTime.Now;
        // Last opened on 31 December of last year: a reward is due only when today is day 1 of the
        // year.
        StartWith(new DateTime(now.Year - 1, 12, 31, 12, 0, 0, DateTimeKind.Local), DaysBack(1), 1);
        Assert.Equal(now.DayOfYear == 1, Manager.HasReward);

        StartWith(now.AddDays(1), DaysBack(1), 1);
        Assert.False(Manager.HasReward, "a last opening after today (clock set back) gives nothing");
    }

    [Fact]
    public void AStreakAsLongAsTheListGivesNoMoreReward()
    {
        int n = CountFromScene();
        // Streak begun n days ago with index n - 1: every entry is used, nothing is left to give.
        StartWith(DaysBack(1), DaysBack(n), n - 1);
        Assert.False(Manager.HasReward);
        Assert.True(TestScene.Shown("HomeMenu"));
        Assert.False(TestScene.Shown("DailyReward"));
    }

    [Fact]
    public void ClaimingTheLastDayKeepsTheDayIndexOnTheLastEntry()
    {
        int n = CountFromScene();
        // Begun n - 1 days ago, so the last entry is due; after the claim the index stays at n - 1
        // rather than moving to n.
        StartWith(DaysBack(1), DaysBack(n - 1), n - 1);
        Assert.True(Manager.HasReward);
        Engine.Run(2.1f);
        Assert.True(Ticked(n - 1));
        int gems = Gems;
        Claim();
        Assert.Equal(gems + Manager.GetDailyInfos()[n - 1].gold, Gems);
        Assert.Equal(n - 1, Manager.DayOfReward);
        Assert.Equal(n - 1, PlayerPrefs.GetInt("dayOfReward", 0));
    }
}
