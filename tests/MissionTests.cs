/*
 * Checks mission progress, claiming, skipping, on-screen rows and what survives a restart, through
 * MissionsManager's singleton and the mission screen. The helpers open the screen through the
 * Challenge click, force a mission to completion by reporting its own target and read a row's
 * state as text. Missions are expected to run one at a time in list order, each taking reports
 * only for its own type.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MissionTests
{
    /// <summary>
    /// Both aliases re-read the singleton, so they follow the scene of the latest start.
    /// </summary>
    static MissionsManager M => MissionsManager.Instance;
    static List<BaseMission> Missions => MissionsManager.Instance.Missions;

    static void OpenMissions()
    {
        Assert.True(Program.Click("Challenge", "OnChallengeClick"));
        Assert.True(TestScene.Shown("Missions"));
    }

    /// <summary>
    /// Reports exactly the target for the mission's own type and runs the completion check, then
    /// asserts completion, so it suits only the active mission.
    /// </summary>
    static void Complete(int i)
    {
        M.EventReport(Missions[i].Type, Missions[i].Target);
        M.CheckMissionCompleted();
        Assert.True(Missions[i].IsCompleted);
    }

    /// <summary>
    /// Reads row i as text: complete with its progress plus claim when the claim button shows,
    /// otherwise progress with its text, otherwise locked or none, e.g. "complete 1/1 claim".
    /// </summary>
    static string Row(int i)
    {
        var v = MissionGUI.instance.contentHolder.GetChild(i).GetComponent<MissionItemView>();
        if (v.missionItemView_Complete.gameObject.activeSelf)
            return "complete " + v.missionItemView_Complete.progress.text + (v.missionItemView_Complete.buttonClaim.activeSelf ? " claim" : "");
        if (v.missionItemView_Progress.gameObject.activeSelf) return "progress " + v.missionItemView_Progress.progress.text;
        return v.missionItemView_Locked.gameObject.activeSelf ? "locked" : "none";
    }

    /// <summary>
    /// Gems are the score handler's special points; a fresh start holds 50.
    /// </summary>
    static int Gems => ScoreHandler.instance.specialPoints;

    [Fact]
    public void AGemCompletesTheFirstMissionWhichIsClaimedThenTheNextIsSkippedAndCloseGoesHome()
    {
        TestScene.StartAtHome();
        Assert.Equal(50, Gems);
        // One gem completes mission 0, whose row offers a claim; mission 1 shows progress and
        // mission 2 is locked.
        M.EventReport(MissionsType.CollectGem, 1);
        OpenMissions();
        Assert.Equal("complete 1/1 claim", Row(0));
        Assert.Equal("progress 0/10", Row(1));
        Assert.Equal("locked", Row(2));

        // Claiming adds 50 gems, from 50 to 100, and the row loses its claim button.
        Assert.True(Program.Click("Claim", "Claim"));
        Assert.Equal(100, Gems);
        Assert.Equal("complete 1/1", Row(0));

        // Skip costs 200, so 150 is added first: 100 + 150 - 200 = 50; the skipped row shows its
        // full target without a claim and mission 2 becomes active.
        ScoreHandler.instance.specialPoints += 150;
        Assert.True(Program.Click("Skip", "Skip"));
        Assert.Equal(50, Gems);
        Assert.Equal("complete 10/10", Row(1));
        Assert.Equal("progress 0/3", Row(2));
        Assert.True(M.IsActive(2));

        // Home shows at once while the missions screen may take up to two game seconds to go.
        Assert.True(Program.Click("MissionClose", "Close"));
        Assert.True(TestScene.Shown("HomeMenu"));
        TestScene.Until(() => !TestScene.Shown("Missions"), 2f);

        OpenMissions();
        // Reopening must not duplicate rows: the row count equals the mission count.
        Assert.Equal(Missions.Count, MissionGUI.instance.contentHolder.childCount);
        Assert.Equal("progress 0/3", Row(2));
    }

    [Fact]
    public void OnlyTheActiveMissionMovesForItsOwnTypeAndMissionsRunInOrder()
    {
        TestScene.StartAtHome();
        // Reports of other types move neither their own missions nor the active one.
        M.EventReport(MissionsType.ScoreTotalOfPoint, 10);
        M.EventReport(MissionsType.EnterFever, 1);
        Assert.Equal(0, Missions[1].CurrentValue);
        Assert.Equal(0, Missions[3].CurrentValue);
        Assert.Equal(0, Missions[0].CurrentValue);

        // A gem moves only the active mission 0, not mission 8; the report alone leaves it
        // incomplete until opening the screen marks it complete.
        M.EventReport(MissionsType.CollectGem, 1);
        Assert.Equal(1, Missions[0].CurrentValue);
        Assert.Equal(0, Missions[8].CurrentValue);
        Assert.True(M.IsActive(0));
        Assert.False(Missions[0].IsCompleted);

        OpenMissions();
        Assert.True(Missions[0].IsCompleted);
        Assert.True(M.IsActive(1));
        Assert.Equal("progress 0/10", Row(1));
        for (int i = 2; i < 9; i++) Assert.Equal("locked", Row(i));

        // Each mission is active only once the one before is complete; after the last none is
        // active, yet a gem report still leaves mission 8 at 30.
        for (int i = 1; i < Missions.Count; i++)
        {
            Assert.True(M.IsActive(i));
            Complete(i);
        }
        Assert.Null(M.GetCurrentActiveMission());
        M.EventReport(MissionsType.CollectGem, 1);
        Assert.Equal(30, Missions[8].CurrentValue);
    }

    [Fact]
    public void AdditiveMissionsAddUpWhileOthersTakeTheLastValue()
    {
        TestScene.StartAtHome();
        Complete(0);
        // Score reports add up: 4 + 4 = 8, short of 10, so mission 1 stays active; 3 more gives 11
        // and completes it.
        M.EventReport(MissionsType.ScoreTotalOfPoint, 4);
        M.EventReport(MissionsType.ScoreTotalOfPoint, 4);
        Assert.Equal(8, Missions[1].CurrentValue);
        M.CheckMissionCompleted();
        Assert.True(M.IsActive(1));
        M.EventReport(MissionsType.ScoreTotalOfPoint, 3);
        M.CheckMissionCompleted();
        Assert.True(Missions[1].IsCompleted);

        for (int i = 2; i < 5; i++) Complete(i);
        Assert.True(M.IsActive(5));
        // Mission 5 keeps only the latest report, so 6 then 2 leaves 2 and the row reads 2/5.
        M.EventReport(MissionsType.ReachScoreWOPerfect, 6);
        M.EventReport(MissionsType.ReachScoreWOPerfect, 2);
        Assert.Equal(2, Missions[5].CurrentValue);
        OpenMissions();
        Assert.Equal("progress 2/5", Row(5));
        Assert.True(M.IsActive(5));
    }

    [Fact]
    public void PersistentProgressSurvivesANewStartButOtherProgressStartsAgain()
    {
        TestScene.StartAtHome();
        Complete(0);
        M.EventReport(MissionsType.ScoreTotalOfPoint, 4);
        // A restart that keeps prefs leaves mission 1 active with its 4 points.
        TestScene.Start(keepPrefs: true);
        Assert.True(M.IsActive(1));
        Assert.Equal(4, Missions[1].CurrentValue);

        M.EventReport(MissionsType.ScoreTotalOfPoint, 6);
        for (int i = 1; i < 4; i++) Complete(i);
        // Mission 4's 2 is lost on restart and starts again at 0 while staying active.
        M.EventReport(MissionsType.PerformConsPerfectTurn, 2);
        Assert.Equal(2, Missions[4].CurrentValue);
        TestScene.Start(keepPrefs: true);
        Assert.True(M.IsActive(4));
        Assert.Equal(0, Missions[4].CurrentValue);

        OpenMissions();
        // Unclaimed rewards stay claimable across restarts.
        Assert.Equal("complete 1/1 claim", Row(0));
        Assert.Equal("complete 10/10 claim", Row(1));
        Assert.Equal("complete 1/1 claim", Row(3));
        Assert.Equal("progress 0/3", Row(4));
    }

    [Fact]
    public void SkipTakesTwoHundredGemsAndDoesNothingWithFewer()
    {
        TestScene.StartAtHome();
        OpenMissions();
        // With 199 gems, one short of the cost, Skip is clicked but changes nothing.
        ScoreHandler.instance.specialPoints = 199;
        Assert.True(Program.Click("Skip", "Skip"));
        Assert.Equal(199, Gems);
        Assert.True(M.IsActive(0));
        Assert.Equal("progress 0/1", Row(0));

        // Exactly 200 is enough and leaves 0.
        ScoreHandler.instance.specialPoints = 200;
        Assert.True(Program.Click("Skip", "Skip"));
        Assert.Equal(0, Gems);
        Assert.True(Missions[0].IsSkipped);
        Assert.Equal("complete 1/1", Row(0));
        Assert.Equal("progress 0/10", Row(1));
    }

    [Fact]
    public void AClaimedRewardCannotBeClaimedAgainEvenAfterANewStart()
    {
        TestScene.StartAtHome();
        M.EventReport(MissionsType.CollectGem, 1);
        OpenMissions();
        // After a claim the button is gone, so a second click finds nothing; the claimed state
        // also holds after a restart.
        Assert.True(Program.Click("Claim", "Claim"));
        Assert.Equal(100, Gems);
        Assert.False(TestScene.Shown("Claim"));
        Assert.False(Program.Click("Claim", "Claim"));
        Assert.Equal(100, Gems);

        TestScene.Start(keepPrefs: true);
        OpenMissions();
        Assert.Equal("complete 1/1", Row(0));
        Assert.False(Program.Click("Claim", "Claim"));
        Assert.Equal(100, Gems);
    }
}
