/*
 * Drives the flood fill over the maze at a steady launch rate. Preloading first fills a fixed pool
 * of inactive explorer objects in batches. Once active, the controller seeds cell (0,0) and pops
 * queued cells last-in-first-out, so the fill spreads depth-first. Each popped cell activates the
 * next pooled explorer, which queues its own neighbours. When the queue runs dry, new seeds are
 * placed in unexplored areas with a fresh colour. When no unexplored cell remains, the walls are
 * told to start lifting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class MazeExplorerController : MonoBehaviour
{

    public bool active;

    public float currentCooldown;

    /// <summary>
    /// This is the pool size. Explorers are taken in order through mazeExplorerIndex, which never
    /// resets, so each pooled object is launched at most once.
    /// </summary>
    int totalExplorerObjects = 17600;
    float cooldownPerExplorer = 0.0015f;
    public int explorerObjectsInitialized;
    public bool preloadComplete;

    GameObject[] mazeExplorers;
    int mazeExplorerIndex;

    /// <summary>
    /// Both this allocation and the one in Start are replaced in LaunchNewExplorers by the
    /// MazeCreator's own grid. That way the explored flags set by explorers are the ones read here.
    /// </summary>
    public MazeSquare[,] mazeFloorSquares = new MazeSquare[200,200];

    List<QueuedExplorer> queuedExplorers;

    GameObject MazeCreator;

    public GameObject MazeExplorerPrefab;
    public bool mazeExplored;

    public Material explorerMaterial1;
    public Material explorerMaterial2;
    public Material explorerMaterial3;
    public Material explorerMaterial4;
    public Material explorerMaterial5;
    public Material explorerMaterial6;
    public Material explorerMaterial7;
    public Material explorerMaterial8;
    public Material explorerMaterial9;
    public Material explorerMaterial10;
    public Material explorerMaterial11;
    public Material explorerMaterial12;
    public Material explorerMaterial13;

    public List<Material> explorerMaterials;

    int explorerMaterialIndex;
    Material currentMaterial;

    public bool launchedThisFrame;
    bool firstLaunch;

    float quickerBuildingThreshold = 5f;

    public float elapsedMazeExploringTime;

    void Start()
    {

        preloadComplete = false;

        explorerObjectsInitialized = 0;

        elapsedMazeExploringTime = 0;

        mazeExplorers = new GameObject[totalExplorerObjects];

        explorerMaterials.Add(explorerMaterial1);
        explorerMaterials.Add(explorerMaterial2);
        explorerMaterials.Add(explorerMaterial3);
        explorerMaterials.Add(explorerMaterial4);
        explorerMaterials.Add(explorerMaterial5);
        explorerMaterials.Add(explorerMaterial6);
        explorerMaterials.Add(explorerMaterial7);
        explorerMaterials.Add(explorerMaterial8);
        explorerMaterials.Add(explorerMaterial9);
        explorerMaterials.Add(explorerMaterial10);
        explorerMaterials.Add(explorerMaterial11);
        explorerMaterials.Add(explorerMaterial12);
        explorerMaterials.Add(explorerMaterial13);

        elapsedMazeExploringTime = 0;

        firstLaunch = true;
        launchedThisFrame = false;
        mazeExplored = false;

        mazeFloorSquares = new MazeSquare[200,200];

        active = false;
        currentCooldown = 0f;

        MazeCreator = GameObject.Find("Maze Creator");

        queuedExplorers = new List<QueuedExplorer>();

        currentMaterial = explorerMaterials[0];


    }

    void FixedUpdate()
    {

        if (active)
        {

            elapsedMazeExploringTime += Time.deltaTime;

            launchedThisFrame = false;

            // The first seed is queued at the grid origin, and launchedThisFrame is set so that
            // this step does not count as an idle step.
            if (firstLaunch)
            {
                AddExplorerToQueue(0, 0);
                firstLaunch = false;
                launchedThisFrame = true;
            }

            // Time.deltaTime inside FixedUpdate is the fixed step. Once the cooldown goes
            // negative, that debt is paid off in launches.
            currentCooldown -= Time.deltaTime;

            if (currentCooldown < 0)
            {

                LaunchExplorers();

            }

        }

    }

    public void LaunchExplorers()
    {

        // Each pass adds one explorer's cost, until the debt is cleared. For example, with a 0.02
        // s step and a cost of 0.0015, the cooldown climbs from -0.02 and crosses zero on the 14th
        // pass. That gives up to 14 launches per step.
        while (currentCooldown < 0)
        {

            currentCooldown += cooldownPerExplorer;

            if (queuedExplorers.Count > 0)
            {
                launchedThisFrame = true;

                // Taking the last entry makes the queue a stack. The newest neighbours are
                // launched first.
                int queuedX = queuedExplorers[queuedExplorers.Count-1].x;
                int queuedZ = queuedExplorers[queuedExplorers.Count-1].z;

                queuedExplorers.RemoveAt(queuedExplorers.Count-1);

                
                mazeExplorers[mazeExplorerIndex].SetActive(true);
                mazeExplorers[mazeExplorerIndex].transform.position = new Vector3(queuedX+0.5f,0.3f,queuedZ+0.5f);
                mazeExplorers[mazeExplorerIndex].GetComponent<Renderer>().material = currentMaterial;

                mazeExplorers[mazeExplorerIndex].GetComponent<MazeExplorer>().enabled = true;
                mazeExplorers[mazeExplorerIndex].GetComponent<MazeExplorer>().released = true;

                mazeExplorerIndex += 1;

            }

            // New seeds are placed only when the queue is empty and nothing launched this step.
            // Resetting the cooldown to 0 also ends the while loop.
            if (queuedExplorers.Count == 0 && !launchedThisFrame && !mazeExplored)
            {

                currentCooldown = 0;
                LaunchNewExplorers();

            }


        }


    }

    public void AddExplorerToQueue(int x, int z)
    {

        queuedExplorers.Add(new QueuedExplorer(x,z));

    }

    public void LaunchNewExplorers()
    {

        bool exploredNewSquares = false;

        int maxX = MazeCreator.GetComponent<MazeCreator>().mazeSizeX;
        int maxZ = MazeCreator.GetComponent<MazeCreator>().mazeSizeZ;


        mazeFloorSquares = MazeCreator.GetComponent<MazeCreator>().mazeFloorSquares;

        // For the first 5 seconds, a single seed is placed: the first unexplored cell in a scan
        // running x-major, then z.
        if (elapsedMazeExploringTime <= quickerBuildingThreshold)
        {
            for (int i=0; i<maxX; i++)
            {
                for (int j=0; j<maxZ; j++)
                {

                    if (!exploredNewSquares)
                    {

                        if (!mazeFloorSquares[i,j].explored)
                        {
                            ChooseNewMaterial();
                            AddExplorerToQueue(i,j);
                            exploredNewSquares = true;
                        }

                    }

                }
            }
        }

        // After 5 seconds, several seeds are placed per call. Their spacing shrinks at 15 and 25
        // seconds, and the launch cost drops to 0.001 to speed the fill.
        if (elapsedMazeExploringTime > quickerBuildingThreshold)
        {

            int xIncrement = 20;
            int zIncrement = 10;

            cooldownPerExplorer = 0.0015f;

            if (elapsedMazeExploringTime > quickerBuildingThreshold * 3)
            {
                xIncrement = 6;
                zIncrement = 3;
                cooldownPerExplorer = 0.001f;
            }

            if (elapsedMazeExploringTime > quickerBuildingThreshold * 5)
            {
                xIncrement = 3;
                zIncrement = 2;
                cooldownPerExplorer = 0.001f;
            }

            for (int k=0, j=0; j<maxX - k*xIncrement; j++)
            {
                for (int i=0; i < maxZ - k*zIncrement && j < maxX - k*xIncrement; i++)
                {

                    // Each seed found increments k. This shifts later checks by another
                    // (xIncrement, zIncrement) and tightens both bounds. With 20 and 10, the next
                    // seed is searched from a point offset by 20 in x and 10 in z, so seeds step
                    // diagonally across the maze.
                    if (!mazeFloorSquares[j + k*xIncrement, i + k*zIncrement].explored)
                    {
                        AddExplorerToQueue(j + k*xIncrement, i + k*zIncrement);
                        k++;
                        exploredNewSquares = true;
                    }

                }
            }

            // The new colour applies to every explorer launched from now on, because
            // LaunchExplorers reads currentMaterial at launch time.
            ChooseNewMaterial();


        }

        // If neither scan found an unexplored cell, the maze is finished.
        if (!exploredNewSquares)
        {
            mazeExplored = true;
            MazeCreator.GetComponent<MazeCreator>().StartLiftingWalls();
        }

    }

    public void ChooseNewMaterial()
    {

        explorerMaterialIndex += 1;

        if (explorerMaterialIndex == explorerMaterials.Count)
        {
            // Wrapping to 3 rather than 0 means the first three materials are used only on the
            // first pass. With 13 materials, the cycle after index 12 continues at 3.
            explorerMaterialIndex = 3;
        }

        currentMaterial = explorerMaterials[explorerMaterialIndex];

    }

    public void ExplorerObjectPool(int objectsPerCall)
    {

        if (explorerObjectsInitialized < totalExplorerObjects)
        {

            // The batch is capped at the number of objects still missing. For example, with 17598
            // made and 5 requested, only 2 are instantiated.
            for (int i=0, limit=Mathf.Min(objectsPerCall,totalExplorerObjects-explorerObjectsInitialized); i<limit; i++)
            {

                GameObject ExplorerObject = Instantiate(MazeExplorerPrefab, new Vector3(0,0,0), MazeExplorerPrefab.transform.rotation, transform);

                ExplorerObject.SetActive (false);

                mazeExplorers[explorerObjectsInitialized] = ExplorerObject;

                explorerObjectsInitialized += 1;

            }
        }

        if (explorerObjectsInitialized == totalExplorerObjects)
        {
            preloadComplete = true;
        }


    }

}

/// <summary>
/// Holds the grid cell coordinates of an explorer waiting to be launched.
/// </summary>
public class QueuedExplorer
{

    public int x;
    public int z;

    public QueuedExplorer (int qx, int qz)
    {
        x = qx;
        z = qz;
    }

}
