/*
 * Shows a loading screen while object pools are filled a few objects per frame, scaling the batch
 * size to the frame time. Explorers are preloaded first. Walls start only once the explorer pool
 * reports it is complete. After that, the progress bar is detached and flung away, the soundtrack
 * starts and the screen collapses before the intro is launched.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class Preloader : MonoBehaviour
{

    public GameObject Root;
    public GameObject MazeCreator;
    public GameObject MazeExplorerController;
    public GameObject MazeWallsPool;

    public GameObject ProgressBar;
    public GameObject PercentageDisplay;

    public GameObject Intro;
    public GameObject IntroText;
    public GameObject IntroBackgroundMaze;

    public bool preloadingMazeExplorers = true;
    public bool preloadingMazeWalls = true;

    public bool mazeWallsPreloadComplete;

    int objectsPerCall = 1;

    public int totalObjectsPreloaded;
    int totalObjectsToPreload = 50000;

    float targetFrameTime = 0.05f;

    public AudioSource Soundtrack;

    public bool closing;
    public float closingDelay;

    void Start()
    {

        closing = false;
        closingDelay = 0f;

        preloadingMazeExplorers = true;
        mazeWallsPreloadComplete = false;
        // Walls begin as false regardless of the field initializer. They are switched on only
        // after the explorer pool finishes.
        preloadingMazeWalls = false;

        objectsPerCall = 1;

        totalObjectsPreloaded = 0;

        Invoke("Preloads",0.1f);

    }

    void Update()
    {

        // Frames under 0.05 s raise the batch by 2, and frames under 0.5 s raise it by 1. In the
        // 0.05 to 0.5 s range, the raise and the lowering cancel out once the batch is above 1.
        if (Time.deltaTime < targetFrameTime * 10)
        {
            objectsPerCall += 1;
        }

        if (Time.deltaTime < targetFrameTime)
        {
            objectsPerCall += 1;
        }

        if (Time.deltaTime > targetFrameTime && objectsPerCall>1)
        {
            objectsPerCall -= 1;
        }


        // The progress is scaled up by 1.05 and clamped to 100. For example, 25000 of 50000 gives
        // 52.5, which Convert.ToInt16 rounds to 52.
        int totalPercentage = System.Convert.ToInt16(((totalObjectsPreloaded*1f/totalObjectsToPreload)*100)*1.05f);

        if (totalPercentage > 100) {totalPercentage = 100;}

        PercentageDisplay.GetComponent<TextMeshPro>().text = totalPercentage.ToString() + "%";

        if (!closing)
        {
            // The bar grows along z from its far end. At 50%, its z position is 4.9 and its z
            // scale is 0.975.
            ProgressBar.transform.localPosition = new Vector3(ProgressBar.transform.localPosition.x,ProgressBar.transform.localPosition.y,9.8f - 9.8f * totalPercentage * 0.01f);
            ProgressBar.transform.localScale = new Vector3(ProgressBar.transform.localScale.x,ProgressBar.transform.localScale.y,1.95f * totalPercentage * 0.01f);
        }


        //Maze explorers
        if (preloadingMazeExplorers && !MazeExplorerController.GetComponent<MazeExplorerController>().preloadComplete)
        {
            MazeExplorerController.GetComponent<MazeExplorerController>().ExplorerObjectPool(objectsPerCall);
            totalObjectsPreloaded += objectsPerCall;

        }

        if (MazeExplorerController.GetComponent<MazeExplorerController>().preloadComplete)
        {
            preloadingMazeExplorers = false;
            preloadingMazeWalls = true;
            

        }

        //Maze walls
        if (preloadingMazeWalls)
        {
            if (!MazeWallsPool.GetComponent<MazeWallsPool>().preloadComplete)
            {
                MazeWallsPool.GetComponent<MazeWallsPool>().WallObjectPool(objectsPerCall);
                totalObjectsPreloaded += objectsPerCall;
            }

            if (MazeWallsPool.GetComponent<MazeWallsPool>().preloadComplete && !closing)
            {
                Vector3 pbPosition = ProgressBar.transform.position;
                // The bar is detached from its parent and put back at its previous world position,
                // so it can fly off on its own.
                ProgressBar.transform.SetParent(null);
                ProgressBar.transform.position = pbPosition;

                closing = true;
            }

        }

    }

    void FixedUpdate()
    {

        if (closing)
        {


            // During closing, the bar drifts up and sideways while spinning, with movement scaled
            // by the fixed step.
            ProgressBar.transform.localScale = new Vector3(0.35f,1f,2.5f);

            ProgressBar.transform.localPosition = new Vector3(ProgressBar.transform.localPosition.x + Time.deltaTime*50, ProgressBar.transform.localPosition.y + Time.deltaTime*30, ProgressBar.transform.localPosition.z);


            ProgressBar.transform.localRotation = Quaternion.Euler(0, 0, Time.deltaTime * -250) * ProgressBar.transform.localRotation;

            if (!Soundtrack.isPlaying)
            {
                Soundtrack.Play();
            }

            closingDelay += Time.deltaTime;

            // After 1.5 seconds, Root is flattened along z by 0.025 per step down to 0.2. Then it
            // is narrowed along x. Starting from a z scale of 1, the first phase takes about 32
            // steps.
            if (closingDelay > 1.5f)
            {

                Root.transform.localScale -= new Vector3 (0, 0, 0.025f);

                if (Root.transform.localScale.z < 0.2)
                {

                    Root.transform.localScale = new Vector3 (Root.transform.localScale.x,Root.transform.localScale.y,0.2f);

                    Root.transform.localScale -= new Vector3 (0.025f, 0, 0);

                }

                // Once Root is narrower than 0.1, the intro is launched and the loading screen is
                // hidden.
                if (Root.transform.localScale.x < 0.1)
                {
                    Intro.GetComponent<IntroController>().Launch();
                    ProgressBar.SetActive(false);
                    Root.SetActive(false);
                }


            }


        }

    }


    /// <summary>
    /// Called 0.1 seconds after Start through Invoke, to set up the intro text and its background
    /// maze.
    /// </summary>
    void Preloads()
    {

        IntroText.GetComponent<IntroText>().Initialize();
        IntroBackgroundMaze.GetComponent<IntroBackgroundMaze>().Initialize();

    }


}
