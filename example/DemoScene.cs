/*
 * Builds, in code, the scene the demo plays, hands each script the objects, prefabs and materials
 * it reads, and returns the handles that the host inspects. Build works in one pass: first the
 * soundtrack and timing helpers, then the maze with its floor, drum texts, light, camera, wall
 * prefabs and the sphere and explorer prefabs, then the intro, and last the loading screen, whose
 * Preloader gets references to most of the others. Make and Text create scene objects, Piece and
 * Wall start from PlayerLoop.Prefab, and Plain makes one-colour materials. Fields with numbered
 * names are filled by reflection, so each name those loops form has to exist as a public field.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The scene that Unity would load, built in code: its objects, their components and the fields
/// that the scripts read. Placeholders have no art: each material is a plain colour.
/// </summary>
public class DemoScene
{
    /// <summary>
    /// Root holds the loading screen; Program.Describe prints the percentage text only while
    /// Root.activeSelf is true, and "-" otherwise.
    /// </summary>
    public GameObject Root;
    public GameObject ProgressBar;
    public GameObject PercentageDisplay;
    public GameObject Soundtrack;
    public GameObject Intro;
    public GameObject IntroText;
    public GameObject IntroMaze;
    public GameObject Wallpaper1;
    public GameObject Wallpaper2;
    public GameObject MazeCreator;
    public GameObject MazeFloor;
    public GameObject KickDrumText;
    public GameObject SnareDrumText;
    public GameObject MazeWallsPool;
    public GameObject LightSpheresController;
    public GameObject MazeExplorerController;
    public GameObject CameraController;

    public static DemoScene Build()
    {
        var scene = new DemoScene();

        scene.Soundtrack = Make("Soundtrack");
        // This is the scene's only AudioSource; MazeCreator, IntroController, IntroBackgroundMaze
        // and Preloader are all given this same instance below.
        AudioSource music = scene.Soundtrack.AddComponent<AudioSource>();
        scene.Soundtrack.AddComponent<SoundtrackTime>();
        Make("TimelineController").AddComponent<TimelineController>();
        GameObject musicTiming = Make("MusicTiming");
        musicTiming.AddComponent<MusicTiming>();
        GameObject alphabet = Make("AlphabetContainer");
        alphabet.AddComponent<AlphabetContainer>();

        // The maze
        scene.MazeCreator = Make("Maze Creator");
        // Tagged so the object can be looked up by tag; in the stub engine, setting a tag on an
        // object that is already in the scene registers it under that tag at once.
        scene.MazeCreator.tag = "MazeCreator";
        scene.MazeFloor = Make("MazeFloor");
        scene.MazeFloor.AddComponent<MeshRenderer>().material = Plain("MazeFloor", 0.15f, 0.15f, 0.15f);
        scene.MazeFloor.AddComponent<MazeFloorColor>();
        scene.KickDrumText = Text("KickDrumText", "KICK", null);
        scene.KickDrumText.transform.position = new Vector3(2, 0.5f, -3);
        scene.SnareDrumText = Text("SnareDrumText", "SNARE", null);
        scene.SnareDrumText.transform.position = new Vector3(-3, 0.5f, 2);
        // Made inactive, like the sphere controller, the wallpapers and the spotlights below; the
        // third argument of Make is the active flag.
        GameObject mazeLight = Make("MazeDirectionalLight", null, false);
        mazeLight.AddComponent<Light>();
        scene.CameraController = Make("CameraController");
        scene.CameraController.transform.position = new Vector3(0, 20, -20);
        // The MazeCreator component is only added further down; that order works because
        // CameraController reads it in Update, which runs after Build has returned and the player
        // loop has started.
        scene.CameraController.AddComponent<CameraController>().MazeCreator = scene.MazeCreator;

        scene.MazeWallsPool = Make("MazeWallsPool");
        MazeWallsPool pool = scene.MazeWallsPool.AddComponent<MazeWallsPool>();
        pool.CameraController = scene.CameraController;
        pool.simplerWallMaterial = Plain("SimplerWall", 0.5f, 0.5f, 0.6f);
        Material wallMaterial = Plain("MazeWall", 0.2f, 0.3f, 1f);
        // Each wall prefab stands at its offset inside the unit cell; NewWall adds the cell.
        pool.MazeWallNorth = Wall("MazeWallNorth", new Vector3(0.5f, 0.3f, 1f), 0, wallMaterial);
        pool.MazeWallSouth = Wall("MazeWallSouth", new Vector3(0.5f, 0.3f, 0f), 0, wallMaterial);
        pool.MazeWallEast = Wall("MazeWallEast", new Vector3(1f, 0.3f, 0.5f), 90, wallMaterial);
        pool.MazeWallWest = Wall("MazeWallWest", new Vector3(0f, 0.3f, 0.5f), 90, wallMaterial);
        pool.MazeWallRoof = Wall("MazeWallRoof", new Vector3(0.5f, 0.75f, 0.5f), 0, wallMaterial);
        pool.MazeWallRoof.tag = "Roof";
        // Overrides the scale that Wall set, turning the roof into a flat 1 by 0.05 by 1 slab
        // across the whole cell.
        pool.MazeWallRoof.transform.localScale = new Vector3(1, 0.05f, 1);

        scene.LightSpheresController = Make("LightSpheresController", null, false);
        GameObject sphere = PlayerLoop.Prefab("LightSphere");
        sphere.AddComponent<MeshRenderer>().material = Plain("LightSphere", 1, 1, 1);
        sphere.AddComponent<LightSphere>().MazeCreator = scene.MazeCreator;
        // Make parents the light under the sphere prefab, and SetParent gives the child the
        // parent's scene membership, so the light is copied along whenever the sphere is
        // instantiated.
        Make("SphereLight", sphere).AddComponent<Light>();
        scene.LightSpheresController.AddComponent<LightSpheresController>().LightSphere = sphere;

        scene.MazeExplorerController = Make("MazeExplorerController");
        scene.MazeExplorerController.tag = "MazeExplorerController";
        MazeExplorerController explorers = scene.MazeExplorerController.AddComponent<MazeExplorerController>();
        explorers.MazeExplorerPrefab = PlayerLoop.Prefab("MazeExplorer");
        explorers.MazeExplorerPrefab.AddComponent<MeshRenderer>();
        explorers.MazeExplorerPrefab.AddComponent<MazeExplorer>();
        explorers.MazeExplorerPrefab.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        // Sets explorerMaterial1 to explorerMaterial13 by name, with colours running from nearly
        // green to red as i grows: i = 1 gives (0.08, 0.92, 0.5) and i = 13 gives (1, 0, 0.5).
        // GetField finds only public fields, and a missing name gives null, so SetValue would
        // throw.
        for (int i = 1; i <= 13; i++)
        {
            typeof(MazeExplorerController).GetField("explorerMaterial" + i).SetValue(explorers, Plain("Explorer" + i, i / 13f, 1 - i / 13f, 0.5f));
        }

        // Its references are set right after it is added; the wall prefabs come from the pool, so
        // the creator and the pool share the same five prefab objects.
        MazeCreator creator = scene.MazeCreator.AddComponent<MazeCreator>();
        creator.audiosource = music;
        creator.MazeFloor = scene.MazeFloor;
        creator.MazeWallNorth = pool.MazeWallNorth;
        creator.MazeWallSouth = pool.MazeWallSouth;
        creator.MazeWallEast = pool.MazeWallEast;
        creator.MazeWallWest = pool.MazeWallWest;
        creator.MazeWallRoof = pool.MazeWallRoof;
        creator.MazeWallsPool = scene.MazeWallsPool;
        creator.LightSpheresController = scene.LightSpheresController;
        creator.MazeExplorerController = scene.MazeExplorerController;
        creator.CameraController = scene.CameraController;
        creator.MusicTiming = musicTiming;
        creator.MazeDirectionalLight = mazeLight;
        creator.KickDrumText = scene.KickDrumText;
        creator.SnareDrumText = scene.SnareDrumText;

        // The intro
        scene.Intro = Make("Intro");
        IntroController intro = scene.Intro.AddComponent<IntroController>();
        IntroWallpaper wallpaper = scene.Intro.AddComponent<IntroWallpaper>();
        scene.IntroText = Make("IntroText", scene.Intro);
        IntroText text = scene.IntroText.AddComponent<IntroText>();
        scene.IntroMaze = Make("IntroMaze", scene.Intro);
        IntroBackgroundMaze background = scene.IntroMaze.AddComponent<IntroBackgroundMaze>();
        scene.Wallpaper1 = Make("Wallpaper1", scene.Intro, false);
        scene.Wallpaper2 = Make("Wallpaper2", scene.Intro, false);
        // IntroWallpaper gets the wallpapers' renderers, not the objects; the objects themselves
        // go to IntroController further down.
        wallpaper.wall1 = scene.Wallpaper1.AddComponent<MeshRenderer>();
        wallpaper.wall2 = scene.Wallpaper2.AddComponent<MeshRenderer>();
        // Fills w000 to w050, 51 fields in all, each with the same grey; ToString("000") pads the
        // number to three digits, so 7 becomes w007.
        for (int i = 0; i <= 50; i++)
        {
            typeof(IntroWallpaper).GetField("w" + i.ToString("000")).SetValue(wallpaper, Plain("w" + i.ToString("000"), 0.6f, 0.6f, 0.6f));
        }
        var spotlights = new List<GameObject>();
        // Four inactive spotlights, each with a Light, are stored at index i - 1 and handed to
        // IntroController as Spotlight1 to Spotlight4.
        for (int i = 1; i <= 4; i++)
        {
            spotlights.Add(Make("Spotlight" + i, scene.Intro, false));
            spotlights[i - 1].AddComponent<Light>();
        }
        GameObject introLight = Make("IntroLight", scene.Intro);
        introLight.AddComponent<Light>();

        intro.soundtrack = music;
        intro.MazeCreator = scene.MazeCreator;
        intro.IntroText = scene.IntroText;
        intro.IntroMaze = scene.IntroMaze;
        intro.Wallpaper1 = scene.Wallpaper1;
        intro.Wallpaper2 = scene.Wallpaper2;
        intro.IntroLight = introLight;
        intro.Spotlight1 = spotlights[0];
        intro.Spotlight2 = spotlights[1];
        intro.Spotlight3 = spotlights[2];
        intro.Spotlight4 = spotlights[3];

        text.AlphabetContainer = alphabet;
        text.introMaze = scene.IntroText;
        text.introRegularWallVert = Piece("introRegularWallVert");
        text.introRegularWallHoriz = Piece("introRegularWallHoriz");
        text.introTextWallVert = Piece("introTextWallVert");
        text.introTextWallHoriz = Piece("introTextWallHoriz");
        background.introMazeWallVert = Piece("introMazeWallVert");
        background.introMazeWallHoriz = Piece("introMazeWallHoriz");
        background.Soundtrack = music;

        // The loading screen
        scene.Root = Make("Root");
        Preloader preloader = scene.Root.AddComponent<Preloader>();
        scene.ProgressBar = Make("ProgressBar", scene.Root);
        scene.ProgressBar.transform.localScale = new Vector3(0.35f, 1f, 0f);
        scene.PercentageDisplay = Text("PercentageDisplay", "0%", scene.Root);
        preloader.Root = scene.Root;
        preloader.MazeCreator = scene.MazeCreator;
        preloader.MazeExplorerController = scene.MazeExplorerController;
        preloader.MazeWallsPool = scene.MazeWallsPool;
        preloader.ProgressBar = scene.ProgressBar;
        preloader.PercentageDisplay = scene.PercentageDisplay;
        preloader.Intro = scene.Intro;
        preloader.IntroText = scene.IntroText;
        preloader.IntroBackgroundMaze = scene.IntroMaze;
        preloader.Soundtrack = music;

        return scene;
    }

    /// <summary>
    /// A null parent leaves the object at the root. The parent is attached before SetActive, so the
    /// activeInHierarchy check inside SetActive already takes the parent's state into account.
    /// Passing false makes the object inactive even when its parent is active.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var gameObject = new GameObject(name);
        if (parent != null)
        {
            gameObject.transform.SetParent(parent.transform);
        }
        gameObject.SetActive(active);
        return gameObject;
    }

    /// <summary>
    /// The three-argument Color sets alpha to 1; the name only labels the material.
    /// </summary>
    static Material Plain(string name, float r, float g, float b) => new Material { name = name, color = new Color(r, g, b) };

    /// <summary>
    /// Puts a TextMeshPro component on a fresh object; a null parent leaves it at the root, as for
    /// the drum texts.
    /// </summary>
    static GameObject Text(string name, string text, GameObject parent)
    {
        GameObject gameObject = Make(name, parent);
        gameObject.AddComponent<TextMeshPro>().text = text;
        return gameObject;
    }

    static GameObject Piece(string name)
    {
        GameObject piece = PlayerLoop.Prefab(name);
        piece.AddComponent<MeshRenderer>().material = Plain(name, 1, 1, 1);
        return piece;
    }

    /// <summary>
    /// Places the prefab at the offset in world space and turns it about y by the given degrees; 90
    /// for the east and west walls makes them run along z. It is sized to a thin slab 1.05 long,
    /// 0.6 high and 0.05 deep. The renderer and WallEntryFlash hold the same material object, which
    /// all four side walls and the roof share.
    /// </summary>
    static GameObject Wall(string name, Vector3 offset, float turn, Material material)
    {
        GameObject wall = PlayerLoop.Prefab(name);
        wall.transform.position = offset;
        wall.transform.rotation = Quaternion.Euler(0, turn, 0);
        wall.transform.localScale = new Vector3(1.05f, 0.6f, 0.05f);
        wall.AddComponent<MeshRenderer>().material = material;
        wall.AddComponent<WallEntryFlash>().originalMaterial = material;
        return wall;
    }
}
