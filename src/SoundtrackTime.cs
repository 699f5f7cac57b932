using UnityEngine;

public class SoundtrackTime : MonoBehaviour
{
    public AudioSource audioSource; // Reference to the AudioSource
    /// <summary>
    /// Seconds; keeps its last value while the music is paused or stopped.
    /// </summary>
    public float elapsedTime;      // To store the elapsed time of the audio

    /// <summary>
    /// Overrides any Inspector-assigned source; this GameObject must have an AudioSource.
    /// </summary>
    void Start()
    {
        // Get the AudioSource component attached to this GameObject
        audioSource = GetComponent<AudioSource>();
    }
    void Update()
    {
        // Check if the AudioSource is playing
        if (audioSource.isPlaying)
        {
            // Get the elapsed time of the audio
            elapsedTime = audioSource.time;
        }
    }
}
