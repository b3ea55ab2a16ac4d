// The start (host/), the road: LevelController, its RoadChecker and the road piece prefabs, built in code since Unity's
// prefab files are not here. A piece is laid in local units: it is entered at (0,0) heading +y, its lane 4 wide, and
// it is left at transOut. Each piece is laid heightDelta lower in z than the one before; the car rides heightDelta/2
// below the piece it last entered, so a piece's sling point sits at local z = -heightDelta/2, at the car's own height.
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public static partial class SceneBuilder
{
    const float HeightDelta = 3f;

    static void Road(Transform prefabs)
    {
        RoadPart marked = Straight(prefabs, "RoadStraightMarked", 10, true);   // first straight: the one laid at the start and to end a stage
        RoadPart straight = Straight(prefabs, "RoadStraight", 10, false);
        RoadPart turn = Turn(prefabs);
        Root<LevelController>("LevelController",
            ("lowLevelPart", new[] { straight, turn }), ("lowLevelTurn", 3),
            ("_roadPrefabs", new[] { marked, straight, turn }), ("_roadPrefabLevelup", Levelup(prefabs)),
            ("_partsToLevelUpList", new List<int> { 5, 12, 20 }),
            ("_roadChecker", Root<RoadChecker>("RoadChecker")),
            ("_heightDelta", HeightDelta), ("_roadPartIdStarting", 1), ("_blocksBeforeCar", 6), ("_blocksAfterCar", 3));
    }

    /// <summary>The parts every piece has: body tagged Road on the root, entry trigger, transOut, checks, rays, gem points.</summary>
    static RoadPart Piece(Transform prefabs, string name, int direction, int chance, Vector2 size, Vector2 offset,
        Vector3 outPose, Vector2 check2, Vector2 ray1, Vector2 ray2, params Vector2[] gems)
    {
        var go = Obj(name, prefabs, tag: "Road");
        Art(go, name.ToLowerInvariant());
        Box(go, size.x, size.y, offset.x, offset.y);
        Transform t = go.transform;
        var entry = Obj("Entry", t, 0f, 0.5f, tag: "HeightChange");
        Box(entry, 4f, 1f);
        var points = new List<Transform>();
        foreach (Vector2 g in gems) points.Add(Point("GemPoint", t, g.x, g.y));
        var part = Add<RoadPart>(go, ("name", name), ("_direction", direction), ("_spawnChance", chance),
            ("transOut", Point("TransOut", t, outPose.x, outPose.y, outPose.z)),
            ("_check1", Point("Check1", t, -1.8f, 0.5f)), ("_check2", Point("Check2", t, check2.x, check2.y)),
            ("rayPos1st", Point("Ray1", t, ray1.x, ray1.y)), ("rayPos2nd", Point("Ray2", t, ray2.x, ray2.y)),
            ("pointDiamonds", points), ("_colliderIn", entry.AddComponent<ColliderChecker>()));
        return part;
    }

    static RoadPart Straight(Transform prefabs, string name, int chance, bool marks)
    {
        RoadPart part = Piece(prefabs, name, 0, chance, new Vector2(4f, 6f), new Vector2(0f, 3f), new Vector3(0f, 6f, 0f),
            new Vector2(1.8f, 5.5f), new Vector2(0f, 5.5f), new Vector2(0f, 0.5f), new Vector2(0f, 3f), new Vector2(0f, 5f));
        if (marks)
        {
            // Lines across the lane, shown by RoadEndHere / BestRoadHere; they act when the car leaves them.
            var finish = Obj("RoadFinish", part.transform, 0f, 3f, active: false, tag: "Finish");
            Art(finish, "finish_line");
            Box(finish, 4f, 0.5f);
            Set(part, "finishMark", finish.AddComponent<RoadFinish>());
            var best = Obj("RoadBest", part.transform, 0f, 3f, active: false, tag: "Best");
            Art(best, "best_line");
            Box(best, 4f, 0.5f);
            Set(part, "bestMark", best.AddComponent<RoadBest>());
        }
        return part;
    }

    /// <summary>
    /// A right turn in the square x -2..6, y 0..8 (mirrored with localScale.x = -1 it turns left). A car that holds
    /// round the sling point (1.9, 3) at radius 1.9 leaves along y = 4.9 heading +x; one that does not, meets the wall.
    /// </summary>
    static RoadPart Turn(Transform prefabs)
    {
        RoadPart part = Piece(prefabs, "RoadTurn", 1, 30, new Vector2(8f, 8f), new Vector2(2f, 4f), new Vector3(6f, 4.9f, 270f),
            new Vector2(5.5f, 7.5f), new Vector2(5.5f, 4.9f), new Vector2(2f, 4.9f), new Vector2(3f, 4.9f), new Vector2(5f, 4.9f));
        Transform t = part.transform;
        var sling = Obj("SlingPoint", t, 1.9f, 3f, -HeightDelta / 2f, tag: "SlingPoint");
        sling.AddComponent<RoadSlingAnchorPoint>();
        // Radius 3.2, about the car's reach (Car._radiusSlingPointMax 3.28): a car held round the point never leaves it.
        Circle(sling, 3.2f);
        Set(part, "_slingPointSprite", Art(Obj("SlingPointSprite", sling.transform), "sling_point"));
        var wall = Obj("Wall", t, 0f, 7.6f, tag: "Wall");
        Art(wall, "wall");
        Box(wall, 4.4f, 0.4f);
        var number = Obj("RoadNumber", t, 4f, 4.9f, tag: "RoadNumber");
        Box(number, 1f, 4f);
        var text = Obj("Number", number.transform).AddComponent<TextMeshPro>();
        Add<RoadNumber>(number, ("textNumber", text), ("animCarPass", number.AddComponent<Animator>()));
        return part;
    }

    /// <summary>A long straight that speeds the car up: stars to collect, the car aligned to the lane till the end point.</summary>
    static RoadPart Levelup(Transform prefabs)
    {
        RoadPart part = Piece(prefabs, "RoadLevelup", 0, 1, new Vector2(4f, 12f), new Vector2(0f, 6f), new Vector3(0f, 12f, 0f),
            new Vector2(1.8f, 11.5f), new Vector2(0f, 11.5f), new Vector2(0f, 0.5f));
        Transform t = part.transform;
        var stars = Obj("Stars", t);
        foreach (float y in new[] { 4f, 6f, 8f })
        {
            var star = Obj("Star", stars.transform, 0f, y, tag: "Star");
            Art(star, "star");
            Circle(star, 0.3f);
        }
        Add<RoadPartLevelup>(part.gameObject, ("_colliderIn", part.GetComponentInChildren<ColliderChecker>(true)),
            ("_alignPoint", Point("AlignPoint", t, 0f, 6f)), ("_endPoint", Point("EndPoint", t, 0f, 10f)),
            ("_starsParent", stars.transform));
        return part;
    }
}
