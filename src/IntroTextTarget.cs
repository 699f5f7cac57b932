/*
 * One scheduled write: when it fires, the grid row and column, and the text passed to WriteText.
 */
using UnityEngine;

public class IntroTextTarget
{
    public int yCoord;
    public int xCoord;
    public float startTime;
    public string text;

    public IntroTextTarget(float time, int y, int x, string t) {
        yCoord = y;
        xCoord = x;
        startTime = time;
        text = t;
    }

}
