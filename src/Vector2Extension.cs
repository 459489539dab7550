using UnityEngine;

public static class Vector2Extension
{
    // The vector's angle in degrees from the x axis, so a vector along +y gives 90.
    public static float ToAngle(this Vector2 v){
        return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
    }
}
