/*
 * Checks that one game second after starting play the car climbs over three units and more road is
 * laid.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void PlayAndThePreStartTapDriveTheCarUpTheRoadAsItIsLaidAhead()
    {
        TestScene.StartPlaying();
        float y = Car.Instance.transform.position.y;
        int laid = LevelController.Instance.generatedRoadParts;
        Engine.Run(1f);
        Assert.True(Car.Instance.transform.position.y > y + 3f);
        Assert.True(LevelController.Instance.generatedRoadParts > laid);
    }
}
