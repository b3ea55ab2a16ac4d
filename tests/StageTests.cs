/*
 * Stage mode is tested from the stage list through a driven run to the end screen, along with the
 * star, gold, unlock and paging rules behind it. Driven runs press and release Input around each
 * sling point until the WIN_STAGE state, while rule tests call StageManager and GUIManager
 * directly and then read the shown objects. The stage list is read through Page, which reads the
 * private stageItems of the single scroll view page, and progress is checked again after a restart
 * with kept preferences.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StageTests
{
    static Car car => Car.Instance;
    static StageManager stages => StageManager.Instance;

    /// <summary>
    /// Holds the press until the car has turned at least 85 degrees from its starting heading, with
    /// DeltaAngle handling wraparound (350 to 75 counts as 85), then waits until the sling point is
    /// out of reach so one point is not slung twice; each wait gives up after 3 seconds.
    /// </summary>
    static void Sling()
    {
        float heading = car.transform.eulerAngles.z;
        Input.Press();
        TestScene.Until(() => Mathf.Abs(Mathf.DeltaAngle(heading, car.transform.eulerAngles.z)) >= 85f, 3f);
        Input.Release();
        TestScene.Until(() => !TestScene.SlingPointInReach(), 3f);
    }

    /// <summary>
    /// One second of engine time lets the list settle, Single asserts it holds exactly one page,
    /// and that page's buttons are read from its private stageItems field.
    /// </summary>
    static StageScrollView_Item_Item[] Page()
    {
        Engine.Run(1f);
        var page = TestScene.Find("StageScrollView").GetComponent<StageScrollView>().itemInfoList.Single().item;
        return TestScene.Get<StageScrollView_Item_Item[]>(page, "stageItems");
    }

    /// <summary>
    /// Only active buttons count, so the hidden slots of a partial page are left out.
    /// </summary>
    static string[] ShownStages(StageScrollView_Item_Item[] page) =>
        page.Where(b => b.gameObject.activeSelf).Select(b => b.stageText.text).ToArray();

    /// <summary>
    /// The sprite name encodes the star count, such as "stars_2".
    /// </summary>
    static string Stars(StageScrollView_Item_Item b) => b.stars.starSprite.sprite.name;

    [Fact]
    public void Stage1FromTheListIsDrivenToItsFinishAndTheEndScreenThenNextPlaysStage2()
    {
        TestScene.StartAtHome();
        Assert.True(Program.Click("Stage", "OnTouch_StageButton"));
        Assert.True(Program.Click("StageButton1", "OnTouchItem"));
        TestScene.Frames(3);
        Assert.Equal(GameType.STAGE, GameplayController.instance.GetGameType());
        Assert.True(Program.Click("Play", "OnPlayButtonClick"));
        Assert.True(Program.Click("TapToStart", "OnClickPlay"));
        Assert.Equal("STAGE 1", TestScene.Find("StageLabel").GetComponent<Text>().text);

        int gems = 0, slings = 0;
        // Each check slings whenever a point is in reach and counts it, and keeps the balance from
        // before the win so the reward can be measured; the run must win within 60 seconds.
        TestScene.Until(() =>
        {
            if (GameplayController.instance.state == states.WIN_STAGE) return true;
            if (TestScene.SlingPointInReach()) { Sling(); slings++; }
            gems = ScoreHandler.instance.specialPoints;
            return false;
        }, 60f);
        // A clean run needs one sling per road turn.
        Assert.Equal(stages.GetRoadTurnOfThisStage(), slings);
        Assert.True(car.GetComponent<Rigidbody2D>().velocity.magnitude <= 0.5f);
        Assert.True(TestScene.Get<ParticleSystem>(EffectWinStageController.Instance, "parWin").isPlaying);
        Assert.True(TestScene.Shown("WinPanel"));
        Assert.Equal("stars_3", TestScene.Find("EndStarsImage").GetComponent<Image>().sprite.name);
        Assert.Equal(Constant.GOLD_THREE_STARS.ToString(), TestScene.Find("GoldReward").GetComponent<Text>().text);
        Assert.Equal(gems + Constant.GOLD_THREE_STARS, ScoreHandler.instance.specialPoints);
        // Passing stage 1 must unlock stage 2 and record 3 stars for stage 1.
        Assert.Equal(2, stages.GetHighestStage());
        Assert.Equal(3, stages.GetStarOfStage(1));

        Assert.True(Program.Click("Next", "OnTouch_NextButton"));
        TestScene.Frames(3);
        Assert.Equal(GameType.STAGE, GameplayController.instance.GetGameType());
        Assert.Equal(2, stages.GetCurrentStage());
        Assert.True(TestScene.Shown("HomeMenu"));
    }

    [Fact]
    public void StarsComeFromThePerfectsAgainstTheTurnsAndGoldFromTheStars()
    {
        TestScene.Start();
        // Stage 7 has 10 turns; 0 or 2 perfects give 1 star, 3 and 5 give 2, and 6 give 3, while
        // StartGame resets the count so the stars drop back to 1.
        stages.SetStage(7);
        Assert.Equal(10, stages.GetRoadTurnOfThisStage());
        stages.StartGame();
        Assert.Equal(1, stages.GetStarOfThisStage());
        stages.AddPerfect(2);
        Assert.Equal(1, stages.GetStarOfThisStage());
        stages.AddPerfect(1);
        Assert.Equal(2, stages.GetStarOfThisStage());
        stages.AddPerfect(2);
        Assert.Equal(2, stages.GetStarOfThisStage());
        stages.AddPerfect(1);
        Assert.Equal(3, stages.GetStarOfThisStage());
        stages.StartGame();
        Assert.Equal(1, stages.GetStarOfThisStage());
        Assert.Equal(new[] { Constant.GOLD_ONE_STARS, Constant.GOLD_TWO_STARS, Constant.GOLD_THREE_STARS },
            new[] { 1, 2, 3 }.Select(s => stages.GetRewardGoldOfStage(s, 7)));
    }

    [Fact]
    public void WinningKeepsTheBestStarsAndUnlocksTheNextNotPastTheLastSavedAcrossStarts()
    {
        TestScene.Start();
        Assert.Equal(1, stages.GetHighestStage());
        // A worse second pass must not lower the stored 3 stars.
        stages.OnPassAStage(1, 3);
        stages.OnPassAStage(1, 1);
        Assert.Equal(3, stages.GetStarOfStage(1));
        Assert.Equal(2, stages.GetHighestStage());
        // Passing stage 14 unlocks 15, and winning 15 with no perfects records 1 star but must not
        // unlock past it, so Next is disabled.
        stages.OnPassAStage(14, 2);
        stages.SetStage(15);
        stages.StartGame();
        GameplayController.instance.SetGameType(GameType.STAGE);
        GUIManager.instance.ShowEndStage(true);
        Assert.Equal(15, stages.GetHighestStage());
        Assert.Equal(1, stages.GetStarOfStage(15));
        Assert.False(TestScene.Find("Next").GetComponent<Button>().interactable);
        Assert.True(Program.Click("Retry", "OnTouch_RetryButton"));
        TestScene.Frames(3);
        Assert.Equal((GameType.STAGE, 15), (GameplayController.instance.GetGameType(), stages.GetCurrentStage()));
        GUIManager.instance.ShowEndStage(true);
        Assert.True(Program.Click("Home", "OnTouch_HomeButton"));
        TestScene.Frames(3);
        Assert.Equal(GameType.ENDLESS, GameplayController.instance.GetGameType());

        // After a restart with kept preferences, the last page shows stages 13 to 15 with 0 stars
        // for the unplayed 13, and the background marks stage 15, the highest unlocked.
        TestScene.Start(keepPrefs: true);
        Assert.Equal(15, stages.GetHighestStage());
        Assert.Equal(3, stages.GetStarOfStage(1));
        GUIManager.instance.ShowStage();
        var page = Page();
        Assert.Equal(new[] { "13", "14", "15" }, ShownStages(page));
        Assert.Equal(new[] { "stars_0", "stars_2", "stars_1" }, page.Take(3).Select(Stars));
        Assert.True(page[2].stageBackground.gameObject.activeSelf);
    }

    [Fact]
    public void TheListShowsPagesOf12AndALastPartialPageHidesTheRestUntilThePageIsReused()
    {
        TestScene.Start();
        GUIManager.instance.ShowStage();
        var first = Page();
        // At a fresh start only stage 1's button has the background, and Left on the first page
        // keeps the same page.
        Assert.Equal(Enumerable.Range(1, 12).Select(i => i.ToString()), ShownStages(first));
        Assert.True(first[0].stageBackground.gameObject.activeSelf);
        Assert.False(first[1].stageBackground.gameObject.activeSelf);
        Assert.True(Program.Click("StageLeft", "OnTouchLeftButton"));
        Assert.Same(first, Page());

        // Fifteen stages at 12 per page leave 3 on the second page, and Right there keeps the same
        // page.
        Assert.True(Program.Click("StageRight", "OnTouchRightButton"));
        var last = Page();
        Assert.Equal(new[] { "13", "14", "15" }, ShownStages(last));
        Assert.True(Program.Click("StageRight", "OnTouchRightButton"));
        Assert.Same(last, Page());
        Assert.True(Program.Click("StageLeft", "OnTouchLeftButton"));
        Assert.Equal(12, ShownStages(Page()).Length);

        // Setting the partial page back to stages 1 to 12 must show all 12 buttons again,
        // including the ones the range of 13 to 15 hid.
        var reused = last[0].transform.parent.GetComponent<StageScrollView_Item>();
        reused.SetUp(new StageItemRange(1, 12));
        Assert.Equal(Enumerable.Range(1, 12).Select(i => i.ToString()), ShownStages(last));
    }

    [Fact]
    public void ALockedStageRefusesATouchAndTheInterstitialShowsOnlyOnTheFirstStageTouch()
    {
        TestScene.Start();
        void TouchStage1()
        {
            Assert.True(Program.Click("StageButton1", "OnTouchItem"));
            TestScene.Frames(3);
        }
        GUIManager.instance.ShowStage();
        Page();
        var level = LevelController.Instance;
        // Stage 2 is locked at a fresh start, so the touch is handled but keeps the same level,
        // the endless mode and the stage ad flag.
        Assert.True(Program.Click("StageButton2", "OnTouchItem"));
        TestScene.Frames(3);
        Assert.Same(level, LevelController.Instance);
        Assert.Equal(GameType.ENDLESS, GameplayController.instance.GetGameType());
        Assert.True(AdManager.Instance.isAbleToShowStageAd);

        // The first stage 1 touch builds a new level, shows an interstitial and clears the flag,
        // so a later touch shows none.
        string log = TestScene.Out(TouchStage1);
        Assert.NotSame(level, LevelController.Instance);
        Assert.Equal(GameType.STAGE, GameplayController.instance.GetGameType());
        Assert.Contains("showing interstitial", log);
        Assert.False(AdManager.Instance.isAbleToShowStageAd);

        level = LevelController.Instance;
        GUIManager.instance.ShowStage();
        Page();
        log = TestScene.Out(TouchStage1);
        Assert.NotSame(level, LevelController.Instance);
        Assert.DoesNotContain("showing interstitial", log);
    }
}
