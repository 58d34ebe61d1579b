/*
 * Shows a countdown on a radial sprite and a label. It runs while the debug flag is set and calls
 * fun(true) once time reaches zero.
 */
using UnityEngine;

public class UIGameCD : MonoBehaviour
{
	public UISprite CD;
    public GameObject timeAgr;

	public UILabel textTime;

	public delegate void function(bool debug);

	public function fun;
	float time;
	bool debug;
    float maxTime;
    bool isMagic;

	void Update()
	{
		if (debug)
		{
			// Uses game logic time rather than frame time.
			time -= MainTime.instance.logicTimeDelta;
			if (time <= 0)
			{
				if (fun != null)
					fun(true);
				debug = false;
				CD.fillAmount = 0;
			    textTime.fontSize = 35;
			}
			else
			{
				CD.fillAmount = time / maxTime;
				if (time < 1)
			    {
			        textTime.fontSize = 30;
			        textTime.text = time.ToString("0.0");
				}
				else
                {
                    // Rounds up whole seconds, so 2.3 seconds shows "3".
                    textTime.text = ((int)(time+0.99f)).ToString();
				}
			}
		}
	}


	public void setTime(float time,float maxTime, function fun, bool debug)
	{
		this.time = time;
		this.fun = fun;
		this.debug = debug;
        this.maxTime = maxTime;
        // An inactive timer shows no text.
        if (!debug)
        {
            textTime.text = string.Empty;
        }
	}

    public void InitDebug()
    {
        debug = false;
    }
	public void SetIsMagic(bool isMagic)
	{
		this.isMagic = isMagic;
	}
}
