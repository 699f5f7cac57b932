/*
 * Keeps a 21 × 40 grid of maze squares whose walls spell text. Initialize must run first: it
 * creates four hidden wall objects per square, regular and thick in both directions. WriteText and
 * ClearText only change each square's target flags. On each beat, Update copies targets into the
 * visible flags for 100 random squares, then UpdateWalls shows the regular or thick variant
 * according to thickWalls, so text dissolves in and out gradually. SwapThickness toggles the
 * style, and when turning thick it snaps every square to its target at once.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class IntroText : MonoBehaviour
{
    /// <summary>
    /// Seconds between steps of the dissolve. Update uses it as its cooldown period.
    /// </summary>
    private float beatRate = 0.10344828f;
    public bool active;
    /// <summary>
    /// Picks are made with replacement, so each beat changes at most 100 of the 840 squares and
    /// some picks repeat.
    /// </summary>
    private int wallChangesPerUpdate = 100;
    private int squaresY = 21;
    private int squaresX = 40;

    public GameObject AlphabetContainer;

    public GameObject introRegularWallVert;
    public GameObject introTextWallVert;
    public GameObject introRegularWallHoriz;
    public GameObject introTextWallHoriz;
    public GameObject introMaze;
    public List<GameObject> introTextWalls;
    public IntroMazeSquare[,] introTextSquares;

    private float cooldown;
    public bool thickWalls;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (active) { 
            // Adding beatRate back, instead of resetting to it, keeps the rhythm steady. Only one
            // step runs per frame, so after a long frame the cooldown stays negative and steps on
            // the following frames until it catches up.
            cooldown -= Time.deltaTime;

            if (cooldown < 0) {
                cooldown += beatRate;

                SlowUpdate();
                UpdateWalls();
            }
        }
    }

    public void Initialize() {
        thickWalls = false;

        introTextWalls = new List<GameObject>();
        // Indexed as [y, x], with 21 rows and 40 columns.
        introTextSquares = new IntroMazeSquare[squaresY, squaresX];

        for (int i = 0; i < squaresY; i++)
        {
            for (int j = 0; j < squaresX; j++)
            {
                introTextSquares[i, j] = new IntroMazeSquare();

                GameObject vertWall = Instantiate(introRegularWallVert, new Vector3(0, 0, 0), Quaternion.identity, introMaze.transform);
                // Centres the grid on the parent. Square (0, 0) sits at (9.5, 0.125, 19.5) and
                // square (20, 39) at (-10.5, 0.125, -19.5).
                vertWall.transform.localPosition = new Vector3((i - 9.5f) * -1, 0.125f, (j - 19.5f) * -1);
                introTextWalls.Add(vertWall);
                introTextSquares[i, j].verticalWallObject = vertWall;
                vertWall.SetActive(false);
                introTextSquares[i, j].verticalWall = false;

                GameObject horizWall = Instantiate(introRegularWallHoriz, new Vector3(0, 0, 0), Quaternion.identity, introMaze.transform);
                horizWall.transform.localRotation = Quaternion.Euler(90, 90, -90);
                // Simplifies to (10 − i, 0.125, 19 − j). For example, square (0, 0) lands at (10,
                // 0.125, 19), half a cell from its vertical wall in both axes.
                horizWall.transform.localPosition = new Vector3((10 - i) * -1, -0.125f, j - 19) * -1;
                introTextWalls.Add(horizWall);
                introTextSquares[i, j].horizontalWallObject = horizWall;
                horizWall.SetActive(false);
                introTextSquares[i, j].horizontalWall = false;
            }
        }

        // The thick variants share the regular walls' positions, so switching style only means
        // toggling which object is active.
        for (int i = 0; i < squaresY; i++)
        {
            for (int j = 0; j < squaresX; j++)
            {
                GameObject thickVertWall = Instantiate(introTextWallVert, new Vector3(0, 0, 0), Quaternion.identity, introMaze.transform);
                thickVertWall.transform.localPosition = new Vector3((i - 9.5f) * -1, 0.125f, (j - 19.5f) * -1);
                introTextWalls.Add(thickVertWall);
                introTextSquares[i, j].verticalThickWallObject = thickVertWall;
                thickVertWall.SetActive(false);


                GameObject thickHorizWall = Instantiate(introTextWallHoriz, new Vector3(0, 0, 0), Quaternion.identity, introMaze.transform);
                thickHorizWall.transform.localRotation = Quaternion.Euler(90, 90, -90);
                thickHorizWall.transform.localPosition = new Vector3((10 - i) * -1, -0.125f, j - 19) * -1;
                introTextWalls.Add(thickHorizWall);
                introTextSquares[i, j].horizontalThickWallObject = thickHorizWall;
                thickHorizWall.SetActive(false);
            }
        }
    }
    public void SlowUpdate() {
        // Random.Range with ints excludes its upper bound, so x is 0–39 and y is 0–20.
        for (int i = 0; i < wallChangesPerUpdate; i++) { 
            int x = Random.Range(0, squaresX);
            int y = Random.Range(0, squaresY);
            introTextSquares[y, x].verticalWall = introTextSquares[y, x].verticalTarget;
            introTextSquares[y, x].horizontalWall = introTextSquares[y, x].horizontalTarget;
        }
    }

    /// <summary>
    /// Rewrites the active state of all 840 squares' objects on every beat. A true flag shows
    /// exactly one variant; a false flag hides both.
    /// </summary>
    public void UpdateWalls() {
        if (thickWalls) {
            for (int i = 0; i < squaresY; i++)
            {
                for (int j = 0; j < squaresX; j++)
                {
                    if (introTextSquares[i, j].verticalWall == true)
                    {
                        introTextSquares[i, j].verticalWallObject.SetActive(false);
                        introTextSquares[i, j].verticalThickWallObject.SetActive(true);
                    }
                    else if (introTextSquares[i, j].verticalWall == false)
                    {
                        introTextSquares[i, j].verticalWallObject.SetActive(false);
                        introTextSquares[i, j].verticalThickWallObject.SetActive(false);
                    }

                    if (introTextSquares[i, j].horizontalWall == true)
                    {
                        introTextSquares[i, j].horizontalWallObject.SetActive(false);
                        introTextSquares[i, j].horizontalThickWallObject.SetActive(true);
                    }
                    else if (introTextSquares[i, j].horizontalWall == false)
                    {
                        introTextSquares[i, j].horizontalWallObject.SetActive(false);
                        introTextSquares[i, j].horizontalThickWallObject.SetActive(false);
                    }
                }
            } 
        }
        if (!thickWalls)
        {
            for (int i = 0; i < squaresY; i++)
            {
                for (int j = 0; j < squaresX; j++)
                {
                    if (introTextSquares[i, j].verticalWall == true)
                    {
                        introTextSquares[i, j].verticalThickWallObject.SetActive(false);
                        introTextSquares[i, j].verticalWallObject.SetActive(true);
                    }
                    else if (introTextSquares[i, j].verticalWall == false)
                    {
                        introTextSquares[i, j].verticalThickWallObject.SetActive(false);
                        introTextSquares[i, j].verticalWallObject.SetActive(false);
                    }

                    if (introTextSquares[i, j].horizontalWall == true)
                    {
                        introTextSquares[i, j].horizontalThickWallObject.SetActive(false);
                        introTextSquares[i, j].horizontalWallObject.SetActive(true);
                    }
                    else if (introTextSquares[i, j].horizontalWall == false)
                    {
                        introTextSquares[i, j].horizontalThickWallObject.SetActive(false);
                        introTextSquares[i, j].horizontalWallObject.SetActive(false);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Each character is looked up as a one-letter string in AlphabetContainer's Alphabet. A glyph
    /// is 5 rows by glyph.width columns. Targets are only ever set here, so new words overlay
    /// earlier ones until ClearText. Every glyph cell must fall inside the 21 × 40 grid.
    /// </summary>
    public void WriteText(int startY, int startX, string word) {
        List<string> letters = new List<string> { };

        // Split word into letters
        for (int i = 0; i < word.Length; i++)
        {
            letters.Add(word[i].ToString());
        }

        // Create a MazeCharacter per letter, adding to world
        foreach (var item in letters)
        {
            MazeCharacter glyph = AlphabetContainer.GetComponent<AlphabetContainer>().Alphabet[item];
            for (int i = 0; i < glyph.width; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    // Glyph arrays are indexed [row, column], matching the [y, x] offsets into the
                    // grid.
                    if (glyph.horizontalWalls[j,i] == true) {
                        introTextSquares[startY + j, startX + i].horizontalTarget = true;
                    }
                    if (glyph.verticalWalls[j, i] == true)
                    {
                        introTextSquares[startY + j, startX + i].verticalTarget = true;
                    }
                }
            }
            // The next letter starts directly after this glyph's width, with no added gap.
            startX += glyph.width;
            }
    }

    /// <summary>
    /// Only the targets are cleared. The visible walls vanish over the following beats as
    /// SlowUpdate picks squares.
    /// </summary>
    public void ClearText() {
        foreach(var item in introTextSquares) {
            item.verticalTarget = false;
            item.horizontalTarget = false;
        }
    }

    /// <summary>
    /// Going from regular to thick copies every target into the visible flags, so the next
    /// UpdateWalls shows the complete text at once. Going back to regular leaves the flags as they
    /// are.
    /// </summary>
    public void SwapThickness() {
        if (thickWalls == false) {
            foreach (var item in introTextSquares)
            {
                item.verticalWall = item.verticalTarget;
                item.horizontalWall = item.horizontalTarget;
            }
        }
        thickWalls = !thickWalls;
    }
}
