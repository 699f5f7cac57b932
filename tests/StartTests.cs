/*
 * Checks the loading screen, the intro timeline, the wallpaper, the soundtrack clock and the
 * intro's text and background grids. All of these are read from the single shared Play run. Most
 * tests use the per-frame Shots, and the grid tests use the snapshots Play took at fixed intro
 * times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The loading screen, the intro and the parts that run beside them, through one play of the scene.</summary>
[Collection("play")]
public class StartTests
{
    readonly Play play;

    public StartTests(Play play)
    {
        this.play = play;
    }

    [Fact]
    public void LoadingScreenFillsThePoolsThenFoldsAndLaunchesTheIntro()
    {
        var pool = play.Scene.MazeWallsPool.GetComponent<MazeWallsPool>();
        // The pool and explorer counts are checked on the scene after the whole play has run.
        Assert.Equal(17600, play.Scene.MazeExplorerController.GetComponent<MazeExplorerController>().explorerObjectsInitialized);
        Assert.Equal(new[] { 7500, 7500, 7500, 7500, 200 }, new[] { pool.northWalls, pool.southWalls, pool.eastWalls, pool.westWalls, pool.roofWalls }.Select(l => l.Count));

        // The loading phase is every shot before the first frame on which the preloader reports
        // closing.
        List<Shot> loading = play.Shots.TakeWhile(s => !s.barDetached).ToList();
        int[] percentages = loading.Select(s => int.Parse(s.percent.TrimEnd('%'))).ToArray();
        Assert.True(percentages[0] < 5);
        Assert.Equal(100, percentages.Last());
        // Comparing with the sorted copy proves the percentages never go down. The bar's scale is
        // checked the same way.
        Assert.Equal(percentages.OrderBy(p => p), percentages);
        Assert.Equal(loading.Select(s => s.barScaleZ).OrderBy(z => z), loading.Select(s => s.barScaleZ));
        Assert.Equal(1.95f, loading.Last().barScaleZ, 3);
        Assert.DoesNotContain(loading, s => s.playing);

        // Shots[loading.Count] is the first frame on which the bar has detached.
        Shot detached = play.Shots[loading.Count];
        Shot launch = play.Shots.First(s => s.introActive);
        // The root is still active on the frame before the intro launches and is switched off on
        // the launch frame itself.
        Assert.True(play.Shots[play.Shots.IndexOf(launch) - 1].rootActive);
        Assert.False(launch.rootActive);
        Assert.True(launch.playing);
        Assert.True(launch.barX > detached.barX + 10, "the bar flies off");
        // The intro's clock starts from the soundtrack's time and adds this frame.
        Assert.InRange(launch.introTime - launch.music, 0f, 0.02f);
    }

    [Fact]
    public void WallpaperCrossFadesThenFadesOutAfterTheMazeLaunches()
    {
        // Intro frames before the maze starts. More than ten distinct indices show the wallpapers
        // cycling, and the alpha range shows a cross-fade.
        List<Shot> intro = play.Shots.Where(s => s.introActive && !s.mazeActive).ToList();
        Assert.True(intro.Select(s => s.wallpaperIndex).Distinct().Count() > 10);
        Assert.True(intro.Max(s => s.wall1Alpha) > 0.25f && intro.Min(s => s.wall1Alpha) < 0.05f);
        Assert.All(intro, s => Assert.True(s.wallpapersShown));

        List<Shot> fading = play.Shots.Where(s => s.wallpaperFading).ToList();
        // Fading begins on exactly the frame the maze becomes active, and cycling is off
        // throughout.
        Assert.Equal(play.Shots.First(s => s.mazeActive), fading[0]);
        Assert.All(fading, s => Assert.False(s.wallpaperCycling));
        Assert.True(fading[0].wall1Alpha > 0);
        Assert.Equal(0, fading.Last().wall1Alpha);
        // The gap between 46.34 and 46.36 leaves out the frame on which the wallpapers are
        // switched off.
        Assert.All(fading.Where(s => s.introTime < 46.34f), s => Assert.True(s.wallpapersShown));
        Assert.All(fading.Where(s => s.introTime > 46.36f), s => Assert.False(s.wallpapersShown));
    }

    [Fact]
    public void SoundtrackTimeFollowsTheMusicWhilePlaying()
    {
        // The values must match exactly on every frame the music plays, not just approximately.
        Assert.All(play.Shots.Where(s => s.playing), s => Assert.Equal(s.music, s.soundtrackTime));
        Assert.Contains(play.Shots, s => s.playing && s.music > 100);
    }

    [Fact]
    public void TimelineControllerPutsALeftoverTimeScaleBackToOne()
    {
        // The play was started with a time scale of 0.5.
        Assert.Equal(1f, play.Shots[0].timeScale);
        // The first frame's time is 1/60 and not 1/120. This shows the 0.5 scale was already reset
        // before time first advanced.
        Assert.Equal(1f / 60, play.Shots[0].t, 5);
    }

    [Fact]
    public void IntroTimelineFiresEachEntryOnTime()
    {
        Assert.Contains("Hello world!", play.Output);
        var intro = play.Scene.Intro.GetComponent<IntroController>();
        List<Shot> shots = play.Shots.Where(s => s.introActive).ToList();
        // Once the intro has run 0.4 s past its first recorded frame, the intro's x scale has
        // reached exactly 1.
        Assert.Equal(1f, shots.First(s => s.introTime > shots[0].introTime + 0.4f).introScaleX);

        // The final index must equal the number of entries, so every entry fires. Entry k must
        // fire within 0.02 s of its time, or on the intro's first frame if its time has already
        // passed then. For example, a time of 2 with a first intro frame at 5.01 gives the range 2
        // to 5.03.
        void Fires(IEnumerable<float> times, Func<Shot, int> index)
        {
            float[] at = times.ToArray();
            Assert.Equal(at.Length, index(shots.Last()));
            for (int k = 0; k < at.Length; k++)
            {
                Assert.InRange(shots.First(s => index(s) > k).introTime, at[k], Math.Max(at[k], shots[0].introTime) + 0.02f);
            }
        }
        Fires(intro.introTextTargets.Select(x => x.startTime), s => s.textIndex);
        Fires(intro.clearTextTimings, s => s.clearIndex);
        Fires(intro.outerMazeThickness.Select(x => x.startTime), s => s.areaIndex);
        Fires(intro.wallSwapTimings, s => s.swapIndex);
        // A bool flag counts as an index of 0 or 1, so one expected time checks when it turns on.
        // The last check instead looks for introShown turning off.
        Fires(new[] { 39.72f }, s => s.flyAway ? 1 : 0);
        Fires(new[] { 40.55f }, s => s.mazeActive ? 1 : 0);
        Fires(new[] { 59.58f }, s => s.introShown ? 0 : 1);

        // Both grids' walls fly apart.
        Shot flying = shots.First(s => s.flyAway);
        // The tracked wall is still in place from intro time 39 up to the frame before the
        // fly-away. By intro time 40.3 it has moved more than 3 units in x.
        Assert.Equal(shots.First(s => s.introTime > 39).flyingWall, play.Shots[play.Shots.IndexOf(flying) - 1].flyingWall);
        Assert.True(Math.Abs(shots.First(s => s.introTime > 40.3f).flyingWall.x - flying.flyingWall.x) > 3);
    }

    /// <summary>
    /// Rows 11 to 15 and columns 14 to 26, two lines per row. Row 15's vertical line is empty after
    /// trimming, which is why the text ends in "\n".
    /// </summary>
    const string This =
        " -- --             -- --    -- --\n" +
        "   |     |     |     |     |\n" +
        "\n" +
        "   |     |     |     |     |\n" +
        "          -- --             -- --\n" +
        "   |     |     |     |           |\n" +
        "\n" +
        "   |     |     |     |           |\n" +
        "                   -- --    -- --\n";

    [Fact]
    public void IntroTextWritesWordsOnTheGridThickensAndClearsThem()
    {
        // Snapshots at intro times 9.5, 10.5 and 13.6. Indices 0 and 1 are targets, 2 and 3 thin
        // walls, and 4 and 5 thick walls.
        bool[][,] written = play.TextGrids["9.5"], thick = play.TextGrids["10.5"], cleared = play.TextGrids["13.6"];
        string picture = Play.Picture(written[0], written[1], 11, 15, 14, 26);
        Assert.True(picture == This, "THIS at row 11, column 14 reads:\n" + picture + "\n\nthe whole grid:\n" + Play.Picture(written[0], written[1], 0, 20, 0, 39));

        // Thin walls come in on the beat where their targets are; no thick ones yet.
        int targets = Count(written[0]) + Count(written[1]);
        // By 9.5 s more than half as many thin pieces as targets are showing.
        Assert.True(Count(written[2]) + Count(written[3]) > targets / 2);
        Assert.True(Within(written[2], written[0]) && Within(written[3], written[1]));
        Assert.Equal(0, Count(written[4]) + Count(written[5]));

        // SwapThickness shows the thick pieces on every target instead of the thin ones.
        Assert.Equal(thick[0], thick[4]);
        Assert.Equal(thick[1], thick[5]);
        Assert.Equal(0, Count(thick[2]) + Count(thick[3]));

        // By 13.6 s no targets are left on the grid.
        Assert.Equal(0, Count(cleared[0]) + Count(cleared[1]));
    }

    [Fact]
    public void BackgroundMazeMorphsOnTheBeatInsideItsForcedBorderAndFrame()
    {
        // Background snapshots taken one second apart, at intro times 8 and 9.
        bool[][,] first = play.BackgroundGrids["8"], second = play.BackgroundGrids["9"];
        foreach (bool[][,] grid in new[] { first, second })
        {
            bool[,] horizontal = grid[0], vertical = grid[1];
            // The outer border is checked as rows 0 to 19 on columns 0 and 39, and columns 0 to 38
            // on rows 0 and 20.
            Assert.All(Enumerable.Range(0, 20), i => Assert.True(vertical[i, 0] && vertical[i, 39]));
            Assert.All(Enumerable.Range(0, 39), j => Assert.True(horizontal[0, j] && horizontal[20, j]));
            // The draw area set at 6.62 s: 4 rows and 6 columns in from the border.
            Assert.All(Enumerable.Range(6, 27), j => Assert.True(horizontal[4, j] && horizontal[16, j]));
            Assert.All(Enumerable.Range(4, 12), i => Assert.True(vertical[i, 6] && vertical[i, 33]));
            // Inside the frame, rows 5 to 15 and columns 7 to 32 hold no pieces at all.
            Assert.All(Enumerable.Range(5, 11), i => Assert.All(Enumerable.Range(7, 26), j => Assert.False(horizontal[i, j] || vertical[i, j])));
        }
        // Counts the horizontal and vertical pieces that differ between the two snapshots.
        int changed = 0;
        for (int i = 0; i < 21; i++)
        {
            for (int j = 0; j < 40; j++)
            {
                changed += (first[0][i, j] != second[0][i, j] ? 1 : 0) + (first[1][i, j] != second[1][i, j] ? 1 : 0);
            }
        }
        Assert.True(changed > 5, changed + " pieces changed in a second");
    }

    [Fact]
    public void WritingACharacterWithNoGlyphThrows()
    {
        // "AB" contains a character the intro text has no glyph for, and WriteText throws
        // KeyNotFoundException.
        Assert.Throws<KeyNotFoundException>(() => play.Scene.IntroText.GetComponent<IntroText>().WriteText(0, 0, "AB"));
    }

    /// <summary>
    /// Counts the true cells of a two-dimensional grid by flattening it in row-major order.
    /// </summary>
    static int Count(bool[,] grid) => grid.Cast<bool>().Count(b => b);

    /// <summary>
    /// Both grids are flattened in the same order and paired up. The check holds when no shown
    /// piece lacks a target.
    /// </summary>
    static bool Within(bool[,] shown, bool[,] targets) => shown.Cast<bool>().Zip(targets.Cast<bool>()).All(p => !p.First || p.Second);
}
