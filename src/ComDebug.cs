/*
 * Holds a static log string and three saved GUI font sizes, with no methods.
 */
using UnityEngine;

public class ComDebug : MonoBehaviour
{
    private static string m_log = string.Empty;

    private static int oldLabelFontSize;
    private static int oldButtonFontSize;
    private static int oldToggleFontSize;
}
