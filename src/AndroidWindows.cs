/*
 * On Android, lowers the screen resolution to fit the 1136x640 reference while keeping the aspect
 * ratio; it returns only when both sides are already within the reference.
 */
using UnityEngine;

public class AndroidWindows
{

    const float MUL = 1;
    const float W1 = 1136f;
    const float H1 = 640f;
    public static void SetWindows()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            int w2 = Screen.currentResolution.width;
            int h2 = Screen.currentResolution.height;
            ImplSetWindows(w2, h2);            
        }
    }

    static void ImplSetWindows(int w2, int h2)
    {
        if (w2 <= W1 && h2 <= H1) return;
        
        float W3 = 0;
        float H3 = 0;
        // The axis with the smaller ratio is pinned to the reference. For example, 1920x1080 gives
        // ratios 1.690 and 1.6875, so the height becomes 640 and the width 1920/1.6875, which
        // gives 1137x640.
        if(w2 / W1 < h2 / H1)
        {
             W3 = W1;
             H3 = h2 / (w2 / W1);
        }
        else
        {
             W3 = w2 / (h2 / H1);
             H3 = H1;
        }
        
        Screen.SetResolution((int)W3, (int)H3, true);

    }
}
