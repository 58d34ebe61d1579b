// Replacement for the NGUI library, written from the game's calls: UISlider, a progress bar the player
// sets (the value and its onChange come from UIProgressBar).
using UnityEngine;

public class UISlider : UIProgressBar
{
}
