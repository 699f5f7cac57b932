using UnityEngine;

/// <summary>
/// Flashes the maze floor on kick, snare and cymbal beats and fades it back to its starting colour
/// in about half a second.
/// </summary>
public class MazeFloorColor : MonoBehaviour
{
    private Material floorMaterial;
    private Color startColor;
    private Color flashColor;
    private float flashAmount;

    private Color kickColor = new Color(0.6f, 0.1f, 0.1f);
    private Color snareColor = new Color(0.1f, 0.1f, 0.6f);
    private Color cymbalColor = new Color(0.6f, 0.6f, 0.6f);

    // Start is called before the first frame update
    void Start()
    {
        // Renderer.material returns this renderer's own instance, so the tint stays on the floor.
        floorMaterial = GetComponent<Renderer>().material;
        startColor = floorMaterial.color;
        flashAmount = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (flashAmount > 0)
        {
            flashAmount -= Time.deltaTime * 2f;
            if (flashAmount < 0)
            {
                flashAmount = 0;
            }
            floorMaterial.color = Color.Lerp(startColor, flashColor, flashAmount);
        }
    }

    public void FlashKick()
    {
        Flash(kickColor);
    }

    public void FlashSnare()
    {
        Flash(snareColor);
    }

    public void FlashMazeFloor()
    {
        Flash(cymbalColor);
    }

    /// <summary>
    /// Sets the colour rather than adding to it, since one beat can call this for every row or
    /// column it builds.
    /// </summary>
    private void Flash(Color color)
    {
        flashColor = color;
        flashAmount = 1;
        floorMaterial.color = color;
    }
}
