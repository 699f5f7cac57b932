/*
 * Flood-fills the maze one cell per explorer. When the controller releases an explorer, it marks
 * its own cell explored and queues each open, unexplored neighbour back to the controller for
 * launch. It then disables itself. The grid, the walls and the bounds are all read from the object
 * tagged MazeCreator.
 */
using UnityEngine;
using UnityEngine.UI;

public class MazeExplorer : MonoBehaviour
{

    GameObject MazeCreator;
    GameObject MazeExplorerController;

    int x;
    int maxX;
    int z;
    int maxZ;

    public bool released;

    void Start()
    {

        MazeCreator = GameObject.FindGameObjectWithTag("MazeCreator");
        MazeExplorerController = GameObject.FindGameObjectWithTag("MazeExplorerController");

        // Explorers are placed at the cell index plus 0.5, so subtracting 0.1 turns cell 3's 3.5
        // into 3.4, which rounds to 3. This avoids the halfway case, where Mathf.RoundToInt rounds
        // to the even neighbour.
        x = Mathf.RoundToInt(transform.position.x-0.1f);
        z = Mathf.RoundToInt(transform.position.z-0.1f);

    }

    void FixedUpdate()
    {

        if (released)
        {

            MazeCreator.GetComponent<MazeCreator>().mazeFloorSquares[x,z].explored = true;

            maxX = MazeCreator.GetComponent<MazeCreator>().buildStepsX;
            maxZ = MazeCreator.GetComponent<MazeCreator>().buildStepsZ;

            MazeSquare[,] mazeFloorSquares = MazeCreator.GetComponent<MazeCreator>().mazeFloorSquares;

            // A direction is followed only if the neighbour is inside the bounds, this cell has no
            // wall on that side and the neighbour is still unexplored. Marking the neighbour
            // explored before queuing it stops another explorer in the same step from queuing the
            // same cell.
            if (z < maxZ-1 && !mazeFloorSquares[x,z].northWall && !mazeFloorSquares[x,z+1].explored)
            {
                if (!mazeFloorSquares[x,z+1].explored)
                {
                    MazeCreator.GetComponent<MazeCreator>().mazeFloorSquares[x,z+1].explored = true;
                }

                SpawnExplorer(x,z+1);
            }

            if (z > 0 && !mazeFloorSquares[x,z].southWall && !mazeFloorSquares[x,z-1].explored)
            {
                if (!mazeFloorSquares[x,z-1].explored)
                {
                    MazeCreator.GetComponent<MazeCreator>().mazeFloorSquares[x,z-1].explored = true;
                }

                SpawnExplorer(x,z-1);
            }

            if (x < maxX-1 && !mazeFloorSquares[x,z].eastWall && !mazeFloorSquares[x+1,z].explored)
            {
                if (!mazeFloorSquares[x+1,z].explored)
                {
                    MazeCreator.GetComponent<MazeCreator>().mazeFloorSquares[x+1,z].explored = true;
                }

                SpawnExplorer(x+1,z);
            }

            if (x > 0 && !mazeFloorSquares[x,z].westWall && !mazeFloorSquares[x-1,z].explored)
            {
                if (!mazeFloorSquares[x-1,z].explored)
                {
                    MazeCreator.GetComponent<MazeCreator>().mazeFloorSquares[x-1,z].explored = true;
                }

                SpawnExplorer(x-1,z);
            }

            // Disabling the component stops any further FixedUpdate calls, so each explorer
            // expands its cell exactly once.
            gameObject.GetComponent<MazeExplorer>().enabled = false;

        }


    }

    public void SpawnExplorer(int x, int z)
    {

        MazeExplorerController.GetComponent<MazeExplorerController>().AddExplorerToQueue(x,z);

    }

}
