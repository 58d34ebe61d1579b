/*
 * Plays a dialogue popup. The background grows, the text fades in, stays three seconds, then both
 * shrink and fade out and the object hides. Each step chains from the previous tween's finish
 * callback.
 */
using UnityEngine;

public class UIGameDialogue : MonoBehaviour {
    public UISprite backsp;
    public UILabel logText;
	
	public void OpenDialogue(string text)
	{
		this.gameObject.SetActive(true);
		logText.text = text;
		Ani1();
	}

    void Ani1()
    {
        TweenHeight t = TweenHeight.Begin(backsp, 0.5f, 80);
        t.SetOnFinished(Ani2);
    }

    void Ani2()
    {
        TweenAlpha t = TweenAlpha.Begin(logText.gameObject, 0.2f, 1);
        t.SetOnFinished(ShowTime);
    }

    void ShowTime()
    {
        // Invoke looks AniEnd up by name, so renaming that method breaks the close step.
        Invoke("AniEnd", 3);
    }

    void AniEnd()
    {
        TweenHeight t = TweenHeight.Begin(backsp, 0.3f, 0);
        t.SetOnFinished(hide);
        TweenAlpha.Begin(logText.gameObject, 0.2f, 0);
    }

    void hide()
    {
        this.gameObject.SetActive(false);
    }
	
}
