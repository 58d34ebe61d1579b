/*
 * Reports touch force as 0 in every case, whether or not IsActiveTouchForce is set.
 */
using UnityEngine;

public class InputHelp
{
    public static bool IsActiveTouchForce = true;
    public static float GetCurrentTouchForce()
    {
        if (!IsActiveTouchForce)
        {
            return 0;
        }
        return 0;
    }
}
