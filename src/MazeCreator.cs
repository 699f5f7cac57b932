using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grows a maze cell by cell as music timings pass: each kick adds a column at buildStepsX, each
/// snare adds a row at buildStepsZ, and once both lists run out the outer boundary is closed and
/// explorers are started.
/// </summary>
public class MazeCreator : MonoBehaviour
{
    //generally helpful variables
    public int speedMultiplier = 1;
    public bool active;
    private float skipTime;

    //a bunch of objects
    public AudioSource audiosource;
    public GameObject MazeFloor;
    public GameObject MazeWallSouth;
    public GameObject MazeWallNorth;
    public GameObject MazeWallEast;
    public GameObject MazeWallWest;
    public GameObject MazeWallRoof;
    public List<GameObject> MazeWalls;
    public GameObject MazeWallsPool;
    public GameObject LightSpheresController;
    public GameObject MazeExplorerController;
    public GameObject CameraController;
    public GameObject MusicTiming;
    public GameObject MazeDirectionalLight;
    public GameObject KickDrumText;
    public GameObject SnareDrumText;

    /// <summary>
    /// Fixed 200 by 200 grid; BuildWalls reads x+1 and z+1, so a timing list with 199 or more
    /// entries would index past the end.
    /// </summary>
    public MazeSquare[,] mazeFloorSquares = new MazeSquare[200, 200];

    //Time measurements
    public int buildStepsX;
    public int buildStepsZ;
    public int mazeSizeX;
    public int mazeSizeZ;
    public float elapsedTime;
    private float[] timingsSnare;
    private int timingsSnareIndex;
    private bool completedSnare;

    private float[] timingsKick;
    private int timingsKickIndex;
    private bool completedKick;

    private float[] timingsCymbal;
    private int timingsCymbalIndex;
    private bool completedCymbal;

    private bool launchedExplorers;



    // Start is called before the first frame update
    void Start()
    {
        speedMultiplier = 1;
        skipTime = 10f;
        active = false;
        // Every cell is filled up front, so BuildWalls and CountWalls never meet a null square,
        // even for neighbours not yet built.
        mazeFloorSquares = new MazeSquare[200, 200];
        for(int x = 0; x < mazeFloorSquares.GetLength(0); x++)
        {
            for(int z = 0; z < mazeFloorSquares.GetLength(1); z++)
            {
                mazeFloorSquares[x, z] = new MazeSquare();
            }
        }
        // Starting at 1 rather than 0 makes the first kick and first snare both reach
        // BuildWalls(1, 1), the special starting-square case.
        buildStepsX = 1;
        buildStepsZ = 1;

        // Each timing list must hold at least one value, because FixedUpdate reads index 0 before
        // checking completion.
        timingsKick = MusicTiming.GetComponent<MusicTiming>().kickTiming;
        timingsSnare = MusicTiming.GetComponent<MusicTiming>().snareTiming;
        timingsCymbal = MusicTiming.GetComponent<MusicTiming>().cymbalTiming;
    }

