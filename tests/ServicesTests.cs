/*
 * Service-side game features are tested by driving a started scene with the same click and command
 * calls a player session uses. Each test starts the scene through TestScene, acts with
 * Program.Click or Program.Run, advances time with TestScene.Frames or Engine.Run, and checks
 * shown objects, game singletons, saved preferences or captured console text. Features that only
 * print, such as URLs, vibration, ads and sharing, are checked by searching the output collected
 * by TestScene.Out. Tests that restart with keepPrefs: true check that a choice outlives a
 * restart.
 */
using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServicesTests
{
    /// <summary>
    /// Each row names the object shown while a setting is on, the one shown while it is off, the
    /// click method on the on object that turns the setting off, and the click method on the off
    /// object that turns it back on.
    /// </summary>
    static readonly (string on, string off, string turnOff, string turnOn)[] Switches =
    {
        ("SoundOn", "SoundOff", "OnSoundOnClick", "SoundOffClick"),
        ("MusicOn", "MusicOff", "OnTouch_MusicOnButton", "OnTouch_MusicOffButton"),
        ("VibrationOn", "VibrationOff", "VibOnClick", "VibOffClick"),
    };

    /// <summary>
    /// Reads and writes ScoreHandler.instance.specialPoints directly, so a test can set an exact
    /// balance without earning it.
    /// </summary>
    static int Gems { get => ScoreHandler.instance.specialPoints; set => ScoreHandler.instance.specialPoints = value; }

    /// <summary>
    /// Fails with "object.method" as the message when Program.Click reports the click was not
    /// handled, then advances one frame so the handler's effects are visible to the next check.
    /// </summary>
    static void Click(string obj, string method, string arg = null)
    {
        Assert.True(Program.Click(obj, method, arg), obj + "." + method);
        TestScene.Frames(1);
    }

    static void OpenSettings()
    {
        // The 0.4 seconds of engine time pass before the caller inspects the settings panel.
        Click("Setting", "OnTouch_SettingButton");
        Engine.Run(0.4f);
    }

    static void AssertSwitches(bool on)
    {
        foreach (var s in Switches)
        {
            Assert.Equal(on, TestScene.Shown(s.on));
            Assert.Equal(!on, TestScene.Shown(s.off));
        }
        // The music source is read from a private field named "music", and it must play exactly
        // while the switches show on.
        Assert.Equal(on, TestScene.Get<AudioSource>(SoundsManager.instance, "music").isPlaying);
    }

    /// <summary>
    /// Returns all text written while starting a run from home, waiting for the DEATH state, and
    /// running 1.1 more seconds, so callers can search it for side effects of the death.
    /// </summary>
    static string PlayToDeath() => TestScene.Out(() =>
    {
        Click("Play", "OnPlayButtonClick");
        Click("TapToStart", "OnClickPlay");
        TestScene.Until(() => GameplayController.instance.state == states.DEATH);
        Engine.Run(1.1f);
    });

    static void OpenShop()
    {
        Click("Shop", "OnShopButtonClick");
        Engine.Run(0.4f);
    }

    static string CarSpriteName() => Car.Instance.GetComponentInChildren<CarSprite>().GetComponent<SpriteRenderer>().sprite.name;

    /// <summary>
    /// Empty entries in the bought list are dropped, so only real car names are compared.
    /// </summary>
    static string[] Bought() => CarSkinHolder.Instance.GetBoughtItemsNames().Where(i => i != "").ToArray();

    [Fact]
    public void SettingsSwitchOffAndOnAndTheShownStateComesBackAtTheNextStart()
    {
        TestScene.StartAtHome();
        OpenSettings();
        AssertSwitches(true);
        foreach (var s in Switches) Click(s.on, s.turnOff);
        AssertSwitches(false);
        // Restarting with the saved preferences shows whether the off state was stored, not merely
        // shown.
        TestScene.Start(keepPrefs: true);
        OpenSettings();
        AssertSwitches(false);
        foreach (var s in Switches) Click(s.off, s.turnOn);
        TestScene.Start(keepPrefs: true);
        OpenSettings();
        AssertSwitches(true);
    }

    [Fact]
    public void ADeathVibratesOnlyWhileVibrationIsOn()
    {
        TestScene.StartAtHome();
        // Vibration is on after a fresh start, so the first death must vibrate.
        Assert.Contains("Handheld.Vibrate", PlayToDeath());
        TestScene.StartAtHome();
        OpenSettings();
        Click("VibrationOn", "VibOnClick");
        Assert.DoesNotContain("Handheld.Vibrate", PlayToDeath());
    }

    [Fact]
    public void RateMoreGamesAndStoreOpenTheirAddressesShareHandsItsMessageAndTheFpsLabelShows()
    {
        TestScene.StartAtHome();
        string store = TestScene.Find("RateStore").GetComponent<RateManager>().androidAppStoreUrl;
        string[] lines = TestScene.Out(() =>
        {
            Program.Run("click", "Rate", "OnTouch_RateGameButton");
            Program.Run("click", "MoreGames", "OnTouch_MoreGameButton");
            Program.Run("click", "RateStore", "rateGame");
            Program.Run("click", "Share", "share");
            Program.Run("show");
        }).Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
        Assert.Equal(new[] { Constant.RATING_URL, Constant.MOREGAME_URL, store },
            lines.Where(l => l.StartsWith("Application.OpenURL: ")).Select(l => l.Substring(21)));
        Assert.Contains("NativeShare: sharing a screenshot with the text: " + ShareManager.instance.shareMessage, lines);
        // Matches a label such as "16.7 ms (60 fps)" printed by the show command.
        Assert.Contains(lines, l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^label: \d+\.\d ms \(\d+ fps\)$"));
    }

    [Fact]
    public void TheThirdFinishedRunAsksForARatingAndOkOpensTheRatingAddress()
    {
        TestScene.StartAtHome();
        // The loop runs twice (run 1 and 2), so the first two finished runs must not ask for a
        // rating.
        for (int run = 1; run < 3; run++)
        {
            PlayToDeath();
            Assert.False(TestScene.Shown("PopupYesNo"));
            Click("Reload", "OnClickReload");
            TestScene.Frames(2);
        }
        PlayToDeath();
        Assert.True(TestScene.Shown("PopupYesNo"));
        Assert.Contains("Application.OpenURL: " + Constant.RATING_URL, TestScene.Out(() => Click("PopupOK", "OnClick_OK")));
        Assert.False(TestScene.Shown("PopupYesNo"));
        Assert.True(GameplayController.instance.IsAlreadyRated);
    }

    [Fact]
    public void CancelAsksAgainThreeChecksLaterWhileOkEndsTheAskingForGood()
    {
        TestScene.Start();
        void Checks(int n, bool asksLast)
        {
            for (int i = 1; i <= n; i++)
            {
                // Checks(n, asksLast) calls the check n times and expects the popup hidden after
                // every call but the last, which shows it only when asksLast is true; Checks(3,
                // true) expects hidden, hidden, shown.
                GameplayController.instance.CheckToShowRating();
                Assert.Equal(asksLast && i == n, TestScene.Shown("PopupYesNo"));
            }
        }
        Checks(3, true);
        // Cancel opens no URL and leaves the game unrated, so three more checks must ask again.
        Assert.DoesNotContain("OpenURL", TestScene.Out(() => Click("PopupCancel", "OnClick_Cancel")));
        Assert.False(GameplayController.instance.IsAlreadyRated);
        Checks(3, true);
        Click("PopupOK", "OnClick_OK");
        // After OK, six checks never ask, and the next start with kept preferences still never
        // asks, so the rated state is saved.
        Checks(6, false);
        TestScene.Start(keepPrefs: true);
        Checks(3, false);
    }

    [Fact]
    public void TheShopUnlocksARandomCarForItsPriceAndPickingItChangesTheCarNowAndAtTheNextStart()
    {
        TestScene.StartAtHome();
        // The balance is exactly one price, so a successful unlock must leave 0.
        Gems = Constant.MONEY_RANDOM_CAR;
        OpenShop();
        Assert.True(TestScene.Find("ShopCamera").GetComponent<Camera>().enabled);
        foreach (ShopItem item in TestScene.Find("ShopItems").GetComponentsInChildren<ShopItem>())
            Assert.Equal("car_" + item.id, item.sprite.sprite.name);
        Click("RandomUnlock", "OnTouch_RandomUnlockButton");
        Assert.Equal(0, Gems);
        // Removing the default car must leave exactly one name, the unlocked car, whose id also
        // names its shop object "Car" + id.
        string id = Assert.Single(Bought().Except(new[] { Constant.DEFAULT_CAR }));
        Click("Car" + id, "OnTouchItem");
        Assert.Equal("car_" + id, CarSpriteName());
        TestScene.Start(keepPrefs: true);
        Assert.Equal("car_" + id, CarSpriteName());
    }

    [Fact]
    public void ALockedCarIsNotPickedTheRandomCarNeedsItsPriceAndALockedCarLeft()
    {
        TestScene.StartAtHome();
        OpenShop();
        // Car13 is locked at a fresh start, so touching it must keep the default sprite and save
        // no chosen car.
        Click("Car13", "OnTouchItem");
        Assert.Equal("car_" + Constant.DEFAULT_CAR, CarSpriteName());
        Assert.Equal("", PlayerPrefs.GetString(ShopHandler.shopItemToUsePlayerPrefString, ""));
        // One gem short of the price: the unlock must neither spend nor add a car.
        Gems = Constant.MONEY_RANDOM_CAR - 1;
        Click("RandomUnlock", "OnTouch_RandomUnlockButton");
        Assert.Equal(Constant.MONEY_RANDOM_CAR - 1, Gems);
        Assert.Equal(new[] { Constant.DEFAULT_CAR }, Bought());
        // With 5 prices and 5 presses, the balance ends at one price, so only 4 unlocks were paid;
        // 5 distinct bought names are the default car plus those 4, and the fifth press is refused
        // for lack of a locked car.
        Gems = 5 * Constant.MONEY_RANDOM_CAR;
        for (int i = 0; i < 5; i++) Click("RandomUnlock", "OnTouch_RandomUnlockButton");
        Assert.Equal(Constant.MONEY_RANDOM_CAR, Gems);
        Assert.Equal(5, Bought().Distinct().Count());
    }

    [Fact]
    public void TheShopNoticeShowsOnlyWhenARandomCarIsAffordableAndACarIsStillLocked()
    {
        TestScene.StartAtHome();
        Assert.False(TestScene.Shown("ShopNotice"));
        Gems = Constant.MONEY_RANDOM_CAR;
        OpenShop();
        Click("ShopBack", "OnTouch_BackButton");
        Engine.Run(0.4f);
        Assert.True(TestScene.Shown("ShopNotice"));
        // With 5 prices, 3 unlocks leave 2 prices and one locked car, so the notice stays; the
        // fourth unlock leaves one price but no locked car, so it goes.
        Gems = 5 * Constant.MONEY_RANDOM_CAR;
        OpenShop();
        for (int i = 0; i < 3; i++) Click("RandomUnlock", "OnTouch_RandomUnlockButton");
        Click("ShopBack", "OnTouch_BackButton");
        Engine.Run(0.4f);
        Assert.True(TestScene.Shown("ShopNotice"), "one car is still locked");
        OpenShop();
        Click("RandomUnlock", "OnTouch_RandomUnlockButton");
        Click("ShopBack", "OnTouch_BackButton");
        Engine.Run(0.4f);
        Assert.Equal(Constant.MONEY_RANDOM_CAR, Gems);
        Assert.False(TestScene.Shown("ShopNotice"));
    }

    [Fact]
    public void TheCoinsButtonPlaysTheVideoAroundAPauseAddsItsCoinsThenRefusesASecondPress()
    {
        TestScene.StartAtHome();
        int before = Gems;
        string log = TestScene.Out(() => Click("FreeGems", "OnClick"));
        // (?s) lets . span lines, so the banner must be hidden before the reward video and shown
        // again after it.
        Assert.Matches(@"(?s)banner \S+ hidden.*showing reward video.*banner \S+ shown", log);
        Assert.Equal(before + Constant.REWARD_VIDEO_BONUS, Gems);
        // The second press is not handled at all and adds nothing.
        Assert.False(Program.Click("FreeGems", "OnClick"));
        Assert.Equal(before + Constant.REWARD_VIDEO_BONUS, Gems);
    }

    [Fact]
    public void PauseStopsTheGameContinueResumesItAndTheTutorialOpensAndCloses()
    {
        TestScene.StartPlaying();
        Click("Pause", "OnPauseButtonClick");
        Assert.True(TestScene.Shown("PausePanel"));
        float y = Car.Instance.transform.position.y;
        // Twenty paused frames must leave the car's height unchanged, and twenty frames after
        // Continue must raise it by more than one unit.
        TestScene.Frames(20);
        Assert.Equal(y, Car.Instance.transform.position.y);
        Click("Continue", "OnTouch_ContinueButton");
        Assert.False(TestScene.Shown("PausePanel"));
        TestScene.Frames(20);
        Assert.True(Car.Instance.transform.position.y > y + 1f);
        Click("Tutorial", "OnTutorialButtonClick");
        Assert.True(TestScene.Shown("TutorialPanel"));
        // The "false" argument is handed to SetActive on the panel object.
        Click("TutorialPanel", "SetActive", "false");
        Assert.False(TestScene.Shown("TutorialPanel"));
    }

    [Fact]
    public void TheBackgroundSchedulesTheRemindersAndHidesTheBannerComingBackUndoesBoth()
    {
        TestScene.Start();
        var push = PushNotificationManager.Instance;
        // The "pause" command must hide the banner and schedule one reminder per entry in
        // notiTime.
        string log = TestScene.Out(() => Program.Run("pause"));
        Assert.Contains("hidden", log);
        Assert.Equal(push.notiTime.Count, NotificationManager.Scheduled.Count);
        for (int i = 0; i < push.notiTime.Count; i++)
        {
            Assert.Contains(NotificationManager.Scheduled[i].Message, push.notiText);
            // Each delay must be the configured hours in seconds or up to one second less; 24
            // hours allows 86399 to 86400.
            Assert.InRange(NotificationManager.Scheduled[i].Delay.TotalSeconds, push.notiTime[i] * 3600 - 1, push.notiTime[i] * 3600);
        }
        log = TestScene.Out(() => Program.Run("resume"));
        Assert.Matches(@"banner \S+ shown", log);
        // Resuming must show the banner and cancel every scheduled reminder.
        Assert.Empty(NotificationManager.Scheduled);
    }

    [Fact]
    public void APopupMessageShowsItsTextAndRunsOnlyItsOwnCallbackOnDismiss()
    {
        TestScene.Start();
        var popup = Engine.Objects.Single(o => o.name == "PopupMessage").GetComponent<PopupMessage>();
        int dismissed = 0;
        popup.gameObject.SetActive(true); // the caller wakes it, as PopupManager does its yes/no popup
        popup.SetUp("Saved!", "FINE", () => dismissed++);
        popup.Show();
        Assert.Equal("Saved!", TestScene.Find("PopupMessageContent").GetComponent<Text>().text);
        Assert.Equal("FINE", TestScene.Find("PopupDismiss").GetComponent<Text>().text);
        Click("PopupDismiss", "OnClick_Dismiss");
        Assert.False(TestScene.Shown("PopupMessage"));
        Assert.Equal(1, dismissed);
        // A setup without a callback must not rerun the earlier one, so the count stays 1.
        popup.SetUp("Again");
        popup.Show();
        Click("PopupDismiss", "OnClick_Dismiss");
        Assert.Equal(1, dismissed);
    }

    [Fact]
    public void SerializerGivesBackSavedDataAndNullForAMissingFileOrARefusedType()
    {
        // A fresh Guid gives each run its own save name, so files from earlier runs cannot be
        // loaded.
        string name = "services-" + Guid.NewGuid();
        Serializer.Save(name, new ScoreHandlerData { score = 42, highScoreScoredInThisSession = true });
        ScoreHandlerData back = Serializer.Load<ScoreHandlerData>(name);
        Assert.Equal(42, back.score);
        Assert.True(back.highScoreScoredInThisSession);
        Assert.Null(Serializer.Load<ScoreHandlerData>(name + "-missing"));
        // An ArrayList saved under another name must load as null, with a "not allowed" message in
        // the output.
        Serializer.Save(name + "-other", new System.Collections.ArrayList { 1 });
        string log = TestScene.Out(() => Assert.Null(Serializer.Load<ScoreHandlerData>(name + "-other")));
        Assert.Contains("not allowed", log);
    }
}
