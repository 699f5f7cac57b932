/*
 * Animates a grid of wall pieces as a shifting maze background. Initialize spawns one vertical and
 * one horizontal wall object for each square of a 21 by 40 grid of IntroMazeSquare records, then
 * rolls random targets and pins the border and frame through SetDrawArea. While active is true,
 * each beat of Update rerolls a few targets in MorphMaze, copies targets into the wall flags in
 * SlowUpdate, and shows or hides the objects in UpdateWalls. MorphMaze skips squares whose forced
 * flags are set, which is how ForceOuterWalls and SetDrawArea hold walls in place. Initialize must
 * run before active is set, since every step indexes introMazeSquares and its wall objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one grid cell: the wall state on show (verticalWall, horizontalWall), the state it drifts
/// toward (the targets), whether rerolling is blocked (the forced flags), and the spawned objects
/// that display its walls.
/// </summary>
public class IntroMazeSquare {
    public int y;
    public int x;
    public float dy;
    public float dx;
    public bool verticalWall;
    public bool horizontalWall;
    public bool verticalTarget;
    public bool horizontalTarget;

    public bool vertForced;
    public bool horizForced;

    public GameObject verticalWallObject;
    public GameObject verticalThickWallObject;
    public GameObject horizontalWallObject;
    public GameObject horizontalThickWallObject;
    public IntroMazeSquare() {
        x = 0;
        y = 0;
        dx = randomFloat();
        dy = randomFloat();

        verticalWall = false;
        horizontalWall = false;

        verticalTarget = false;
        horizontalTarget = false;

        verticalWallObject = null;
        verticalThickWallObject = null;
        horizontalWallObject = null;
        horizontalThickWallObject = null;

        vertForced = false;
        horizForced = false;
    }
    public IntroMazeSquare(int spawnX, int spawnY) {
        x = spawnX;
        y = spawnY;
        dx = randomFloat();
        dy = randomFloat();

        verticalWall = false;
        horizontalWall = false;

        verticalTarget = false;
        horizontalTarget = false;

        verticalWallObject = null;
        verticalThickWallObject = null;
        horizontalWallObject = null;
        horizontalThickWallObject = null;

        vertForced = false;
        horizForced = false;
    }
    /// <summary>
    /// Picks a sign with even odds, then a magnitude between 15 and 30, so the result lies either
    /// between 15 and 30 or between -15 and -30 and is never near zero.
    /// </summary>
    public float randomFloat() {
        float returnFloat;
        if(UnityEngine.Random.Range(0, 2) == 0) {
            returnFloat = UnityEngine.Random.Range(15f, 30f);
        }
        else {
            returnFloat = UnityEngine.Random.Range(-15f, -30f);
        }
        return returnFloat;
    }
}
public class IntroBackgroundMaze : MonoBehaviour
{
    public bool active;
           
    public GameObject introMazeWallVert;
    public GameObject introMazeWallHoriz;

    /// <summary>
    /// Seconds between maze ticks: 6/58, about 0.103 s.
    /// </summary>
    private float beatRate = (1f/58f) * 6f;
    private int wallChangesPerUpdate = 5;

    public List<GameObject> introMazeWalls;

    /// <summary>
    /// 21 rows by 40 columns gives 840 squares and 1680 wall objects.
    /// </summary>
    private int squaresY = 21;
    private int squaresX = 40;
    public IntroMazeSquare[,] introMazeSquares; //stored in y, x format

    public AudioSource Soundtrack;

    /// <summary>
    /// Starts at zero, so the first active frame ticks at once.
    /// </summary>
    private float cooldown;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    // Update is called once per frame
    void Update() {
        if(active) {
            cooldown -= Time.deltaTime;
            if(cooldown < 0) {
                // Adding beatRate instead of resetting keeps the leftover time, so ticks stay on
                // the beat. A frame longer than a beat still runs only one tick, and the remaining
                // negative value makes the next frames tick too until it catches up.
                cooldown += beatRate;
                // Order matters: targets change first, then walls copy the targets, then the
                // objects follow the walls.
                MorphMaze();
                SlowUpdate();
                UpdateWalls();
            }
            
        }
    }
    public void MorphMaze() {
        // Rerolls both targets of five random squares per tick, each coming up true 30 percent of
        // the time. The same square can be drawn more than once.
        for(int l = 0; l < wallChangesPerUpdate; l++) {
            int i = UnityEngine.Random.Range(0, squaresX);
            int j = UnityEngine.Random.Range(0, squaresY);

            if(!introMazeSquares[j, i].vertForced) {
                introMazeSquares[j, i].verticalTarget = RandomBool(30);
                // Clears a new vertical target that would sit between set targets in the rows
                // above and below, so no run of three forms around the drawn square. The bounds
                // checks keep j-1 and j+1 inside the grid, so the first and last rows never get
                // this check.
                if(
                    introMazeSquares[j, i].verticalTarget &&
                    j >= 1 &&
                    j < introMazeSquares.GetLength(0) - 1 &&
                    introMazeSquares[j - 1, i].verticalTarget &&
                    introMazeSquares[j + 1, i].verticalTarget
                ) {
                    introMazeSquares[j, i].verticalTarget = false;
                }
            }
            if(!introMazeSquares[j, i].horizForced) {
                introMazeSquares[j, i].horizontalTarget = RandomBool(30);
                // Same rule for horizontal targets along the row, using the squares to the left
                // and right.
                if(
                    introMazeSquares[j, i].horizontalTarget &&
                    i >= 1 &&
                    i < introMazeSquares.GetLength(1) - 1 &&
                    introMazeSquares[j, i - 1].horizontalTarget &&
                    introMazeSquares[j, i + 1].horizontalTarget
                ) {
                    introMazeSquares[j, i].horizontalTarget = false;
                }
            }
        }
    }
    public void SlowUpdate() {
        // Samples 5000 random squares out of 840, so each square is missed with odds of about
        // (839/840)^5000 ≈ 0.0026, roughly two squares per tick; these keep their old wall until a
        // later tick. Forced flags are not checked here; copying a forced square writes back its
        // pinned target.
        for(int l = 0; l < wallChangesPerUpdate * 1000; l++) {
            int i = UnityEngine.Random.Range(0, squaresX);
            int j = UnityEngine.Random.Range(0, squaresY);
            introMazeSquares[j,i].verticalWall = introMazeSquares[j, i].verticalTarget;
            introMazeSquares[j, i].horizontalWall = introMazeSquares[j, i].horizontalTarget;
        }
    }
    public bool RandomBool() {
        return UnityEngine.Random.Range(0, 2) == 0;
    }
    /// <summary>
    /// Range(0, 100) on ints yields 0 to 99, so chance works as a percentage: 30 gives true 30
    /// times in 100, 0 never does, and 100 always does.
    /// </summary>
    public bool RandomBool(int chance) { //out of 100
        return UnityEngine.Random.Range(0, 100) < chance;
    }
    public void UpdateWalls() {
        for(int i = 0; i < squaresY; i++) {
            for(int j = 0; j < squaresX; j++) {
                // i walks rows and j walks columns here. Every wall object must already exist, so
                // this works only after Initialize.
                if(introMazeSquares[i,j].verticalWall) {
                    introMazeSquares[i, j].verticalWallObject.SetActive(true);
                }
                else if(!introMazeSquares[i, j].verticalWall) {
                    introMazeSquares[i, j].verticalWallObject.SetActive(false);
                }
                if(introMazeSquares[i,j].horizontalWall) {
                    introMazeSquares[i, j].horizontalWallObject.SetActive(true);
                }
                else if(!introMazeSquares[i,j].horizontalWall) {
                    introMazeSquares[i, j].horizontalWallObject.SetActive(false);
                }
            }
        }
    }
    public void Initialize() {
        //spawns in all the walls and sets parents correctly
        introMazeWalls = new List<GameObject>();
        introMazeSquares = new IntroMazeSquare[squaresY, squaresX];
        for (int i = 0; i < squaresY; i++) {
            for(int j = 0; j < squaresX; j++) {
                introMazeSquares[i,j] = new IntroMazeSquare();
                GameObject newVertWall = Instantiate(introMazeWallVert, new Vector3(), Quaternion.identity, this.gameObject.transform);
                // Vertical piece at local x = 9.5 - i and z = 19.5 - j: square [0, 0] sits at
                // (9.5, 0.125, 19.5) and [20, 39] at (-10.5, 0.125, -19.5).
                newVertWall.transform.localPosition = new Vector3((i - 9.5f) * -1, .125f, (j - 19.5f) * -1);
                introMazeWalls.Add(newVertWall);
                introMazeSquares[i, j].verticalWallObject = newVertWall;
                newVertWall.SetActive(false);

                GameObject newHorizWall = Instantiate(introMazeWallHoriz, new Vector3(), Quaternion.identity, this.gameObject.transform);
                newHorizWall.transform.localRotation = Quaternion.Euler(90f, 90f,-90f);
                // After the double negation this is (10 - i, 0.125, 19 - j), half a unit off the
                // vertical pieces on both axes. For column 39 that is z = -20, beyond that
                // column's vertical wall at -19.5.
                newHorizWall.transform.localPosition = (new Vector3((10f - i) * -1, -.125f, j - 19)) * -1;
                introMazeWalls.Add(newHorizWall);
                introMazeSquares[i,j].horizontalWallObject = newHorizWall;
                newHorizWall.SetActive(false);
            }
        }
        // Random targets come first, so the unforced squares have a maze to grow toward;
        // SetDrawArea then overwrites the squares it forces.
        RandomizeWallTargets();
        // With thickness 0 the frame sits on the outer border, so every square inside it is
        // forced, and the edge pieces past the border stay off.
        SetDrawArea(0, 0);
    }
    public void RandomizeWallTargets() {
        for(int i = 0; i < squaresY; i++) {
            for(int j = 0; j < squaresX; j++) {
                introMazeSquares[i, j].horizontalTarget = RandomBool(30);
                introMazeSquares[i, j].verticalTarget = RandomBool(30);
            }
        }
    }
    /// <summary>
    /// Order matters here. Release clears old forcing, the outer border is forced next, and this
    /// frame then overwrites the squares inside its bounds. The outer border is forced once more
    /// at the end, so a frame on the border leaves the edge pieces off. A thickness of at least
    /// half the grid size leaves an empty range, and nothing beyond the outer border gets forced.
    /// </summary>
    public void SetDrawArea(int thicknessY, int thicknessX) {
        ReleaseAllWalls();
        ForceOuterWalls();
        // Thickness counts squares in from each edge; a negative value indexes below zero and
        // throws IndexOutOfRangeException. Example: SetDrawArea(2, 3) frames rows 2 to 18 and
        // columns 3 to 36.
        int minY = thicknessY;
        int maxY = squaresY - thicknessY;
        int minX = thicknessX;
        int maxX = squaresX - thicknessX;
        for(int i = minY; i < maxY; i++) {
            for(int j = minX; j < maxX; j++) {
                // The first and last rows of the frame get horizontal walls and the rows between
                // are cleared. Every square in range is forced, so MorphMaze leaves the whole area
                // alone.
                if(i == minY || i == maxY - 1) {
                    introMazeSquares[i, j].horizontalTarget = true;
                    introMazeSquares[i, j].horizForced = true;
                }
                else {
                    introMazeSquares[i, j].horizontalTarget = false;
                    introMazeSquares[i, j].horizForced = true;
                }
                if(j == minX || j == maxX - 1) {
                    introMazeSquares[i, j].verticalTarget = true;
                    introMazeSquares[i, j].vertForced = true;
                }
                else {
                    introMazeSquares[i, j].verticalTarget = false;
                    introMazeSquares[i, j].vertForced = true;
                }
            }
        }
        //closing border
        for(int i = minY; i < maxY; i++) {
            // Releases the horizontal pieces of the frame's last column and the vertical pieces of
            // its last row, so MorphMaze can reroll them again. In the (2, 3) example these are
            // column 36 and row 18.
            introMazeSquares[i, maxX - 1].horizForced = false;
        }
        for(int i = minX; i < maxX; i++) {
            introMazeSquares[maxY - 1, i].vertForced = false;
        }
        ForceOuterWalls();
    }
    /// <summary>
    /// Writes the wall flags as well as the targets, so the border shows at the next UpdateWalls
    /// without waiting for SlowUpdate to copy it.
    /// </summary>
    public void ForceOuterWalls() {
        for(int i = 0; i < squaresY; i++) {
            for(int j = 0; j < squaresX; j++) {
                if(j == 0) {
                    introMazeSquares[i, j].verticalWall = true;
                    introMazeSquares[i, j].verticalTarget = true;
                    introMazeSquares[i, j].vertForced = true;
                }
                // The right column keeps its vertical wall as the right edge. Its horizontal
                // pieces sit past that edge and are turned off.
                if(j == squaresX - 1) {
                    introMazeSquares[i, j].verticalWall = true;
                    introMazeSquares[i, j].verticalTarget = true;
                    introMazeSquares[i, j].vertForced = true;
                    introMazeSquares[i, j].horizontalWall = false;
                    introMazeSquares[i, j].horizontalTarget = false;
                    introMazeSquares[i, j].horizForced = true;
                }
                // The checks run in this order, so the top and bottom row writes turn the
                // horizontals of [0, 39] and [20, 39] back on; the corner lines below switch them
                // off again. The bottom row also turns off the vertical of [20, 0] that the left
                // column had set.
                if(i == 0) {
                    introMazeSquares[i, j].horizontalWall = true;
                    introMazeSquares[i, j].horizontalTarget = true;
                    introMazeSquares[i, j].horizForced = true;
                }
                if(i == squaresY - 1) {
                    introMazeSquares[i, j].horizontalWall = true;
                    introMazeSquares[i, j].horizontalTarget = true;
                    introMazeSquares[i, j].horizForced = true;
                    introMazeSquares[i, j].verticalWall = false;
                    introMazeSquares[i, j].verticalTarget = false;
                    introMazeSquares[i, j].vertForced = true;
                }
            }
        }
        //closing corners
        introMazeSquares[0, squaresX - 1].horizontalWall = false;
        introMazeSquares[0, squaresX - 1].horizontalTarget = false;
        introMazeSquares[0, squaresX - 1].horizForced = true;
        introMazeSquares[squaresY - 1, squaresX - 1].horizontalWall = false;
        introMazeSquares[squaresY - 1, squaresX - 1].horizontalTarget = false;
        introMazeSquares[squaresY - 1, squaresX - 1].horizForced = true;
    }
    /// <summary>
    /// Clears only the forced flags. Targets and shown walls stay as they are until MorphMaze or
    /// SlowUpdate changes them.
    /// </summary>
    public void ReleaseAllWalls() {
        for(int i = 0; i < squaresY; i++) {
            for(int j = 0; j < squaresX; j++) {
                introMazeSquares[i, j].vertForced=false;
                introMazeSquares[i, j].horizForced=false;
            }
        }
    }
}
