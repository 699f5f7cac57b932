/*
 * Runs the intro as a set of timed events. The clock starts from the soundtrack position when
 * Launch is called. Start builds four time-ordered schedules: text writes, text clears, background
 * draw areas and wall-thickness swaps. Each schedule has its own index. Once elapsedTime passes an
 * entry's time, Update advances that schedule's index and hands the work to the IntroText or
 * IntroBackgroundMaze component. Later fixed times scatter the maze squares, launch the
 * MazeCreator, fade and hide the wallpapers, and finally deactivate this object. Until Launch sets
 * active, Update does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class IntroController : MonoBehaviour
{
    public AudioSource soundtrack;
    public GameObject MazeCreator;
    public GameObject IntroText;
    public GameObject IntroMaze;
    public GameObject Wallpaper1;
    public GameObject Wallpaper2;
    public GameObject IntroLight;
    public GameObject Spotlight1;
    public GameObject Spotlight2;
    public GameObject Spotlight3;
    public GameObject Spotlight4;
    /// <summary>
    /// Both arrays stay unset until the fly-away moment, when they are taken from the background
    /// maze and the text grid. FlyAway then moves them on every later frame.
    /// </summary>
    public IntroMazeSquare[,] introMazeSquares1;
    public IntroMazeSquare[,] introMazeSquares2;

    public bool active;
    /// <summary>
    /// Seconds on the intro timeline. Launch seeds it from soundtrack.time, then Update adds
    /// Time.deltaTime. It is not re-read from the audio afterwards.
    /// </summary>
    public float elapsedTime;
    public bool flyAway;
    public bool mazeLaunched;

    /// <summary>
    /// The next entry still to fire. Only the entry at this index is checked, so the list must stay
    /// in ascending startTime order. The same holds for the other index and list pairs below.
    /// </summary>
    public int introTextIndex;
    public List<IntroTextTarget> introTextTargets;

    public int clearTextIndex;
    public List<float> clearTextTimings;

    public int outerMazeIndex;
    public List<MazeThickness> outerMazeThickness;

    public int wallSwapIndex;
    public List<float> wallSwapTimings;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("Hello world!");

        flyAway = false;
        mazeLaunched = false;

        // The lists are recreated here, so any contents assigned before Start are discarded.
        introTextTargets = new List<IntroTextTarget>();
        clearTextTimings = new List<float>();
        outerMazeThickness = new List<MazeThickness>();
        wallSwapTimings = new List<float>();

        introTextIndex = 0;
        outerMazeThickness.Add(new MazeThickness(0.3f, 4, 6));

        // Each block uses a phrase time. Text entries are offset from it, so at 6.62 the words
        // appear 0.1 s and 1.1 s after the draw area changes.
        float t = 6.62f;
        outerMazeThickness.Add(new MazeThickness(t, 4, 6));
        introTextTargets.Add(new IntroTextTarget(t + 0.1f, 5, 8, "NAVIGATE"));
        introTextTargets.Add(new IntroTextTarget(t + 1.1f, 11, 14, "THIS"));

        wallSwapTimings.Add(9.93f);

        float t2 = 13.24f;
        wallSwapTimings.Add(t2);
        // At 13.24 the swap, clear and draw-area lists all fire. Update clears text after writing
        // it within a frame, so the writes are offset to land after the clear rather than be wiped
        // by it.
        clearTextTimings.Add(t2);
        outerMazeThickness.Add(new MazeThickness(t2, 4, 2));
        introTextTargets.Add(new IntroTextTarget(t2 + 1.0f, 5, 5, "A.DEMO.FOR"));
        introTextTargets.Add(new IntroTextTarget(t2 + 3.0f, 11, 4, "REVISION.'23"));

        wallSwapTimings.Add(19.86f);

        float t3 = 26.48f;
        wallSwapTimings.Add(t3);
        clearTextTimings.Add(t3);
        outerMazeThickness.Add(new MazeThickness(t3, 4, 2));
        introTextTargets.Add(new IntroTextTarget(t3 + 0.1f, 5, 4, "RESULTS.ARE"));
        introTextTargets.Add(new IntroTextTarget(t3 + 0.2f, 11, 6, "RANDOM..:P"));

        wallSwapTimings.Add(29.79f);

        float t4 = 33.1f;
        wallSwapTimings.Add(t4);
        clearTextTimings.Add(t4);
        outerMazeThickness.Add(new MazeThickness(t4, 2, 6));
        // Arguments are (time, y, x, text). Glyphs are 5 rows tall, so rows 3, 8 and 13 occupy
        // rows 3–7, 8–12 and 13–17, all inside the 21-row text grid.
        introTextTargets.Add(new IntroTextTarget(t4 + 0.1f, 3, 10, "..F=.FWD"));
        introTextTargets.Add(new IntroTextTarget(t4 + 0.5f, 8, 10, "..S=.SKIP"));
        introTextTargets.Add(new IntroTextTarget(t4 + 1.0f, 13, 8, "ESC=.QUIT"));

        wallSwapTimings.Add(36.41f);

        // Starts nearly flat in x and z, so Update can grow it in once active.
        gameObject.transform.localScale = new Vector3(0.01f, 1, 0.01f);
    }

    // Update is called once per frame
    void Update()
    {
        if (active) {
            elapsedTime += Time.deltaTime;

            // Introduce big sphere
            if (gameObject.transform.localScale.x < 1) {
                // Grows x and z by 3 per second. From 0.01 it reaches 1 in about 0.33 s, and the
                // next check clamps any overshoot to exactly 1.
                gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x + Time.deltaTime * 3, 1, gameObject.transform.localScale.z + Time.deltaTime * 3);
            }
            if (gameObject.transform.localScale.x > 1) {
                gameObject.transform.localScale = new Vector3(1, 1, 1);
            }

            // Handling text
            if (introTextIndex < introTextTargets.Count)
            {
                // At most one text entry fires per frame, so entries due at the same moment fire
                // on consecutive frames. The comparison is strict, so an entry exactly at
                // elapsedTime waits a frame.
                if (elapsedTime > introTextTargets[introTextIndex].startTime)
                {
                    // WriteText takes (startY, startX, word), so yCoord is passed first.
                    IntroText.GetComponent<IntroText>().WriteText(introTextTargets[introTextIndex].yCoord,
                                                                  introTextTargets[introTextIndex].xCoord,
                                                                  introTextTargets[introTextIndex].text);
                    introTextIndex += 1;
                }
            }

            if (clearTextIndex < clearTextTimings.Count)
            {
                if (elapsedTime > clearTextTimings[clearTextIndex])
                {
                    IntroText.GetComponent<IntroText>().ClearText();
                    clearTextIndex += 1;
                }
            }

            // Setting wall thicknesses
            if (outerMazeIndex < outerMazeThickness.Count)
            {
                if (elapsedTime > outerMazeThickness[outerMazeIndex].startTime)
                {
                    IntroMaze.GetComponent<IntroBackgroundMaze>().SetDrawArea(outerMazeThickness[outerMazeIndex].yThickness,
                                                                              outerMazeThickness[outerMazeIndex].xThickness);
                    outerMazeIndex += 1;
                }
            }

            // Swapping wall thickness
            if (wallSwapIndex < wallSwapTimings.Count) {
                if (elapsedTime > wallSwapTimings[wallSwapIndex]) {
                    IntroText.GetComponent<IntroText>().SwapThickness();
                    wallSwapIndex += 1;
                }
            }

            // The square arrays are captured once, guarded by flyAway. Moving them continues on
            // every frame after.
            if (elapsedTime > 39.72f && !flyAway) {
                flyAway = true;
                introMazeSquares1 = IntroMaze.GetComponent<IntroBackgroundMaze>().introMazeSquares;
                introMazeSquares2 = IntroText.GetComponent<IntroText>().introTextSquares;
            }
            if (flyAway) {
                FlyAway(introMazeSquares1);
                FlyAway(introMazeSquares2);
            }

            // Runs once, guarded by mazeLaunched. Setting the wallpaper's active to false stops
            // its crossfade cycling, while fadeOut keeps draining its alpha.
            if (elapsedTime > 40.55f && !mazeLaunched) {
                mazeLaunched = true;
                MazeCreator.GetComponent<MazeCreator>().Launch();
                GetComponent<IntroWallpaper>().fadeOut = true;
                GetComponent<IntroWallpaper>().active = false;
            }
            // This repeats on every frame after 46.34 s until the object deactivates.
            if (elapsedTime > 46.34f) {
                Wallpaper1.SetActive(false);
                Wallpaper2.SetActive(false);
            }
            // Deactivating this object stops its Update, which ends the whole sequence.
            if (elapsedTime > 59.58) {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Moves every non-null wall object of each square by the square's (dx, dy) times frame time.
    /// dy is applied to local z, so the drift stays in the x–z plane at the original height.
    /// </summary>
    public void FlyAway(IntroMazeSquare[,] squares) {
        foreach(var item in squares) {
            if (item.verticalWallObject != null)
            {
                item.verticalWallObject.transform.localPosition = new Vector3(item.verticalWallObject.transform.localPosition.x + item.dx * Time.deltaTime, item.verticalWallObject.transform.localPosition.y, item.verticalWallObject.transform.localPosition.z + item.dy * Time.deltaTime);
            }
            if (item.verticalThickWallObject != null)
            {
                item.verticalThickWallObject.transform.localPosition = new Vector3(item.verticalThickWallObject.transform.localPosition.x + item.dx * Time.deltaTime, item.verticalThickWallObject.transform.localPosition.y, item.verticalThickWallObject.transform.localPosition.z + item.dy * Time.deltaTime);
            }
            if (item.horizontalWallObject != null)
            {
                item.horizontalWallObject.transform.localPosition = new Vector3(item.horizontalWallObject.transform.localPosition.x + item.dx * Time.deltaTime, item.horizontalWallObject.transform.localPosition.y, item.horizontalWallObject.transform.localPosition.z + item.dy * Time.deltaTime);
            }
            if (item.horizontalThickWallObject != null)
            {
                item.horizontalThickWallObject.transform.localPosition = new Vector3(item.horizontalThickWallObject.transform.localPosition.x + item.dx * Time.deltaTime, item.horizontalThickWallObject.transform.localPosition.y, item.horizontalThickWallObject.transform.localPosition.z + item.dy * Time.deltaTime);
            }
        }
    }
    /// <summary>
    /// Turns on the wallpapers and spotlights, activates the maze and text components, and syncs
    /// the clock. For example, if the track is at 5 s, the 6.62 s entries fire about 1.6 s later.
    /// </summary>
    public void Launch()
    {
        Wallpaper1.SetActive(true);
        Wallpaper2.SetActive(true);
        Spotlight1.SetActive(true);
        Spotlight2.SetActive(true);
        Spotlight3.SetActive(true);
        Spotlight4.SetActive(true);

        IntroMaze.GetComponent<IntroBackgroundMaze>().active = true;
        IntroText.GetComponent<IntroText>().active = true;
        active = true;
        elapsedTime = soundtrack.time;
    }
}
