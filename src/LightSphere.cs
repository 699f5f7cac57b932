/*
 * Moves a glowing sphere over the maze area. Its per-step speed is held between minSpeed and
 * maxSpeed and reflected near the area's edges. Start gives it a random tint on its own material
 * copy and matching child light, places it, and polls MazeCreator's build size each second for the
 * boundaries. FixedUpdate grows it during its first 3 s of life, then shrinks it back toward scale
 * 1. Push, called from LightSpheresController, adds a speed boost and a size bump.
 */
using UnityEngine;

public class LightSphere : MonoBehaviour
{
    public GameObject MazeCreator;
    public float dx;
    public float dy;
    public float dz;
    public float drag;
    public float pushForce;
    public float boundaryX;
    public float boundaryZ;
    public float scaleDrag;
    public float scaleBoost;
    public float minSpeed;
    public float maxSpeed;

    private Material originalMaterial;
    private Material copiedMaterial;

    private float lifetime;

    // Start is called before the first frame update
    void Start()
    {
        gameObject.transform.localScale = new Vector3(0, 0, 0);

        originalMaterial = GetComponent<Renderer>().material;
        copiedMaterial = Instantiate(originalMaterial);
        // Each channel is random in 0.75–1, then one channel chosen at random (p is 0, 1 or 2) is
        // forced to 1.
        float r = Random.Range(0.75f, 1f);
        float g = Random.Range(0.75f, 1f);
        float b = Random.Range(0.75f, 1f);
        int p = Random.Range(0, 3);
        if (p == 0)
        {
            r = 1;
        }
        if (p == 1)
        {
            g = 1;
        }
        if (p == 2)
        {
            b = 1;
        }
        copiedMaterial.color = new Color(r, g, b);
        GetComponent<Renderer>().material = copiedMaterial;

        GetComponentInChildren<Light>().color = new Color(r, g, b);

        SetNewBoundaries();
        // Starts at x = −30, outside the −10 margin. If dx is negative it is flipped on the first
        // step, so the sphere heads in along x.
        transform.position = new Vector3(-30, 5f, Random.Range(0, boundaryZ - 30));

        minSpeed = 0.030f;
        maxSpeed = 0.035f;

        drag = 0.97f;
        pushForce = 0.1f;
        scaleBoost = 1.4f;
        scaleDrag = 0.99f;
        // These 100s last only until the repeating SetNewBoundaries call one second later.
        boundaryX = 100;
        boundaryZ = 100;
        // Velocities are units per fixed step, not per second.
        dx = Random.Range(maxSpeed * -1, maxSpeed);
        dy = 0.002f;
        dz = Random.Range(maxSpeed * -1, maxSpeed);

        InvokeRepeating("SetNewBoundaries", 1f, 1f);
    }

    void FixedUpdate()
    {
        if (lifetime < 10) {
            lifetime += Time.fixedDeltaTime;
        }

        // Reflects only when moving outward, so a sphere past an edge cannot flip back and forth.
        // The margin is 10 units beyond the 0 to boundary range.
        if (transform.position.x < -10 && dx < 0)
        {
            dx *= -1;
        }
        if (transform.position.z < -10 && dz < 0)
        {
            dz *= -1;
        }

        if (transform.position.x > boundaryX + 10 && dx > 0) {
            dx *= -1;
        }
        if (transform.position.z > boundaryZ + 10 && dz > 0) {
            dz *= -1;
        }

        // Raises small speeds to minSpeed in magnitude: dx = 0.01 becomes 0.03. A component of
        // exactly zero is left alone and stays zero.
        if (dx > 0 && dx < minSpeed) {
            dx = minSpeed;
        }
        if (dx < 0 && dx > minSpeed * -1)
        {
            dx = minSpeed * -1;
        }
        if (dz > 0 && dz < minSpeed) {
            dz = minSpeed;
        }
        if (dz < 0 && dz > minSpeed * -1)
        {
            dz = minSpeed * -1;
        }

        if (dx > maxSpeed) {
            dx = maxSpeed;
        }
        if (dx < maxSpeed * -1) {
            dx = maxSpeed * -1;
        }
        if (dz > maxSpeed)
        {
            dz = maxSpeed;
        }
        if (dz < maxSpeed * -1)
        {
            dz = maxSpeed * -1;
        }

        // Drag always in effect
        dx *= drag;
        // Drag is applied after clamping, so the actual step ranges from 0.03 × 0.97 = 0.0291 to
        // 0.035 × 0.97 = 0.03395.
        dz *= drag;

        // Grow intro
        if (lifetime <= 3) {
            // Scale is lifetime × 0.33, so at 3 s it reaches 0.99.
            gameObject.transform.localScale = new Vector3(lifetime * 0.33f, lifetime * 0.33f, lifetime * 0.33f);
        }

        // Scale back down
        if (lifetime > 3) {
            // Shrinks by 0.99 per fixed step. From the Push size of 1.4 it needs about 34 steps to
            // reach the clamp at 1.
            gameObject.transform.localScale *= scaleDrag;
            if (gameObject.transform.localScale.x < 1)
            {
                gameObject.transform.localScale = new Vector3(1, 1, 1);
            }
        }

        // Move
        transform.position = new Vector3(transform.position.x + dx, transform.position.y + dy, transform.position.z + dz);
    }

    private void SetNewBoundaries() {
        boundaryX = MazeCreator.GetComponent<MazeCreator>().buildStepsX;
        boundaryZ = MazeCreator.GetComponent<MazeCreator>().buildStepsZ;
    }

    /// <summary>
    /// Only works after the 3 s grow-in. The boost is added away from zero on each axis, so a zero
    /// component becomes negative.
    /// </summary>
    public void Push() {
        if (lifetime > 3) { 
            if (dx > 0) { 
                dx += pushForce;
            }
            else
            {
                dx -= pushForce;
            }

            if (dz > 0)
            {
                dz += pushForce;
            }
            else
            {
                dz -= pushForce;
            }

            gameObject.transform.localScale = new Vector3(scaleBoost, scaleBoost, scaleBoost);
        }
    }
}
