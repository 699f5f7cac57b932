/*
 * Crossfades two wall renderers through a list of materials. Start fills wallpapers from the
 * w000–w050 fields. Update moves transparency between 0 and 1 and maps it to alpha 0–80 on wall1,
 * with the complement on wall2. At each end of the range it swaps the material on the wall that
 * has just gone invisible. fadeOut, set by IntroController together with active = false, instead
 * drains both alphas toward zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class IntroWallpaper : MonoBehaviour
{
    public bool active = true;
    public bool forward = true;
    private float morphSpeed = 1.5f;

    public MeshRenderer wall1;
    public MeshRenderer wall2;
    public Material w000;
    public Material w001;
    public Material w002;
    public Material w003;
    public Material w004;
    public Material w005;
    public Material w006;
    public Material w007;
    public Material w008;
    public Material w009;
    public Material w010;
    public Material w011;
    public Material w012;
    public Material w013;
    public Material w014;
    public Material w015;
    public Material w016;
    public Material w017;
    public Material w018;
    public Material w019;
    public Material w020;
    public Material w021;
    public Material w022;
    public Material w023;
    public Material w024;
    public Material w025;
    public Material w026;
    public Material w027;
    public Material w028;
    public Material w029;
    public Material w030;
    public Material w031;
    public Material w032;
    public Material w033;
    public Material w034;
    public Material w035;
    public Material w036;
    public Material w037;
    public Material w038;
    public Material w039;
    public Material w040;
    public Material w041;
    public Material w042;
    public Material w043;
    public Material w044;
    public Material w045;
    public Material w046;
    public Material w047;
    public Material w048;
    public Material w049;
    public Material w050;

    /// <summary>
    /// Start appends to this list rather than recreating it, so any entries present beforehand stay
    /// in front.
    /// </summary>
    public List<Material> wallpapers;
    public int index;
    /// <summary>
    /// Blend weight from 0 to 1. At 1, wall1 shows at alpha 80 and wall2 at 0.
    /// </summary>
    public float transparency;
    public bool fadeOut;

    // Start is called before the first frame update
    void Start()
    {
        wall1.material = w000;
        wall2.material = w001;

        index = 0;
        active = true;
        transparency = 0;
        forward = true;
        fadeOut = false;

        wallpapers.Add(w000);
        wallpapers.Add(w001);
        wallpapers.Add(w002);
        wallpapers.Add(w003);
        wallpapers.Add(w004);
        wallpapers.Add(w005);
        wallpapers.Add(w006);
        wallpapers.Add(w007);
        wallpapers.Add(w008);
        wallpapers.Add(w009);
        wallpapers.Add(w010);
        wallpapers.Add(w011);
        wallpapers.Add(w012);
        wallpapers.Add(w013);
        wallpapers.Add(w014);
        wallpapers.Add(w015);
        wallpapers.Add(w016);
        wallpapers.Add(w017);
        wallpapers.Add(w018);
        wallpapers.Add(w019);
        wallpapers.Add(w020);
        wallpapers.Add(w021);
        wallpapers.Add(w022);
        wallpapers.Add(w023);
        wallpapers.Add(w024);
        wallpapers.Add(w025);
        wallpapers.Add(w026);
        wallpapers.Add(w027);
        wallpapers.Add(w028);
        wallpapers.Add(w029);
        wallpapers.Add(w030);
        wallpapers.Add(w031);
        wallpapers.Add(w032);
        wallpapers.Add(w033);
        wallpapers.Add(w034);
        wallpapers.Add(w035);
        wallpapers.Add(w036);
        wallpapers.Add(w037);
        wallpapers.Add(w038);
        wallpapers.Add(w039);
        wallpapers.Add(w040);
        wallpapers.Add(w041);
        wallpapers.Add(w042);
        wallpapers.Add(w043);
        wallpapers.Add(w044);
        wallpapers.Add(w045);
        wallpapers.Add(w046);
        wallpapers.Add(w047);
        wallpapers.Add(w048);
        wallpapers.Add(w049);
        wallpapers.Add(w050);

        // Start
        active = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (active) {
            // For example, transparency 0.5 gives both walls alpha 40 out of 255.
            wall1.material.color = new Color32(150, 150, 150, (byte)(transparency * 80));
            wall2.material.color = new Color32(150, 150, 150, (byte)(80 - (transparency * 80)));

            if (forward == true)
            {
                transparency += Time.deltaTime * morphSpeed;
                if (transparency > 1)
                {
                    // Switch and advance

                    transparency = 0.98f;
                    forward = false;
                    index += 1;
                    // Wraps once index passes Count − 3 (48 with 51 entries). Index therefore
                    // stays in 0–48, and index + 1 stays within the list.
                    if (index > wallpapers.Count - 3)
                    {
                        index = 0;
                    }
                    Destroy(wall2.material);
                    wall2.material = wallpapers[index + 1];
                    // Reapplies the alpha at once, so the new material starts invisible instead of
                    // flashing at its own colour.
                    wall2.material.color = new Color32(150, 150, 150, (byte)(80 - (transparency * 80)));
                }
            }

            if (forward == false)
            {
                transparency -= Time.deltaTime * morphSpeed;

                if (transparency < 0)
                {
                    // Switch and drop
                    transparency = 0.02f;
                    forward = true;
                    Destroy(wall1.material);
                    wall1.material = wallpapers[index];
                    wall1.material.color = new Color32(150, 150, 150, (byte)(transparency * 80));
                }
            }
        }

        // Removes 0.1 alpha per second on the 0–1 scale, so a wall at 80/255 (about 0.31) fades in
        // about 3.1 s. The alpha is then clamped at zero. This runs whether or not active is set.
        if (fadeOut)
        {
            wall1.material.color = new Color(wall1.material.color.r, wall1.material.color.g, wall1.material.color.b, wall1.material.color.a - (Time.deltaTime / 10));
            wall2.material.color = new Color(wall2.material.color.r, wall2.material.color.g, wall2.material.color.b, wall2.material.color.a - (Time.deltaTime / 10));
            if (wall1.material.color.a < 0)
            {
                wall1.material.color = new Color(wall1.material.color.r, wall1.material.color.g, wall1.material.color.b, 0);
            }
            if (wall2.material.color.a < 0)
            {
                wall2.material.color = new Color(wall2.material.color.r, wall2.material.color.g, wall2.material.color.b, 0);
            }
        }
    }
}
