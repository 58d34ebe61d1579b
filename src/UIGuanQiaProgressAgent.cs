/// <summary>
/// Holds the UIGuanQiaProgress reference passed to InitProgress.
/// </summary>
public class UIGuanQiaProgressAgent
{
	public UIGuanQiaProgress progress;

	public void InitProgress(UIGuanQiaProgress progress)
	{
		this.progress = progress;
	}
}
