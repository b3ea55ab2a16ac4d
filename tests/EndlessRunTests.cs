/*
 * Drives the running game to check sling turns, scoring, death and second chance, section hiding
 * and counting, level-up alignment, the perfect-exit and fever rules, turn balancing, level-bound
 * triggers and pool reuse. Each test first rebuilds the scene through TestScene.Start or
 * StartPlaying. Private fields and methods are reached by name through TestScene.Get, Set and
 * Call, so renaming them breaks these tests only when they run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndlessRunTests
{
    /// <summary>
    /// Read on each use rather than stored, so it returns the car of whichever scene the latest
    /// TestScene start built.
    /// </summary>
    static Car car => Car.Instance;

    /// <summary>
    /// Unsigned angle between a starting heading and the car's current z rotation, from 0 to 180;
    /// DeltaAngle wraps across 360, so a turn from 350 to 80 gives 90, not 270.
    /// </summary>
    static float Turned(float from) => Mathf.Abs(Mathf.DeltaAngle(from, car.transform.eulerAngles.z));

    [Fact]
    public void AHeldSlingTurnsTheCarAndScoresThenAMissedTurnHitsTheWallAndShowsTheDeathPanel()
    {
        TestScene.StartPlaying();
        // Reaching the first sling point is expected to score one already, shown on the in-game
        // label.
        TestScene.Until(TestScene.SlingPointInReach);
        Assert.Equal(1, ScoreHandler.instance.score);
        Assert.Equal("1", InGameGUI.instance.scoreText.text);

        float heading = car.transform.eulerAngles.z;
        // The press is held until the car has turned at least 80 degrees, failing after three game
        // seconds.
        Input.Press();
        TestScene.Until(() => Turned(heading) >= 80f, 3f);
        Input.Release();
        // Thirty frames let the turn settle; the check uses one decimal place, so the final turn
        // must round to 90.0.
        TestScene.Frames(30);
        Assert.Equal(90f, Turned(heading), 1);
        Assert.Equal(states.PLAY, GameplayController.instance.state);

        // With no further press the car misses the next turn and reaches DEATH, and its sprite is
        // expected to be black.
        TestScene.Until(() => GameplayController.instance.state == states.DEATH);
        Assert.Equal(Color.black, TestScene.Get<SpriteRenderer>(car, "spritecar").color);
        // The death panel is not up on the death frame itself but is once 1.1 game seconds have
        // passed.
        Assert.False(TestScene.Shown("DeathPanel"));
        Engine.Run(1.1f);
        Assert.True(TestScene.Shown("DeathPanel"));
        // By then the second-chance fill is expected to be partway drained, between 0.5 and 0.99.
        Assert.InRange(TestScene.Get<UnityEngine.UI.Image>(UIController.Instance, "_imageFillSecondChance").fillAmount, 0.5f, 0.99f);

        // A second chance taken while paused still counts down, then play goes on.
        Assert.True(Program.Click("Pause", "OnPauseButtonClick"));
        Assert.True(Program.Click("SecondChance", "OnClickSecondChance"));
        // Resuming may take up to four game seconds, and timeScale must be back at 1 afterwards.
        TestScene.Until(() => GameplayController.instance.state == states.PLAY, 4f);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void APassedSectionStillInViewIsHiddenOnlyOnceItLeavesTheCamera()
    {
        TestScene.StartPlaying();
        // Picks the active road section nearest the car.
        RoadPart part = Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<RoadPart>()).Where(p => p != null)
            .OrderBy(p => Vector2.Distance(p.transform.position, car.transform.position)).First();
        // Disable is called directly; the section must stay active that frame and deactivate
        // within five game seconds.
        TestScene.Call(part, "Disable");
        Assert.True(part.gameObject.activeSelf);
        TestScene.Until(() => !part.gameObject.activeSelf, 5f);
    }

    [Fact]
    public void ALevelUpSectionNearlyUpsideDownAlignsTheCarAcrossItsLane()
    {
        TestScene.StartPlaying();
        // The level-up prefab is read by field name and a fresh copy placed 50 right of and 100
        // below the car, rotated to 350 degrees.
        var prefab = TestScene.Get<RoadPart>(LevelController.Instance, "_roadPrefabLevelup");
        var levelup = Object.Instantiate(prefab.gameObject).GetComponent<RoadPartLevelup>();
        float x = car.transform.position.x;
        levelup.transform.position = car.transform.position + new Vector3(50f, -100f, 0f);
        levelup.transform.eulerAngles = new Vector3(0f, 0f, 350f);
        // The collider callback is invoked by hand rather than through physics; within three
        // frames the car must move more than one unit right.
        TestScene.Call(levelup, "OnColliderEnter", car.GetComponent<Collider2D>());
        TestScene.Frames(3);
        Assert.True(car.transform.position.x > x + 1f);
    }

    [Fact]
    public void ThePerfectCheckMeasuresTheXGapOnTheVerticalBucketsAndTheYGapOnTheOthers()
    {
        TestScene.Start();
        var point = new GameObject("Point").transform;
        TestScene.Set(car, "_slingPoint", point);
        car.transform.position = Vector3.zero;
        // With the car at the origin and the point at (1.9, 0), the x gap is 1.9 and the y gap 0.
        point.position = new Vector3(1.9f, 0f, 0f);
        // Headings 0 and 170 must count as perfect and 90 and 135 must not, so with these gaps
        // only 90 and 135 are judged on the 1.9 x gap.
        foreach (float z in new[] { 0f, 170f })
        {
            car.transform.eulerAngles = new Vector3(0f, 0f, z);
            Assert.True((bool)TestScene.Call(car, "IsSlingExitPerfect"), "heading " + z);
        }
        foreach (float z in new[] { 90f, 135f })
        {
            car.transform.eulerAngles = new Vector3(0f, 0f, z);
            Assert.False((bool)TestScene.Call(car, "IsSlingExitPerfect"), "heading " + z);
        }
    }

    [Fact]
    public void FeverStartsOnTheThirdPerfectInARowAndEndsOnANonPerfectRelease()
    {
        TestScene.Start();
        var point = new GameObject("Point").transform;
        var trail = TestScene.Get<GameObject>(car, "objFeverTrail");
        car.transform.position = Vector3.zero;
        car.transform.eulerAngles = Vector3.zero;
        // Sets up one sling exit with the given x gap and clears the per-sling perfect flag so
        // each Detach judges afresh.
        void Release(float gap)
        {
            point.position = new Vector3(gap, 0f, 0f);
            TestScene.Set(car, "_slingPoint", point);
            TestScene.Set(car, "_isSlingCheckedPerfect", false);
            TestScene.Call(car, "Detach");
        }
        // A 1.9 gap at heading 0 is perfect, as in the previous test; two in a row leave fever
        // off.
        Release(1.9f);
        Release(1.9f);
        Assert.False(TestScene.Get<bool>(car, "isFever"));
        Assert.False(trail.activeSelf);
        // The third consecutive perfect starts fever, shows the trail and sets the streak label
        // with its count.
        Release(1.9f);
        Assert.True(TestScene.Get<bool>(car, "isFever"));
        Assert.True(trail.activeSelf);
        Assert.Equal("PREFECT x 3", TestScene.Get<TMPro.TextMeshPro>(UIController.Instance, "lbPerfect").text);
        // A 3-unit gap is not perfect, which ends fever and resets the streak to zero.
        Release(3f);
        Assert.False(TestScene.Get<bool>(car, "isFever"));
        Assert.Equal(0, TestScene.Get<int>(car, "_perfectSlings"));
    }

    [Fact]
    public void AfterTwoNetTurnsEitherWayOnlyATurnBackIsLaid()
    {
        TestScene.Start();
        var level = LevelController.Instance;
        // The first prefab with a nonzero direction is the only candidate offered.
        var turn = TestScene.Get<RoadPart[]>(level, "_roadPrefabs").First(r => r.direction != 0);
        // The road checker is moved far off, to (5000, 5000).
        TestScene.Get<RoadChecker>(level, "_roadChecker").transform.position = new Vector3(5000f, 5000f, 0f);
        foreach (int dir in new[] { -2, 2 })
        {
            for (int i = 0; i < 10; i++)
            {
                // With dir forced to -2 or 2 before each pick, all ten picks must return the turn
                // and leave dir at -1 or 1, one step back toward straight.
                TestScene.Set(level, "dir", dir);
                TestScene.Set(level, "zeros", 0);
                object[] args = { false, new[] { turn }, false };
                var picked = (RoadPart)TestScene.Call(level, "GetRandomRoadPrefab", args);
                Assert.Same(turn, picked);
                Assert.Equal(dir / 2, TestScene.Get<int>(level, "dir"));
            }
        }
    }

    [Fact]
    public void SectionsCountOnlyInOrder()
    {
        TestScene.Start();
        var level = LevelController.Instance;
        TestScene.Frames(10);
        // After ten frames the section counter and laid count are read as the baseline.
        int counter = TestScene.Get<int>(level, "_sectionCounter"), laid = level.generatedRoadParts;
        // Entering two ahead and then the current section again must lay nothing; only counter + 1
        // advances it, so from 4, 6 and 4 are ignored and 5 sets it to 5 and lays one part.
        level.EnterSection(counter + 2, Vector3.zero, Quaternion.identity);
        level.EnterSection(counter, Vector3.zero, Quaternion.identity);
        Assert.Equal(laid, level.generatedRoadParts);
        level.EnterSection(counter + 1, Vector3.zero, Quaternion.identity);
        Assert.Equal(counter + 1, TestScene.Get<int>(level, "_sectionCounter"));
        Assert.Equal(laid + 1, level.generatedRoadParts);
    }

    [Fact]
    public void WallsAndHeightChangesActOnlyOnTheCarsOwnLevel()
    {
        TestScene.StartPlaying();
        // h is the depth between levels and z the car's current depth.
        float h = LevelController.Instance.heightDelta, z = car.transform.position.z;
        // Builds a tagged box collider at depth atZ, at (500, 500) away from the road.
        Collider2D Trigger(string tag, float atZ)
        {
            var go = new GameObject(tag) { tag = tag };
            go.transform.position = new Vector3(500f, 500f, atZ);
            return go.AddComponent<BoxCollider2D>();
        }
        // Height changes at z - 2.5h and z + 0.5h leave z alone; one at z - 0.5h moves the car to
        // z - h, so z 0 and h 2 gives -2.
        TestScene.Call(car, "OnTriggerEnter2D", Trigger("HeightChange", z - 2.5f * h));
        TestScene.Call(car, "OnTriggerEnter2D", Trigger("HeightChange", z + 0.5f * h));
        Assert.Equal(z, car.transform.position.z);
        TestScene.Call(car, "OnTriggerEnter2D", Trigger("HeightChange", z - 0.5f * h));
        Assert.Equal(z - h, car.transform.position.z, 3);

        z = car.transform.position.z;
        // Walls are checked from the new depth and on the other side: one at z - 1.5h is ignored,
        // one at z + 0.5h kills.
        TestScene.Call(car, "OnTriggerEnter2D", Trigger("Wall", z - 1.5f * h));
        Assert.Equal(states.PLAY, GameplayController.instance.state);
        TestScene.Call(car, "OnTriggerEnter2D", Trigger("Wall", z + 0.5f * h));
        Assert.Equal(states.DEATH, GameplayController.instance.state);
    }

    [Fact]
    public void APoolGrowsWhenEveryCopyIsInUse()
    {
        TestScene.Start();
        // The pool starts with two copies, and both are in use before the third Get.
        var pool = new Pool(new GameObject("Piece"), 2);
        var a = pool.Get();
        a.SetActive(true);
        var b = pool.Get();
        b.SetActive(true);
        var c = pool.Get();
        // The third Get must create a new copy and return it still inactive.
        Assert.Equal(3, new[] { a, b, c }.Distinct().Count());
        Assert.False(c.activeSelf);
        // Once b is inactive again, Get hands back b rather than growing further.
        b.SetActive(false);
        c.SetActive(true);
        Assert.Same(b, pool.Get());
    }
}