    // Update is called once per frame
    void Update()
    {
        // F fast-forwards the maze clock, S skips it ahead, and Esc quits.
        speedMultiplier = Input.GetKey(KeyCode.F) ? 4 : 1;
        if (Input.GetKeyDown(KeyCode.S))
        {
            elapsedTime += skipTime;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    private void FixedUpdate()
    {
        
        if (active)
        {
            //firstly, just update the time since active
            elapsedTime += Time.fixedDeltaTime * speedMultiplier;
            CameraController.GetComponent<CameraController>().SetElapsedTime(elapsedTime);
            //secondly check if the time is right for kick drum
            if (!completedKick && elapsedTime > timingsKick[timingsKickIndex])
            {
                // The index is advanced before checking for the end, so the last timing only sets
                // completedKick and builds nothing; a list of n timings builds n - 1 columns.
                timingsKickIndex++;
                if (timingsKickIndex == timingsKick.Length)
                {
                    completedKick = true;
                }

                if (!completedKick)
                {
                    MazeWallsPool.GetComponent<MazeWallsPool>().BounceWalls();
                    //need to be able to build at least the faster short wall of the rectangle, but we need this to run once on time for every zstep simultaneously.
                    for (int iter = 0; iter < buildStepsZ; iter++)
                    {
                        // Column buildStepsX is built for every row reached so far, so the grid
                        // stays rectangular while both sides grow at different rates.
                        BuildWalls(buildStepsX, iter);
                        if (buildStepsX > 0)
                        {
                            // Floor is centred on half the built width and scaled by a tenth of it
                            // plus one, which fits a plane ten units wide: at 20 columns it sits
                            // at x = 10 with scale 3.
                            MazeFloor.transform.position = new Vector3(buildStepsX / 2f, MazeFloor.transform.position.y, MazeFloor.transform.position.z);
                            MazeFloor.transform.localScale = new Vector3((buildStepsX / 10f) + 1, MazeFloor.transform.localScale.y, MazeFloor.transform.localScale.z);
                            KickDrumText.transform.position = new Vector3((((float)buildStepsX) / 2) + 2, KickDrumText.transform.position.y, KickDrumText.transform.position.z);
                            MazeFloor.GetComponent<MazeFloorColor>().FlashKick();
                            LightSpheresController.GetComponent<LightSpheresController>().PushSpheresKick();
                        }
                    }
                    // Incremented after the loop, so buildStepsX ends one past the last built
                    // column and later serves as the maze width.
                    buildStepsX++;

                }
            }

            //and thirdly check if the time is right for snare drum
            if(!completedSnare && elapsedTime > timingsSnare[timingsSnareIndex])
            {
                timingsSnareIndex++;
                if (timingsSnareIndex == timingsSnare.Length)
                {
                    completedSnare = true;
                }

                if (!completedSnare)
                {
                    //need to be able to build at least the slower long wall of the rectangle, but we need this to run once on time for every zstep simultaneously.
                    for (int iter = 0; iter < buildStepsX; iter++)
                    {
                        // Same as the kick branch but along z: row buildStepsZ is built across
                        // every column reached so far.
                        BuildWalls(iter, buildStepsZ);
                        if (buildStepsZ > 0)
                        {
                            MazeFloor.transform.position = new Vector3(MazeFloor.transform.position.x, MazeFloor.transform.position.y, buildStepsZ / 2f);
                            MazeFloor.transform.localScale = new Vector3(MazeFloor.transform.localScale.x, MazeFloor.transform.localScale.y, (buildStepsZ / 10f) + 1);
                            SnareDrumText.transform.position = new Vector3(SnareDrumText.transform.position.x, SnareDrumText.transform.position.y, (((float)buildStepsZ) / 2) + 2);
                            MazeFloor.GetComponent<MazeFloorColor>().FlashSnare();
                            LightSpheresController.GetComponent<LightSpheresController>().PushSpheresSnare();
                        }
                    }
                    buildStepsZ++;

                }
            }
            //and finally check if the time is right for the cymbal
            if(!completedCymbal && elapsedTime > timingsCymbal[timingsCymbalIndex])
            {
                // As with kick and snare, the final cymbal timing only marks completion and does
                // not flash.
                timingsCymbalIndex++;
                if(timingsCymbalIndex == timingsCymbal.Length)
                {
                    completedCymbal = true;
                }
                if (!completedCymbal)
                {
                    //simple flash for complete silence
                    MazeFloor.GetComponent<MazeFloorColor>().FlashMazeFloor();
                }
            }
            //once both have generated their full amounts, we can go on and do this
            if(!launchedExplorers && completedSnare && completedKick)
            {
                //first finish off the haphazard boundaries
                mazeSizeX = buildStepsX;
                mazeSizeZ = buildStepsZ;
                for(int x = 0; x < mazeSizeX; x++)
                {
                    // Closes any gap along the top row, checking each square first so no wall is
                    // placed twice.
                    if (!mazeFloorSquares[x, mazeSizeZ - 1].northWall)
                    {
                        MazeWallsPool.GetComponent<MazeWallsPool>().NewWall("north", new Vector3(x, 0, mazeSizeZ - 1));
                        mazeFloorSquares[x, mazeSizeZ - 1].northWall = true;
                        CheckForFullSquare(x, mazeSizeZ - 1);
                    }
                    
                }
                for(int z = 0; z < mazeSizeZ; z++)
                {
                    if (!mazeFloorSquares[mazeSizeX - 1, z].eastWall)
                    {
                        MazeWallsPool.GetComponent<MazeWallsPool>().NewWall("east", new Vector3(mazeSizeX - 1, 0, z));
                        mazeFloorSquares[mazeSizeX - 1, z].eastWall = true;
                        CheckForFullSquare(mazeSizeX - 1, z);
                    }
                }
                // Squares start with explored = true, so only cells inside the finished maze are
                // reset to unexplored for the explorers.
                for(int x = 0; x < mazeSizeX; x++)
                {
                    for(int z = 0; z < mazeSizeZ; z++)
                    {
                        mazeFloorSquares[x, z].explored = false;
                    }
                }
                
                // Walls are settled and their flash effect turned off before the explorers are
                // switched on.
                MazeWallsPool.GetComponent<MazeWallsPool>().StopBouncingWalls();
                MazeWallsPool.GetComponent<MazeWallsPool>().SwapIntoSimplerTextures();
                MazeExplorerController.GetComponent<MazeExplorerController>().active = true;
                launchedExplorers = true;
            }

        }
        
    }

    //meat and bones of algorithm to probabilistically generate nice mazes
    public void BuildWalls(int x, int z)
    {
        //what we will use to enforce interesting puzzling spaces. counted by walls created, modified by weird logic chains above
        int wallCount = 0;
        // Limits how many walls a square and its neighbour may have once a wall is added; deep
        // inside the maze (both coordinates above 10) it becomes 3 seven times in ten, 2 twice in
        // ten, and 4 once in ten.
        int wallCountLimit = 2;
        if(x > 10 && z > 10)
        {
            wallCountLimit = 2;
            int rand = Random.Range(0, 10);
            if(rand < 7)
            {
                wallCountLimit = 3;
            }
            if(rand == 0)
            {
                wallCountLimit = 4;
            }
        }
        //to hold the bool for random pick of wall or not by wallcount requirements
        bool randomPick = true;

        //Firstly, special generation for starting square
        if(x == 1 && z == 1)
        {
            // The first square gets its outer south and west walls, pulled slightly outward, and
            // nothing random.
            MazeWallsPool.GetComponent<MazeWallsPool>().NewWall("south", new Vector3(0, 0, -0.01f));
            mazeFloorSquares[0, 0].southWall = true;
            MazeWallsPool.GetComponent<MazeWallsPool>().NewWall("westedge", new Vector3(0, 0, 0));
            mazeFloorSquares[0, 0].westWall = true;
            return;
        }
        //Otherwise normal operation:
        //edges
        if(x == 0)
        {
            MazeWallsPool.GetComponent<MazeWallsPool>().NewWall("westedge", new Vector3(x, 0, z));
            wallCount++;
            mazeFloorSquares[x, z].westWall = true;
        }
        else if(z == 0)
        {
            MazeWallsPool.GetComponent<MazeWallsPool>().NewWall("southedge", new Vector3(x, 0, z));
            wallCount++;
            mazeFloorSquares[x, z].southWall = true;
        }
        //always check the walls for first, as these are the ones that could change the wall counts by existing without us calling them
        if(z > 0)
        {
            if(mazeFloorSquares[x, z - 1].northWall)
            {
                wallCount++;
                mazeFloorSquares[x, z].southWall = true;
            }
            if (mazeFloorSquares[x, z + 1].southWall)
            {
                wallCount++;
                mazeFloorSquares[x, z].northWall = true;
            }
        }
        if (x > 0)
        {
            if (mazeFloorSquares[x - 1, z].eastWall)
            {
                wallCount++;
                mazeFloorSquares[x, z].westWall = true;
            }
            if (mazeFloorSquares[x + 1, z].westWall)
            {
                wallCount++;
                mazeFloorSquares[x, z].eastWall = true;
            }
        }
        //Vector3 to hold local offset for generated walls relative to game world (0,0,0) origin
        Vector3 offset = new Vector3(x, 0, z);
        //now allow wall randomization according to the wall limits
        //north wall
        randomPick = Random.Range(0, 3) == 0;
        if (!mazeFloorSquares[x, z].northWall)
        {
            if (randomPick && wallCount < wallCountLimit && CountWalls(x, z + 1) < wallCountLimit)
            {
                MazeWallsPool.GetComponent<MazeWallsPool>().NewWall("north", offset);
                wallCount++;
                mazeFloorSquares[x, z].northWall = true;
                mazeFloorSquares[x, z + 1].southWall = true;
                CheckForFullSquare(x, z + 1);

            }

        }
        //south wall
        randomPick = Random.Range(0, 3) == 0;

        if (!mazeFloorSquares[x, z].southWall)
        {
            // At z 0 this reads z - 1 = -1, which only avoids an index error because the south
            // edge wall set earlier makes this branch skip.
            if (randomPick && wallCount < wallCountLimit && CountWalls(x, z - 1) < wallCountLimit)
            {
                MazeWallsPool.GetComponent<MazeWallsPool>().NewWall("south", offset);
                wallCount++;
                mazeFloorSquares[x, z].southWall = true;
                if (z > 0)
                {
                    mazeFloorSquares[x, z - 1].northWall = true;
                    CheckForFullSquare(x, z - 1);
                }

            }
        }
        //east wall
        randomPick = Random.Range(0, 3) == 0;
        if (!mazeFloorSquares[x, z].eastWall)
        {
            if (randomPick && wallCount < wallCountLimit && CountWalls(x + 1, z) < wallCountLimit)
            {
                MazeWallsPool.GetComponent<MazeWallsPool>().NewWall("east", offset);
                wallCount++;
                mazeFloorSquares[x, z].eastWall = true;
                mazeFloorSquares[x + 1, z].westWall = true;
                CheckForFullSquare(x + 1, z);
            }
        }
        //west wall
        randomPick = Random.Range(0, 3) == 0;
        if (!mazeFloorSquares[x, z].westWall)
        {
            // At x 0 the west edge wall already set skips this branch, so CountWalls is never
            // called with x = -1.
            if (randomPick && wallCount < wallCountLimit && CountWalls(x - 1, z) < wallCountLimit)
            {
                MazeWallsPool.GetComponent<MazeWallsPool>().NewWall("west", offset);
                // Unlike the other sides, wallCount is not incremented here; it is not read again
                // after this point.
                mazeFloorSquares[x, z].westWall = true;
                if (x > 0)
                {
                    mazeFloorSquares[x - 1, z].eastWall = true;
                    CheckForFullSquare(x - 1, z);
                }
            }
        }
        // Checked last so that walls added from any side can complete the square.
        CheckForFullSquare(x, z);

    }
    /// <summary>
    /// Adds a roof once all four sides are walled; it does not check roof, so a square can receive
    /// a second roof if called again.
    /// </summary>
    public void CheckForFullSquare(int x, int z)
    {
        if (mazeFloorSquares[x, z].northWall && mazeFloorSquares[x, z].southWall
            && mazeFloorSquares[x, z].eastWall && mazeFloorSquares[x, z].westWall)
        {
            MazeWallsPool.GetComponent<MazeWallsPool>().NewWall("roof", new Vector3(x, 0, z));
            mazeFloorSquares[x, z].roof = true;
        }
    }


    /// <summary>
    /// Returns 0 to 4; the caller must pass coordinates inside the grid.
    /// </summary>
    public int CountWalls(int x, int z)
    {
        int walls = 0;
        if (mazeFloorSquares[x, z].northWall)
        {
            walls++;
        }
        if (mazeFloorSquares[x, z].southWall)
        {
           walls++;
        }
        if (mazeFloorSquares[x, z].eastWall)
        {
            walls++;
        }
        if (mazeFloorSquares[x, z].westWall)
        {
            walls++;
        }
        return walls;
    }

    //a method to command the walls to lift from the ground when the maze is complete before auditioning the bots
    public void StartLiftingWalls()
    {
        KickDrumText.SetActive(false);
        SnareDrumText.SetActive(false);
        MazeWallsPool.GetComponent<MazeWallsPool>().SetMazeSize(mazeSizeX, mazeSizeZ);
        MazeWallsPool.GetComponent<MazeWallsPool>().StartLiftingWalls();

    }
    
    public void Launch()
    {
        // Starts the clock at the current playback position, so beats already passed fire on the
        // next fixed steps.
        elapsedTime = audiosource.time;
        active = true;
        MazeWallsPool.GetComponent<MazeWallsPool>().StartBouncingWalls();
        LightSpheresController.SetActive(true);
        MazeDirectionalLight.SetActive(true);
    }

}

/// <summary>
/// Per-square wall flags. A shared wall is stored on both neighbouring squares so either side can
/// check it.
/// </summary>
public class MazeSquare
{
    public bool northWall;
    public bool southWall;
    public bool eastWall;
    public bool westWall;
    public bool roof;
    public bool explored;
    public MazeSquare()
    {
        northWall = false;
        southWall = false;
        eastWall = false;
        westWall = false;
        roof = false;
        // explored starts true; MazeCreator sets it false only for squares inside the final maze.
        explored = true;
    }
}
