/*
 * Gives a newly placed wall its own copy of its material and animates it. Over the first second
 * the colour runs from red toward blue while the wall drops to 0.3, with roof clones held at 0.76.
 * The colour then brightens toward white until ten seconds, when the original material comes back
 * and the component disables itself.
 */
using UnityEngine;

public class WallEntryFlash : MonoBehaviour
{
    public float entryTime;
    public Material originalMaterial;
    private Material copiedMaterial;
    // Start is called before the first frame update
    void Start()
    {
        entryTime = 0;

        // Copying lets each wall change colour on its own; the copy is destroyed once the fade
        // ends, or with the wall.
        copiedMaterial = Instantiate(originalMaterial);
        copiedMaterial.color = new Color(0, 0, 0);
        gameObject.GetComponent<Renderer>().material = copiedMaterial;


    }

    private void FixedUpdate()
    {
        if (entryTime < 1f)
        {
            entryTime += Time.deltaTime;
            copiedMaterial.color = new Color(1f - entryTime, entryTime * 0.1f, entryTime * 1f);
            if(entryTime < 0.2)
            {
                // The drop is linear, 1.7 − 7t, reaching 0.3 at t = 0.2, the same height the next
                // check pins it to.
                transform.position = new Vector3(transform.position.x, 1.4f - entryTime * 7f + 0.3f, transform.position.z);
            }
            if (entryTime > 0.2)
            {
                transform.position = new Vector3(transform.position.x, 0.3f, transform.position.z);
            }

            if (gameObject.name == "MazeWallRoof(Clone)")
            {
                transform.position = new Vector3(transform.position.x, 0.76f, transform.position.z);
            }
        }
        else if(entryTime < 10f)
        {
            entryTime += Time.deltaTime;
            copiedMaterial.color = new Color(entryTime * 0.1f, entryTime * 0.1f, 1f);
        }
        if(entryTime > 10f)
        {
            entryTime = 10f;
            gameObject.GetComponent<Renderer>().material = originalMaterial;
            Destroy(copiedMaterial);
            gameObject.GetComponent<WallEntryFlash>().enabled = false;
        }
    }

    void OnDestroy()
    {
        Destroy(copiedMaterial);
    }
}
