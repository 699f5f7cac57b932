using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part: builds the scene, plays it in the stand-in player loop and prints what the
/// screen shows once per second of play time. `type` and `dropdown` run the TextMeshPro samples.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length == 3 && args[0] == "type")
        {
            Console.WriteLine(Samples.Type(args[1], args[2]));
        }
        else if (args.Length == 3 && args[0] == "dropdown")
        {
            Console.WriteLine(Samples.Dropdown(int.Parse(args[1]), int.Parse(args[2])));
        }
        else
        {
            Play(args, null);
        }
    }

    /// <summary>
    /// The first argument, if a number, is the play time in seconds (180 by default). Keys are
    /// given as F@45-50 (held from 45 s to 50 s) or S@60 (pressed once); Esc is the escape key.
    /// </summary>
    public static DemoScene Play(string[] args, Action<DemoScene> afterFrame)
    {
        float seconds = 180;
        foreach (string arg in args)
        {
            string[] key = arg.Split('@');
            if (key.Length == 1)
            {
                seconds = float.Parse(arg, CultureInfo.InvariantCulture);
                continue;
            }
            float[] times = key[1].Split('-').Select(t => float.Parse(t, CultureInfo.InvariantCulture)).ToArray();
            Input.Hold(key[0] == "Esc" ? KeyCode.Escape : Enum.Parse<KeyCode>(key[0]), times[0], times[times.Length - 1]);
        }

        DemoScene scene = DemoScene.Build();
        int shownSecond = 0;
        PlayerLoop.Run(seconds, () =>
        {
            afterFrame?.Invoke(scene);
            if (Time.time >= shownSecond + 1)
            {
                shownSecond = (int)Time.time;
                Console.WriteLine(Describe(scene));
            }
        });
        return scene;
    }

    static string Describe(DemoScene scene)
    {
        MazeCreator maze = scene.MazeCreator.GetComponent<MazeCreator>();
        MazeWallsPool pool = scene.MazeWallsPool.GetComponent<MazeWallsPool>();
        int textWalls = scene.IntroText.GetComponent<IntroText>().introTextWalls?.Count(w => w.activeInHierarchy) ?? 0;
        int backgroundWalls = scene.IntroMaze.GetComponent<IntroBackgroundMaze>().introMazeWalls?.Count(w => w.activeInHierarchy) ?? 0;
        int explorers = scene.MazeExplorerController.GetComponentsInChildren<MazeExplorer>().Length;
        int spheres = scene.LightSpheresController.GetComponent<LightSpheresController>().numberOfLights;
        return string.Format(CultureInfo.InvariantCulture,
            "{0,6:F1}s music {1,6:F1}s | loading {2,4} | intro text {3,3} background {4,3} | maze {5}x{6} walls {7,5} explorers {8,5} lifted {9,5} | spheres {10,2} | camera {11}",
            Time.time, scene.Soundtrack.GetComponent<AudioSource>().time,
            scene.Root.activeSelf ? scene.PercentageDisplay.GetComponent<TMPro.TextMeshPro>().text : "-",
            textWalls, backgroundWalls, maze.buildStepsX, maze.buildStepsZ,
            pool.activeWalls.Count(w => w.activeSelf), explorers, pool.liftingWallsIndex, spheres,
            scene.CameraController.transform.position);
    }
}
