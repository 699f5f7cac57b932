/*
 * Checks one recorded play of the maze scene, shared through the Play fixture: most tests read its
 * list of Shot snapshots and the values it captured along the way, while a few advance the live
 * scene with PlayerLoop.Frame after the run. Tests in the "play" collection share that one scene
 * and do not run in parallel, so a test that drives frames or swaps state changes what later tests
 * see, which is why the wide-maze test restores its swap in a finally block. Each Shot carries
 * both play time t and a clock that is compared against the kick and snare timing arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The maze, its walls, explorers, light spheres, camera and keys, through one play of the scene.</summary>
[Collection("play")]
public class MazeTests
{
    /// <summary>
    /// The shared fixture; its scene keeps whatever state earlier tests left in it.
    /// </summary>
    readonly Play play;

    public MazeTests(Play play)
    {
        this.play = play;
    }

    /// <summary>
    /// Kick times are compared with Shot.clock, not with play time t.
    /// </summary>
    float[] Kicks => play.Scene.MazeCreator.GetComponent<MazeCreator>().MusicTiming.GetComponent<MusicTiming>().kickTiming;

    [Fact]
    public void MazeBuildsAColumnPerKickAndARowPerSnareThenClosesAndStartsTheExplorers()
    {
        var maze = play.Scene.MazeCreator.GetComponent<MazeCreator>();
        float[] snares = maze.MusicTiming.GetComponent<MusicTiming>().snareTiming;
        Assert.Equal((155, 105), (maze.mazeSizeX, maze.mazeSizeZ));

        // Before the skip at 95 s each passed timing but the last has added its column or row.
        List<Shot> building = play.Shots.Where(s => s.mazeActive && !s.exploring).ToList();
        Assert.All(building.Where(s => s.t < 95), s =>
        {
            // The count uses strict less-than and is capped at Length − 1; with three kicks all
            // passed, Min(3, 2) = 2, so bx must be 3.
            Assert.Equal(Math.Min(Kicks.Count(k => k < s.clock), Kicks.Length - 1), s.bx - 1);
            Assert.Equal(Math.Min(snares.Count(k => k < s.clock), snares.Length - 1), s.bz - 1);
        });
        // The markers follow the growing edges, and the floor flashes on the beats.
        Assert.All(building.Where(s => s.bx > 1), s => Assert.Equal((s.bx - 1) / 2f + 2, s.kickX));
        // Both markers sit two units past the middle of the built span, so bz = 5 puts snareZ at
        // 4; shots with one row are left out.
        Assert.All(building.Where(s => s.bz > 1), s => Assert.Equal((s.bz - 1) / 2f + 2, s.snareZ));
        // One differing floor colour is enough to show a flash was captured while building.
        Assert.Contains(building, s => !s.floor.Equals(play.Shots[0].floor));

        // Closed boundary, simpler material, explorers started.
        Assert.All(Enumerable.Range(0, 155), x => Assert.True(maze.mazeFloorSquares[x, 104].northWall));
        // Rows 104 and column 154 are the last indices of the 155 by 105 grid checked above.
        Assert.All(Enumerable.Range(0, 105), z => Assert.True(maze.mazeFloorSquares[154, z].eastWall));
        Assert.True(play.SimplerAtExploring);
        Assert.True(play.Shots.Last().exploring);
    }

    [Fact]
    public void NewWallsDropInOnTheirOwnFadingMaterialUntilTheOriginalComesBackAt10s()
    {
        // The material is compared by reference later, so restoring must bring back this same
        // instance, not an equal copy.
        Material original = play.FirstWallObject.GetComponent<WallEntryFlash>().originalMaterial;
        var track = play.FirstWall;
        float start = track[0].t;
        // The first sample above 1 must come within 0.05 s of the track's start, so the drop
        // begins at once.
        var dropping = track.First(p => p.y > 1);
        Assert.True(dropping.t - start < 0.05f);
        // From 0.22 s to 1 s after the start the wall stays at exactly 0.3.
        Assert.All(track.Where(p => p.t - start > 0.22f && p.t - start < 1), p => Assert.Equal(0.3f, p.y));
        Assert.NotSame(original, dropping.material);
        Assert.True(dropping.color.r > 0.9f && dropping.color.b < 0.1f, "red at first");
        var later = track.First(p => p.t - start > 5);
        Assert.True(later.color.b == 1 && later.color.r < 0.7f, "blue later");
        var restored = track.First(p => !p.flashing);
        // The first non-flashing sample must land in a 0.1 s window after 10 s, about six frames
        // of 1/60 s.
        Assert.InRange(restored.t - start, 10f, 10.1f);
        Assert.Same(original, restored.material);
    }

    [Fact]
    public void RoofClonesAreHeldAt076DuringTheirFirstSecond()
    {
        var pool = play.Scene.MazeWallsPool.GetComponent<MazeWallsPool>();
        // The clone starts at y 5; 55 frames at 1/60 s each cover about 0.92 s at timeScale 1, and
        // the height after the first frame is not checked.
        GameObject roof = UnityEngine.Object.Instantiate(pool.MazeWallRoof, new Vector3(3, 5, 3), Quaternion.identity, play.Scene.MazeWallsPool.transform);
        var heights = new List<float>();
        for (int frame = 0; frame < 55; frame++)
        {
            PlayerLoop.Frame();
            heights.Add(roof.transform.position.y);
        }
        Assert.All(heights.Skip(1), y => Assert.Equal(0.76f, y));
    }

    [Fact]
    public void WallsBounceOnKicksFallBackUnderGravityAndAreSettledBeforeTheExplorersStart()
    {
        // A kick at 91.47 s lifts the walls and none comes until 92.70 s: they fall all the while.
        List<Shot> falling = play.Shots.Where(s => s.clock > 91.5f && s.clock < 92.69f).ToList();
        // The window opens just after the kick, so its first shot is near the top of the bounce.
        Assert.True(falling[0].maxWallY > 0.7f);
        // Each later shot must be lower than the one before, except that a height of exactly 0.3
        // is allowed.
        Assert.All(falling.Zip(falling.Skip(1)), p => Assert.True(p.Second.maxWallY < p.First.maxWallY || p.Second.maxWallY == 0.3f));
        // Across the window the highest wall must drop by more than 0.4.
        Assert.True(falling.Last().maxWallY < falling[0].maxWallY - 0.4f);
        Assert.True(play.SettledAtExploring);
        Assert.False(play.BouncingAtExploring);
    }

    [Fact]
    public void ExplorersFloodEveryCellInWavesOfNewColoursThenTheWallsLift()
    {
        var maze = play.Scene.MazeCreator.GetComponent<MazeCreator>();
        Assert.True(play.Scene.MazeExplorerController.GetComponent<MazeExplorerController>().mazeExplored);
        Assert.All(Enumerable.Range(0, 155), x => Assert.All(Enumerable.Range(0, 105), z => Assert.True(maze.mazeFloorSquares[x, z].explored)));
        Renderer[] explorers = play.Scene.MazeExplorerController.GetComponentsInChildren<Renderer>();
        Assert.True(explorers.Length >= 155 * 105);
        Assert.True(explorers.Select(r => r.sharedMaterial).Distinct().Count() >= 5);
        Assert.NotNull(play.WallsAtLifting);

        // A later wave on a maze 190 wide: a seed near its last column shifts the scan past the edge.
        var controller = play.Scene.MazeExplorerController.GetComponent<MazeExplorerController>();
        // The four swapped values are saved so the finally block puts the played maze back even
        // when an assertion fails.
        var kept = (maze.mazeFloorSquares, maze.mazeSizeX, maze.mazeSizeZ, controller.elapsedMazeExploringTime);
        // The array is 200 by 200 while the maze is told it is 190 by 20, so a scan past the
        // claimed edge still indexes inside the array.
        var wide = new MazeSquare[200, 200];
        foreach (int x in Enumerable.Range(0, 200))
        {
            foreach (int z in Enumerable.Range(0, 200))
            {
                wide[x, z] = new MazeSquare();
            }
        }
        wide[185, 0].explored = false;
        (maze.mazeFloorSquares, maze.mazeSizeX, maze.mazeSizeZ, controller.elapsedMazeExploringTime) = (wide, 190, 20, 6);
        try
        {
            controller.LaunchNewExplorers();
            // Five frames give the new wave time to reach the one cell marked unexplored.
            for (int frame = 0; frame < 5; frame++)
            {
                PlayerLoop.Frame();
            }
            Assert.True(wide[185, 0].explored);
        }
        finally
        {
            (maze.mazeFloorSquares, maze.mazeSizeX, maze.mazeSizeZ, controller.elapsedMazeExploringTime) = kept;
        }
    }

    [Fact]
    public void WallsDriftOutRiseAndSwitchOffAndTheCameraMakesItsLastTransition()
    {
        var pool = play.Scene.MazeWallsPool.GetComponent<MazeWallsPool>();
        // The lifting index reaching the count means every active wall has been lifted.
        Assert.Equal(pool.activeWalls.Count, pool.liftingWallsIndex);
        Assert.All(pool.activeWalls, w => Assert.True(!w.activeSelf && w.transform.position.y > 200));
        // Half of the 155-wide maze, 77.5.
        float centre = 155 / 2f;
        var far = play.WallsAtLifting.Where(p => Math.Abs(p.position.x - centre) > 50).ToList();
        Assert.NotEmpty(far);
        // Each wall that was more than 50 from the centre when lifting began must now be farther
        // from it.
        Assert.All(far, p => Assert.True(Math.Abs(p.wall.transform.position.x - centre) > Math.Abs(p.position.x - centre)));
        Assert.True(play.Shots.Last().lastTransition);
    }

    [Fact]
    public void CameraWaitsForTheMazeClockThenHoldsAboveTheBuiltMazeTurningAndClimbsAway()
    {
        // Until the maze becomes active, the camera stays at its starting point.
        Assert.All(play.Shots.TakeWhile(s => !s.mazeActive), s => Assert.Equal(new Vector3(0, 20, -20), s.camera));
        List<Shot> building = play.Shots.Where(s => s.mazeActive && !s.exploring).Skip(1).ToList();
        Assert.All(building, s =>
        {
            // The camera is centred over the built area: bx 40 and bz 30 put it at x 20, z 15, at
            // least 40 high.
            Assert.Equal((s.bx / 2f, s.bz / 2f), (s.camera.x, s.camera.z));
            Assert.True(s.camera.y >= Math.Max(s.bx, s.bz));
            // A look y below −0.999 allows a tilt of about 2.6 degrees from vertical.
            Assert.True(s.cameraLook.y < -0.999f, "looks straight down");
        });
        // A change of more than 0.1 in the right vector's x between the first and last building
        // shots shows a turn about the vertical.
        Assert.True(Math.Abs(building[0].cameraRight.x - building.Last().cameraRight.x) > 0.1f, "turns");
        List<Shot> leaving = play.Shots.Where(s => s.lastTransition).ToList();
        // Every shot of the last transition must be strictly higher than the one before it.
        Assert.All(leaving.Zip(leaving.Skip(1)), p => Assert.True(p.Second.camera.y > p.First.camera.y));
    }

    [Fact]
    public void LightSpheresComeOnScheduleGrowInTurnBackAtTheBoundsAndPulseOnBeats()
    {
        float launch = play.Shots.First(s => s.mazeActive).t;
        // A spawn is any shot whose sphere count rises over the previous shot's.
        List<float> spawns = play.Shots.Where((s, i) => i > 0 && s.spheres > play.Shots[i - 1].spheres).Select(s => s.t).ToList();
        Assert.Equal(15, spawns.Count);
        // The k-th spawn is expected at launch + 10 + 6k, so the third comes 22 s after launch; it
        // may be 0.01 s early or up to 0.05 s late.
        Assert.All(spawns.Select((t, k) => t - launch - 10 - 6 * k), late => Assert.InRange(late, -0.01f, 0.05f));

        var first = play.Shots.Where(s => s.t > spawns[0] && s.t < spawns[0] + 3).Select(s => (age: s.t - spawns[0], s.sphereStates[0].scale));
        // The first sphere's scale grows at about 0.33 per second: at an age of 2 s it must lie
        // between 0.63 and 0.67.
        Assert.All(first, a => Assert.InRange(a.scale, a.age * 0.33f - 0.03f, a.age * 0.33f + 0.01f));

        var turns = new List<(float at, float boundary)>();
        foreach (var (before, after) in play.Shots.Zip(play.Shots.Skip(1)))
        {
            for (int i = 0; i < before.sphereStates.Length; i++)
            {
                var (b, a) = (before.sphereStates[i], after.sphereStates[i]);
                // A sign change in dx between consecutive shots counts as a turn, recorded with
                // the position and boundary from before it.
                if (b.dx * a.dx < 0)
                {
                    turns.Add((b.x, b.boundaryX));
                }
                if (b.dz * a.dz < 0)
                {
                    turns.Add((b.z, b.boundaryZ));
                }
            }
        }
        Assert.NotEmpty(turns);
        // A turn must happen outside −10 to boundary + 10, with a 0.1 margin for the last frame's
        // step.
        Assert.All(turns, turn => Assert.True(turn.at < -9.9f || turn.at > turn.boundary + 9.9f, $"turned at {turn.at} within -10..{turn.boundary + 10}"));
        Assert.Contains(play.Shots, s => s.sphereStates.Any(x => x.scale > 1.3f));
    }

    [Fact]
    public void ASpherePushedInItsFirstThreeSecondsIsNotPushed()
    {
        var controller = play.Scene.LightSpheresController.GetComponent<LightSpheresController>();
        GameObject sphere = UnityEngine.Object.Instantiate(controller.LightSphere, new Vector3(), Quaternion.identity, play.Scene.LightSpheresController.transform);
        // Two frames let the new sphere wake and start; that is only 1/30 s, well inside its first
        // three seconds.
        PlayerLoop.Frame();
        PlayerLoop.Frame();
        var light = sphere.GetComponent<LightSphere>();
        (float dx, float dz, float scale) = (light.dx, light.dz, sphere.transform.localScale.x);
        light.Push();
        // The tuple comparison shows that direction and scale are both unchanged.
        Assert.Equal((dx, dz, scale), (light.dx, light.dz, sphere.transform.localScale.x));
    }

    [Fact]
    public void FloorFlashSetsItsColourWithoutAddingUpAndFadesBackInHalfASecond()
    {
        var floor = play.Scene.MazeFloor.GetComponent<MazeFloorColor>();
        Material material = play.Scene.MazeFloor.GetComponent<Renderer>().sharedMaterial;
        floor.FlashKick();
        Color once = material.color;
        for (int i = 0; i < 99; i++)
        {
            floor.FlashKick();
        }
        // A hundred kick flashes leave the same colour as one, so each flash sets the colour
        // instead of adding to it.
        Assert.Equal(once, material.color);
        Assert.NotEqual(play.Shots[0].floor, once);
        floor.FlashSnare();
        Assert.NotEqual(once, material.color);
        // 33 frames are 0.55 s, just past the half-second fade.
        for (int frame = 0; frame < 33; frame++)
        {
            PlayerLoop.Frame();
        }
        Assert.Equal(play.Shots[0].floor, material.color);
    }

    [Fact]
    public void HoldingFBuildsFasterThanTheSameSpanWithout()
    {
        // Columns is the growth in bx between two play times, read from the recorded shots.
        int Columns(float from, float to) => play.At(to).bx - play.At(from).bx;
        // The 70–75 s span must give more than twice the columns of the 60–65 s span.
        Assert.True(Columns(70, 75) > 2 * Columns(60, 65), $"{Columns(70, 75)} columns with F, {Columns(60, 65)} without");
    }

    [Fact]
    public void PressingSSkipsTenSecondsOfKicksWithinAFewFixedStepsButNotBeforeTheLaunch()
    {
        // The after shot is 0.6 s past 95 s; the kicks counted are those within 10 s of the before
        // shot's clock.
        Shot before = play.Shots.Last(s => s.t < 95), after = play.At(95.6f);
        int kicks = Kicks.Count(k => k > before.clock && k <= before.clock + 10);
        Assert.True(kicks >= 10);
        // bx must grow by that many columns, or by one more when a kick falls within the extra 0.6
        // s.
        Assert.InRange(after.bx - before.bx, kicks, kicks + 1);

        // S at 20 s, before the launch: the first column still waits for the first kick.
        Assert.InRange(play.Shots.First(s => s.bx > 1).clock, Kicks[0], Kicks[0] + 0.05f);
    }

    [Fact]
    public void EscEndsTheRun()
    {
        // The end must come within 0.05 s, about three frames, of 155 s.
        Assert.InRange(play.EndTime, 155f, 155.05f);
    }
}
