using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartShowsTheDailyRewardThenPlayDrivesTheCarUpTheRoad()
    {
        TestScene.Start();
        Assert.True(TestScene.Shown("DailyReward"));
        Assert.False(TestScene.Shown("HomeMenu"));

        TestScene.StartPlaying();
        float y = Car.Instance.transform.position.y;
        Engine.Run(1f);
        Assert.True(Car.Instance.transform.position.y > y + 3f);
        Assert.True(LevelController.Instance.generatedRoadParts > 8);
    }

    [Fact]
    public void ASecondStartTheSameDayOpensOnTheHomeScreen()
    {
        TestScene.StartPlaying();
        TestScene.Start(keepPrefs: true);
        Assert.True(TestScene.Shown("HomeMenu"));
        Assert.False(TestScene.Shown("DailyReward"));
    }
}
