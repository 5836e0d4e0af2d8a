// Stand-in for the pixel-perfect camera asset that PixelSnap reads (not in this repository): its
// two settings, and the Vector3.xy() extension that PixelSnap calls.
using UnityEngine;

public class PixelPerfectCamera : MonoBehaviour
{
    public bool retroSnap;
    public int assetsPixelsPerUnit = 100;
}

public static class VectorExtensions
{
    public static Vector2 xy(this Vector3 vector)
    {
        return new Vector2(vector.x, vector.y);
    }
}
