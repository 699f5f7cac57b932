/*
 * Runs the scene once and keeps a record of it for the tests in the "play" collection. The
 * constructor seeds Random, sets a time scale of 0.5 and redirects the console, then hands Record
 * to Program.Play as a callback. Each call to Record stores a Shot of the scene's component state.
 * It also takes extra snapshots when chosen intro times are crossed, follows the first pooled
 * wall, and captures the walls on the frames exploring starts and the maze becomes explored. Grid
 * and Picture turn square arrays into bool grids and text pictures that the tests compare.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xunit builds one Play for all classes marked [Collection("play")], so the scene is played only
/// once. Test parallelization is switched off for the assembly because Play changes the global
/// Console.Out, Random state and Time.timeScale.
/// </summary>
[CollectionDefinition("play")]
public class PlayCollection : ICollectionFixture<Play> { }

/// <summary>What one frame showed.</summary>
public class Shot
{
    /// <summary>
    /// Values read on one Record call. maxWallY is left at 0 outside its narrow maze-clock window.
    /// </summary>
    public float t, music, soundtrackTime, timeScale, barScaleZ, barX, introTime, introScaleX, wall1Alpha, clock, kickX, snareZ, maxWallY;
    public bool playing, barDetached, rootActive, introActive, introShown, flyAway, wallpaperCycling, wallpaperFading, wallpapersShown, mazeActive, exploring, explored, lastTransition;
    public string percent;
    public int textIndex, clearIndex, areaIndex, swapIndex, wallpaperIndex, bx, bz, spheres;
    public Vector3 flyingWall, camera, cameraLook, cameraRight;
    public Color floor;
    /// <summary>
    /// One tuple per LightSphere child found on that frame, in the order GetComponentsInChildren
    /// returns them.
    /// </summary>
    public (float x, float dx, float z, float dz, float scale, float boundaryX, float boundaryZ)[] sphereStates;
}

/// <summary>One play of the scene as the example runs it, with keys, shared by the scene tests.</summary>
public class Play
{
    /// <summary>
    /// Passed unchanged to Program.Play. Changing them changes the one recorded play that every
    /// test in the collection reads.
    /// </summary>
    public static readonly string[] Args = { "170", "S@20", "F@70-75", "S@95", "Esc@155" };

    public readonly DemoScene Scene;
    public readonly string Output;
    public readonly float EndTime;
    public readonly List<Shot> Shots = new List<Shot>();
    /// <summary>
    /// Keyed by the crossed intro time as text ("9.5", "10.5", "13.6"). Each value holds the six
    /// grids from TextGrid.
    /// </summary>
    public readonly Dictionary<string, bool[][,]> TextGrids = new Dictionary<string, bool[][,]>();
    /// <summary>
    /// Keyed "8" and "9". Each value holds the horizontal and vertical grid from Grid.
    /// </summary>
    public readonly Dictionary<string, bool[][,]> BackgroundGrids = new Dictionary<string, bool[][,]>();
    /// <summary>
    /// One entry per Record call from the first frame a pooled wall exists. The colour is a struct
    /// copied at that moment, so it keeps the value of that frame while the material is a shared
    /// reference.
    /// </summary>
    public readonly List<(float t, float y, Material material, Color color, bool flashing)> FirstWall = new List<(float, float, Material, Color, bool)>();
    public GameObject FirstWallObject;
    /// <summary>
    /// SettledAtExploring and SimplerAtExploring start false and BouncingAtExploring starts true.
    /// All three are overwritten only on the frame exploring begins.
    /// </summary>
    public bool SettledAtExploring, SimplerAtExploring, BouncingAtExploring = true;
    /// <summary>
    /// Stays null until the first frame on which the maze becomes explored.
    /// </summary>
    public List<(GameObject wall, Vector3 position)> WallsAtLifting;

    /// <summary>
    /// The console is restored only after Program.Play returns, so Output holds everything the play
    /// wrote.
    /// </summary>
    public Play()
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        UnityEngine.Random.InitState(5);
        // Set before the play starts. The timeline is expected to put it back to 1, which
        // StartTests checks.
        Time.timeScale = 0.5f;
        Scene = Program.Play(Args, Record);
        // Read right after the play returns, so it is the scene clock at the end of the run.
        EndTime = Time.time;
        Console.SetOut(console);
        Output = output.ToString();
    }

    void Record(DemoScene scene)
    {
        var intro = scene.Intro.GetComponent<IntroController>();
        var wallpaper = scene.Intro.GetComponent<IntroWallpaper>();
        var maze = scene.MazeCreator.GetComponent<MazeCreator>();
        var pool = scene.MazeWallsPool.GetComponent<MazeWallsPool>();
        var explorers = scene.MazeExplorerController.GetComponent<MazeExplorerController>();
        var music = scene.Soundtrack.GetComponent<AudioSource>();
        var background = scene.IntroMaze.GetComponent<IntroBackgroundMaze>();
        var shot = new Shot
        {
            t = Time.time, music = music.time, playing = music.isPlaying, soundtrackTime = scene.Soundtrack.GetComponent<SoundtrackTime>().elapsedTime,
            timeScale = Time.timeScale, percent = scene.PercentageDisplay.GetComponent<TextMeshPro>().text,
            barScaleZ = scene.ProgressBar.transform.localScale.z, barX = scene.ProgressBar.transform.position.x,
            barDetached = scene.Root.GetComponent<Preloader>().closing, rootActive = scene.Root.activeSelf,
            introActive = intro.active, introShown = scene.Intro.activeSelf, introTime = intro.elapsedTime, introScaleX = scene.Intro.transform.localScale.x,
            textIndex = intro.introTextIndex, clearIndex = intro.clearTextIndex, areaIndex = intro.outerMazeIndex, swapIndex = intro.wallSwapIndex,
            flyAway = intro.flyAway, flyingWall = background.introMazeWalls?.Count > 0 ? background.introMazeWalls[0].transform.localPosition : default,
            wallpaperIndex = wallpaper.index, wallpaperCycling = wallpaper.active, wallpaperFading = wallpaper.fadeOut,
            wall1Alpha = wallpaper.wall1.material.color.a, wallpapersShown = scene.Wallpaper1.activeSelf || scene.Wallpaper2.activeSelf,
            mazeActive = maze.active, clock = maze.elapsedTime, bx = maze.buildStepsX, bz = maze.buildStepsZ,
            kickX = scene.KickDrumText.transform.position.x, snareZ = scene.SnareDrumText.transform.position.z,
            floor = scene.MazeFloor.GetComponent<Renderer>().sharedMaterial.color,
            exploring = explorers.active, explored = explorers.mazeExplored,
            spheres = scene.LightSpheresController.GetComponent<LightSpheresController>().numberOfLights,
            camera = scene.CameraController.transform.position, cameraLook = scene.CameraController.transform.rotation * new Vector3(0, 0, 1),
            cameraRight = scene.CameraController.transform.rotation * new Vector3(1, 0, 0),
            lastTransition = scene.CameraController.GetComponent<CameraController>().lastTransition,
            sphereStates = scene.LightSpheresController.GetComponentsInChildren<LightSphere>()
                .Select(s => (s.transform.position.x, s.dx, s.transform.position.z, s.dz, s.transform.localScale.x, s.boundaryX, s.boundaryZ)).ToArray(),
        };
        // The settled walls' highest point, while the bounce is on, up to a long gap between kicks.
        shot.maxWallY = shot.clock > 91.3f && shot.clock < 92.69f && !shot.exploring
            ? pool.activeWalls.Where(w => w.tag != "Roof" && w.GetComponent<WallEntryFlash>().entryTime >= 1).Max(w => w.transform.position.y) : 0;
        // Taken before the new shot is added, so it is the previous frame's shot, or null on the
        // first call.
        Shot last = Shots.LastOrDefault();
        Shots.Add(shot);

        // A snapshot is taken on the first frame whose introTime reaches a mark, for example 9.49
        // on the previous frame and 9.51 on this one stores key "9.5". A frame that jumps over two
        // marks stores both.
        foreach (float at in new[] { 9.5f, 10.5f, 13.6f })
        {
            if (last != null && last.introTime < at && shot.introTime >= at)
            {
                TextGrids["" + at] = TextGrid(scene.IntroText.GetComponent<IntroText>());
            }
        }
        foreach (float at in new[] { 8f, 9f })
        {
            if (last != null && last.introTime < at && shot.introTime >= at)
            {
                BackgroundGrids["" + at] = Grid(background.introMazeSquares, s => s.horizontalWallObject.activeSelf, s => s.verticalWallObject.activeSelf);
            }
        }
        // Fixed to whatever is first in activeWalls on the first frame the list is not empty, and
        // kept after that.
        if (FirstWallObject == null && pool.activeWalls.Count > 0)
        {
            FirstWallObject = pool.activeWalls[0];
        }
        if (FirstWallObject != null)
        {
            Material material = FirstWallObject.GetComponent<Renderer>().sharedMaterial;
            FirstWall.Add((shot.t, FirstWallObject.transform.position.y, material, material.color, FirstWallObject.GetComponent<WallEntryFlash>().enabled));
        }
        // Runs once, on the frame the explorers switch from inactive to active. The height check
        // compares exactly with 0.3f.
        if (shot.exploring && !last.exploring)
        {
            SettledAtExploring = pool.activeWalls.All(w => w.transform.position.y == 0.3f);
            SimplerAtExploring = pool.activeWalls.All(w => w.GetComponent<Renderer>().sharedMaterial == pool.simplerWallMaterial);
            BouncingAtExploring = pool.bouncingWalls;
        }
        // Vector3 positions are copied here, so later movement of the walls does not change this
        // list.
        if (shot.explored && !last.explored)
        {
            WallsAtLifting = pool.activeWalls.Select(w => (w, w.transform.position)).ToList();
        }
    }

    /// <summary>Targets, thin walls shown and thick walls shown, each as horizontal then vertical.</summary>
    static bool[][,] TextGrid(IntroText text) =>
        Grid(text.introTextSquares, s => s.horizontalTarget, s => s.verticalTarget)
            .Concat(Grid(text.introTextSquares, s => s.horizontalWallObject.activeSelf, s => s.verticalWallObject.activeSelf))
            .Concat(Grid(text.introTextSquares, s => s.horizontalThickWallObject.activeSelf, s => s.verticalThickWallObject.activeSelf)).ToArray();

    /// <summary>
    /// Always reads a fixed 21 by 40 block of squares. Index 0 of the result holds horizontal
    /// pieces and index 1 vertical ones, and TextGrid stacks three such pairs as indices 0 to 5.
    /// </summary>
    public static bool[][,] Grid(IntroMazeSquare[,] squares, Func<IntroMazeSquare, bool> horizontal, Func<IntroMazeSquare, bool> vertical)
    {
        var grids = new[] { new bool[21, 40], new bool[21, 40] };
        for (int i = 0; i < 21; i++)
        {
            for (int j = 0; j < 40; j++)
            {
                grids[0][i, j] = horizontal(squares[i, j]);
                grids[1][i, j] = vertical(squares[i, j]);
            }
        }
        return grids;
    }

    /// <summary>Rows of the grid as a picture: a square's top edge as " --" and its left edge as "|".</summary>
    public static string Picture(bool[,] horizontal, bool[,] vertical, int fromRow, int toRow, int fromColumn, int toColumn)
    {
        // Row and column bounds are inclusive. Each row gives two lines, and trailing spaces are
        // trimmed, so a row with no pieces becomes an empty line. For example, horizontal pieces
        // at the first two columns give " -- --".
        var lines = new List<string>();
        for (int i = fromRow; i <= toRow; i++)
        {
            lines.Add(string.Concat(Enumerable.Range(fromColumn, toColumn - fromColumn + 1).Select(j => horizontal[i, j] ? " --" : "   ")).TrimEnd());
            lines.Add(string.Concat(Enumerable.Range(fromColumn, toColumn - fromColumn + 1).Select(j => vertical[i, j] ? "|  " : "   ")).TrimEnd());
        }
        // The lines are joined without a final newline. A last line that is empty still leaves the
        // text ending in "\n".
        return string.Join("\n", lines);
    }

    /// <summary>The first shot at or after the given play time.</summary>
    public Shot At(float t) => Shots.First(s => s.t >= t);
}
