/*
 * Keeps pools of pre-made, inactive wall and roof objects for the maze and moves the ones in use.
 * WallObjectPool fills the pools one batch per call, one kind at a time. NewWall then places and
 * activates the next unused object of a kind and appends it to activeWalls, which every later step
 * walks. While bouncingWalls is set, BounceWalls kicks walls upward and WallGravity, run each
 * frame, pulls them back down. After SetMazeSize and StartLiftingWalls, LiftWalls sends the walls
 * up and outward each frame until they are hidden.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class MazeWallsPool : MonoBehaviour
{
    public GameObject CameraController;

    /// <summary>
    /// For each kind, how many pooled objects WallObjectPool has created so far and how many it
    /// will create; the matching PreloadComplete flag is set once the two are equal.
    /// </summary>
    public int northObjectsInitialized;
    public int northTotalObjects;
    public int southObjectsInitialized;
    public int southTotalObjects;
    public int eastObjectsInitialized;
    public int eastTotalObjects;
    public int westObjectsInitialized;
    public int westTotalObjects;
    public int roofObjectsInitialized;
    public int roofTotalObjects;
    public bool northPreloadComplete;
    public bool southPreloadComplete;
    public bool eastPreloadComplete;
    public bool westPreloadComplete;
    public bool roofPreloadComplete;
    /// <summary>
    /// Set only by a call to WallObjectPool made after all five pools are full, so it is set one
    /// call after the last batch.
    /// </summary>
    public bool preloadComplete;
    public GameObject MazeWallNorth;
    public GameObject MazeWallSouth;
    public GameObject MazeWallEast;
    public GameObject MazeWallWest;
    public GameObject MazeWallRoof;
    public Material simplerWallMaterial;

    /// <summary>
    /// Pooled objects of each kind, in creation order; NewWall hands them out front to back and
    /// never takes one back, so each kind can place at most as many walls as were preloaded.
    /// </summary>
    public List<GameObject> northWalls;
    public List<GameObject> southWalls;
    public List<GameObject> eastWalls;
    public List<GameObject> westWalls;
    public List<GameObject> roofWalls;
    /// <summary>
    /// Every wall placed by NewWall, in placement order until StartLiftingWalls reorders it; walls
    /// stay listed even after they are deactivated.
    /// </summary>
    public List<GameObject> activeWalls;

    /// <summary>
    /// Index of the next unused object in each pool, which is also the count of walls of that kind
    /// placed so far; southedge and westedge draw on the south and west counts.
    /// </summary>
    public int numberOfNorthWalls;
    public int numberOfSouthWalls;
    public int numberOfEastWalls;
    public int numberOfWestWalls;
    public int numberOfRoofWalls;

    public bool bouncingWalls;

    /// <summary>
    /// How many walls from the front of activeWalls LiftWalls has released so far.
    /// </summary>
    public int liftingWallsIndex;

    private int mazeSizeX;
    private int mazeSizeZ;

    private bool liftingWalls;
    // Start is called before the first frame update
    void Start()
    {
        bouncingWalls = false;
        numberOfNorthWalls = 0;
        numberOfSouthWalls = 0;
        numberOfEastWalls = 0;
        numberOfWestWalls = 0;
        numberOfRoofWalls = 0;

        northTotalObjects = 7500;
        southTotalObjects = northTotalObjects;
        eastTotalObjects = northTotalObjects;
        westTotalObjects = northTotalObjects;
        roofTotalObjects = 200;
        northPreloadComplete = false;
        southPreloadComplete = false;
        eastPreloadComplete = false;
        westPreloadComplete = false;
        roofPreloadComplete = false;
        preloadComplete = false;

        liftingWallsIndex = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Lifting runs before gravity within a frame, and gravity runs only while bouncing is on.
        if (liftingWalls)
        {
            LiftWalls();
        }
        if (bouncingWalls)
        {
            WallGravity();
        }
    }

    /// <summary>
    /// Adds the offset to the next unused object's position, which is the prefab position it was
    /// cloned at, then activates and lists it. The pool for that kind must already hold an object
    /// at the current count, or the list index is out of range. A string matching no branch does
    /// nothing.
    /// </summary>
    public void NewWall(string wallType, Vector3 coordinates)
    {
        if (wallType == "north")
        {
            northWalls[numberOfNorthWalls].transform.position += coordinates;
            northWalls[numberOfNorthWalls].SetActive(true);
            activeWalls.Add(northWalls[numberOfNorthWalls]);
            numberOfNorthWalls++;
        }
        if (wallType == "south")
        {
            southWalls[numberOfSouthWalls].transform.position += coordinates;
            southWalls[numberOfSouthWalls].SetActive(true);
            activeWalls.Add(southWalls[numberOfSouthWalls]);
            numberOfSouthWalls++;
        }
        if (wallType == "southedge")
        {
            southWalls[numberOfSouthWalls].transform.position += coordinates;
            // Edge variants are moved a hundredth of a unit outward and scaled to 1 on x, so a
            // boundary wall sits just outside the grid line.
            southWalls[numberOfSouthWalls].transform.position += new Vector3(0f, 0f, -0.01f);
            southWalls[numberOfSouthWalls].transform.localScale = new Vector3(1f, southWalls[numberOfSouthWalls].transform.localScale.y,
                southWalls[numberOfSouthWalls].transform.localScale.z);
            southWalls[numberOfSouthWalls].SetActive(true);
            activeWalls.Add(southWalls[numberOfSouthWalls]);
            numberOfSouthWalls++;
        }
        if (wallType == "east")
        {
            eastWalls[numberOfEastWalls].transform.position += coordinates;
            eastWalls[numberOfEastWalls].SetActive(true);
            activeWalls.Add(eastWalls[numberOfEastWalls]);
            numberOfEastWalls++;
        }
        if (wallType == "west")
        {
            westWalls[numberOfWestWalls].transform.position += coordinates;
            westWalls[numberOfWestWalls].SetActive(true);
            activeWalls.Add(westWalls[numberOfWestWalls]);
            numberOfWestWalls++;
        }
        if (wallType == "westedge")
        {
            westWalls[numberOfWestWalls].transform.position += coordinates;
            westWalls[numberOfWestWalls].transform.position += new Vector3(-0.01f, 0f, 0f);
            westWalls[numberOfWestWalls].transform.localScale = new Vector3(1f, westWalls[numberOfWestWalls].transform.localScale.y,
                westWalls[numberOfWestWalls].transform.localScale.z);
            westWalls[numberOfWestWalls].SetActive(true);
            activeWalls.Add(westWalls[numberOfWestWalls]);
            numberOfWestWalls++;
        }
        if (wallType == "roof")
        {
            roofWalls[numberOfRoofWalls].transform.position += coordinates;
            roofWalls[numberOfRoofWalls].SetActive(true);
            activeWalls.Add(roofWalls[numberOfRoofWalls]);
            numberOfRoofWalls++;
        }
    }

    /// <summary>
    /// Builds one batch of inactive clones, parented to this object, for the first kind whose pool
    /// is not yet full, then returns, so repeated calls fill north, south, east, west and roof in
    /// that order. Example: with objectsPerCall 500 each direction takes 15 calls and the roofs
    /// one, and the 62nd call finds everything done and sets preloadComplete. With objectsPerCall 0
    /// nothing is made and no flag changes.
    /// </summary>
    public void WallObjectPool(int objectsPerCall)
    {
        // for each phase of preloading: if preload not complete, create the next batch of inactive walls
        if (!northPreloadComplete)
        {
            if (northObjectsInitialized < northTotalObjects)
            {
                // The minimum keeps the last batch from passing the total: 7200 made at 500 per
                // call leaves a batch of 300.
                int numberToCreate = Mathf.Min(objectsPerCall, northTotalObjects - northObjectsInitialized);
                for (int iter = 0; iter < numberToCreate; iter++)
                {
                    GameObject mazeWallNorthClone = Instantiate(MazeWallNorth, MazeWallNorth.transform.position, MazeWallNorth.transform.rotation, this.gameObject.transform);
                    mazeWallNorthClone.SetActive(false);
                    northWalls.Add(mazeWallNorthClone);
                    northObjectsInitialized++;
                }
                if (northObjectsInitialized == northTotalObjects)
                {
                    northPreloadComplete = true;
                }
                return;
            }
        }
        else if (!southPreloadComplete)
        {
            if (southObjectsInitialized < southTotalObjects)
            {
                int numberToCreate = Mathf.Min(objectsPerCall, southTotalObjects - southObjectsInitialized);
                for (int iter = 0; iter < numberToCreate; iter++)
                {
                    GameObject mazeWallSouthClone = Instantiate(MazeWallSouth, MazeWallSouth.transform.position, MazeWallSouth.transform.rotation, this.gameObject.transform);
                    mazeWallSouthClone.SetActive(false);
                    southWalls.Add(mazeWallSouthClone);
                    southObjectsInitialized++;
                }
                if (southObjectsInitialized == southTotalObjects)
                {
                    southPreloadComplete = true;
                }
                return;
            }
        }
        else if (!eastPreloadComplete)
        {
            if (eastObjectsInitialized < eastTotalObjects)
            {
                int numberToCreate = Mathf.Min(objectsPerCall, eastTotalObjects - eastObjectsInitialized);
                for (int iter = 0; iter < numberToCreate; iter++)
                {
                    GameObject mazeWallEastClone = Instantiate(MazeWallEast, MazeWallEast.transform.position, MazeWallEast.transform.rotation, this.gameObject.transform);
                    mazeWallEastClone.SetActive(false);
                    eastWalls.Add(mazeWallEastClone);
                    eastObjectsInitialized++;
                }
                if (eastObjectsInitialized == eastTotalObjects)
                {
                    eastPreloadComplete = true;
                }
                return;
            }
        }
        else if (!westPreloadComplete)
        {
            if (westObjectsInitialized < westTotalObjects)
            {
                int numberToCreate = Mathf.Min(objectsPerCall, westTotalObjects - westObjectsInitialized);
                for (int iter = 0; iter < numberToCreate; iter++)
                {
                    GameObject mazeWallWestClone = Instantiate(MazeWallWest, MazeWallWest.transform.position, MazeWallWest.transform.rotation, this.gameObject.transform);
                    mazeWallWestClone.SetActive(false);
                    westWalls.Add(mazeWallWestClone);
                    westObjectsInitialized++;
                }
                if (westObjectsInitialized == westTotalObjects)
                {
                    westPreloadComplete = true;
                }
                return;
            }
        }
        else if (!roofPreloadComplete)
        {
            if (roofObjectsInitialized < roofTotalObjects)
            {
                int numberToCreate = Mathf.Min(objectsPerCall, roofTotalObjects - roofObjectsInitialized);
                for (int iter = 0; iter < numberToCreate; iter++)
                {
                    GameObject mazeWallRoofClone = Instantiate(MazeWallRoof, MazeWallRoof.transform.position, MazeWallRoof.transform.rotation, this.gameObject.transform);
                    mazeWallRoofClone.SetActive(false);
                    roofWalls.Add(mazeWallRoofClone);
                    roofObjectsInitialized++;
                }
                if (roofObjectsInitialized == roofTotalObjects)
                {
                    roofPreloadComplete = true;
                }
                return;
            }
        }
        else
        {
            preloadComplete = true;
        }
    }

    /// <summary>
    /// The released count grows by deltaTime times 1500, truncated: about 25 walls per frame at 60
    /// frames per second, so 5000 walls are all released after roughly 200 frames.
    /// </summary>
    public void LiftWalls()
    {
        if (liftingWallsIndex < activeWalls.Count)
        {
            liftingWallsIndex += (int)(Time.deltaTime * 1500);
            if (liftingWallsIndex > activeWalls.Count)
            {
                liftingWallsIndex = activeWalls.Count;

            }
            // The camera is flagged once fewer than 1000 walls remain unreleased; with fewer than
            // 1000 walls in all, this happens on the first frame.
            if (liftingWallsIndex > (activeWalls.Count - 1000))
            {
                CameraController.GetComponent<CameraController>().lastTransition = true;
            }
        }
        
        // Horizontal drift is proportional to the distance from the maze centre, so walls spread
        // ever faster. Height is multiplied by 1 + 1.5·deltaTime, growing about as e^(1.5t): a
        // wall at 0.3 passes 200 and is deactivated after about 4.3 seconds. The growth is
        // multiplicative, so a height of 0 stays 0.
        for(int liftwall = 0; liftwall < liftingWallsIndex; liftwall++)
        {
            if (activeWalls[liftwall].activeSelf)
            {
                // Walls drift away from the maze centre in proportion to their distance, each axis
                // unless they are within its own random 5 to 49 units of it.
                float deltax = (activeWalls[liftwall].transform.position.x - (mazeSizeX / 2f)) * Time.deltaTime;
                float deltaz = (activeWalls[liftwall].transform.position.z - (mazeSizeZ / 2f)) * Time.deltaTime;
                // Both ranges are drawn again every frame and run from 5 to 49. An axis closer
                // than 5 to the centre never drifts, one 49 or more away always drifts, and one in
                // between drifts on some frames only.
                int deadzoneX = UnityEngine.Random.Range(5, 50);
                int deadzoneZ = UnityEngine.Random.Range(5, 50);
                if (Math.Abs(activeWalls[liftwall].transform.position.x - (mazeSizeX / 2f)) < deadzoneX)
                {
                     deltax = 0;
                    
                }
                if(Math.Abs(activeWalls[liftwall].transform.position.z - (mazeSizeZ / 2f)) < deadzoneZ)
                {
                    deltaz = 0;
                    
                }
                activeWalls[liftwall].transform.position = new Vector3(activeWalls[liftwall].transform.position.x + deltax,
                        activeWalls[liftwall].transform.position.y * (1 + (Time.deltaTime * 1.5f)), activeWalls[liftwall].transform.position.z + deltaz);
                // Deactivated walls stay in activeWalls and are skipped by the activeSelf check.
                if (activeWalls[liftwall].transform.position.y > 200)
                {
                    activeWalls[liftwall].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Must come before lifting starts, since LiftWalls measures drift from half of each size.
    /// </summary>
    public void SetMazeSize(int x, int z)
    {
        mazeSizeX = x;
        mazeSizeZ = z;
    }
    /// <summary>
    /// Each position, with chance 1 in 3, swaps with a random position at or after it, possibly
    /// itself, so walls are released partly at random rather than in build order.
    /// </summary>
    public void StartLiftingWalls()
    {
        liftingWalls = true;
        for (int iter = 0; iter < activeWalls.Count; iter++)
        {
            if (UnityEngine.Random.Range(0, 3) == 0)
            {
                GameObject swapped;
                int swapIndex = UnityEngine.Random.Range(iter, activeWalls.Count);
                swapped = activeWalls[iter];
                activeWalls[iter] = activeWalls[swapIndex];
                activeWalls[swapIndex] = swapped;
            }
        }
    }

    /// <summary>
    /// Lifts every active wall by a random 0 to 0.4 units, only while bouncing is on. WallGravity
    /// then lowers them by 1.1 units a second, so a 0.4 bump settles in about 0.36 seconds.
    /// </summary>
    public void BounceWalls()
    {
        if (bouncingWalls)
        {

            foreach (GameObject activeWall in activeWalls)
            {
                if (activeWall.activeSelf)
                {
                    activeWall.transform.position = new Vector3(activeWall.transform.position.x, activeWall.transform.position.y + UnityEngine.Random.Range(0f, 0.4f), activeWall.transform.position.z);
                }
            }
        }
    }

    public void WallGravity()
    {
        foreach (GameObject activeWall in activeWalls)
        {
            if (activeWall.activeSelf)
            {
                // Objects tagged Roof rest at 0.75 and all others at 0.3; the second check snaps
                // anything that fell below its rest height back onto it.
                if (activeWall.tag == "Roof")
                {
                    if (activeWall.transform.position.y > 0.75f)
                    {
                        activeWall.transform.position = new Vector3(activeWall.transform.position.x, activeWall.transform.position.y - (Time.deltaTime * 1.1f), activeWall.transform.position.z);
                    }
                    if (activeWall.transform.position.y < 0.75f)
                    {
                        activeWall.transform.position = new Vector3(activeWall.transform.position.x, 0.75f, activeWall.transform.position.z);
                    }

                }
                else
                {
                    if (activeWall.transform.position.y > 0.3f)
                    {
                        activeWall.transform.position = new Vector3(activeWall.transform.position.x, activeWall.transform.position.y - (Time.deltaTime * 1.1f), activeWall.transform.position.z);
                    }
                    if (activeWall.transform.position.y < 0.3f)
                    {
                        activeWall.transform.position = new Vector3(activeWall.transform.position.x, 0.3f, activeWall.transform.position.z);
                    }
                }
            }
        }
    }
    public void StartBouncingWalls()
    {
        bouncingWalls = true;
    }
    /// <summary>
    /// Turning bouncing off also snaps every listed wall to 0.3, whether active or not, roofs
    /// included.
    /// </summary>
    public void StopBouncingWalls()
    {
        bouncingWalls = false;
        SettleAllWalls();
    }

    private void SettleAllWalls()
    {
        foreach (GameObject activeWall in activeWalls)
        {
            activeWall.transform.position = new Vector3(activeWall.transform.position.x, 0.3f, activeWall.transform.position.z);
        }
    }

    /// <summary>
    /// Expects each listed wall to carry WallEntryFlash and a Renderer; disabling the flash first
    /// stops it from putting its own material back after the swap.
    /// </summary>
    public void SwapIntoSimplerTextures()
    {
        foreach(GameObject activeWall in activeWalls)
        {
            activeWall.GetComponent<WallEntryFlash>().enabled = false;
            activeWall.GetComponent<Renderer>().material = simplerWallMaterial;
            activeWall.transform.position = new Vector3(activeWall.transform.position.x, 0.3f, activeWall.transform.position.z);
        }
    }
}
