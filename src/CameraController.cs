using UnityEngine;

/// <summary>
/// Holds the camera above the centre of the maze built so far, looking straight down and turning
/// slowly with the maze clock, and climbs away once the walls are nearly all lifted.
/// </summary>
public class CameraController : MonoBehaviour
{
    public GameObject MazeCreator;
    public bool lastTransition;

    private float elapsedTime;
    private bool following;
    private float turnSpeed = 2f;
    private float climbSpeed = 15f;

    // Update is called once per frame
    void Update()
    {
        // Stays where the scene put it until the maze clock first arrives.
        if (!following)
        {
            return;
        }

        if (lastTransition)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y + Time.deltaTime * climbSpeed, transform.position.z);
        }
        else
        {
            int buildStepsX = MazeCreator.GetComponent<MazeCreator>().buildStepsX;
            int buildStepsZ = MazeCreator.GetComponent<MazeCreator>().buildStepsZ;
            // High enough for the longer side of the built maze to fit in view.
            float height = Mathf.Max(buildStepsX, buildStepsZ) + 5f;
            transform.position = new Vector3(buildStepsX / 2f, height, buildStepsZ / 2f);
        }

        // Pitch 90 looks straight down; the yaw follows the maze clock.
        transform.rotation = Quaternion.Euler(90, elapsedTime * turnSpeed, 0);
    }

    public void SetElapsedTime(float time)
    {
        elapsedTime = time;
        following = true;
    }
}
