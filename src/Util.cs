/*
 * Angle helpers: one turns a heading and a magnitude into a flat XZ vector, and the other gives
 * the smaller gap between two headings.
 */
using UnityEngine;

public class Util  {
    public static Vector3 GetForceByAngles(float angles = 0, float force = 0)
    {
        // A heading of 0 points along +Z and 90 along +X, e.g. 90° with force 10 gives about (10,
        // 0, 0).
        float rad = angles * Mathf.Deg2Rad;
		float x = force * Mathf.Sin(rad);
		float z = force * Mathf.Cos(rad);
        return new Vector3(x, 0, z);
    }

    public static float GetMinAngleByAngles(float angleA, float angleB)
    {
        // E.g. 350 and 10 give 340, which is over 180, so the result is 20; inputs are expected
        // within one turn.
        float angle = Mathf.Abs(angleA - angleB);
        if (angle > 180.0f)
        {
            return 360.0f - angle;
        }
        return angle;
    }
}
