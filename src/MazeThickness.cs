/*
 * One scheduled draw-area change: when it fires, and the y and x values passed to SetDrawArea.
 */
using UnityEngine;

public class MazeThickness
{
    public int yThickness;
    public int xThickness;
    public float startTime;

    public MazeThickness(float time, int y, int x) {
        yThickness = y;
        xThickness = x;
        startTime = time;
    }

}
