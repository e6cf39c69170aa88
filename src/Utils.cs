using UnityEngine;

public class Utils
{
    /// <summary>
    /// A distance in pixels of the 800-pixel-wide design, scaled to the screen's width.
    /// </summary>
    public static float getX(int x)
    {
        return x * Screen.width / 800.0f;
    }
}
