// Replacement for the NGUI library, written from the game's calls: UIWidgetContainer, the common base
// of NGUI's interactive scripts (buttons, toggles, sliders...) that the game also derives from.
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}
