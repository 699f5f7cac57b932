/*
 * Spawns up to 15 LightSphere children, one every 6 s starting 10 s in. It pushes alternating
 * halves of them on kick and snare calls.
 */
using UnityEngine;

public class LightSpheresController : MonoBehaviour
{
    public GameObject LightSphere;
    private int maxLights = 15;
    public int numberOfLights;

    // Start is called before the first frame update
    void Start()
    {
        numberOfLights = 0;

        // The 15th spawn happens at 10 + 14 × 6 = 94 s, and SpawnNewSphere then cancels the
        // repetition.
        InvokeRepeating("SpawnNewSphere", 10, 6);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Uses even positions in GetComponentsInChildren order, while the snare uses odd positions, so
    /// each sphere answers one of the two calls.
    /// </summary>
    public void PushSpheresKick() {
        LightSphere[] spheresList = gameObject.GetComponentsInChildren<LightSphere>();
        for (int i = 0; i < spheresList.Length; i++) {
            if (i % 2 == 0 && spheresList[i] != null) { 
                spheresList[i].Push();
            }
        }
    }

    public void PushSpheresSnare() {
        LightSphere[] spheresList = gameObject.GetComponentsInChildren<LightSphere>();
        for (int i = 0; i < spheresList.Length; i++) {
            if (i % 2 == 1 && spheresList[i] != null) {
                spheresList[i].Push();
            }
        }
    }

    public void SpawnNewSphere() {
        // The clone is parented here, and its own Start immediately moves it to its starting
        // position.
        Instantiate(LightSphere, LightSphere.transform.position, LightSphere.transform.rotation, gameObject.transform);

        numberOfLights += 1;
        if (numberOfLights >= maxLights) {
            CancelInvoke("SpawnNewSphere");
        }
    }
}
