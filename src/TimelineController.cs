/*
 * Restores normal game speed when the scene starts.
 */
using UnityEngine;

public class TimelineController : MonoBehaviour
{
    void Start()
    {
        Time.timeScale = 1;

    }

    void Update()
    {

    }
}
