// Replacement for the NGUI library, written from the game's calls: UISlider, a progress bar meant to
// be set by the player; its value and onChange are UIProgressBar's.
public class UISlider : UIProgressBar
{
}
