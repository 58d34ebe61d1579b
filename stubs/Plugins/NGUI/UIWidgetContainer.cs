// Replacement for the NGUI library, written from the game's calls: UIWidgetContainer, the shared base
// class of the interactive UI scripts (buttons, toggles, grids, sliders...); the game derives from it too.
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}
