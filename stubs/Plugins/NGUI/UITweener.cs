// Replacement for the NGUI library, written from the game's calls: UITweener, what the tweens share.
// While the script is on, each frame (on the unscaled clock, after the delay) moves its position
// along the tween (tweenFactor, 0..1) by deltaTime/duration, forward or back, eases it by method and
// hands it to the subclass (OnUpdate), which sets the tweened value. A Once tween that reaches its
// end switches itself off and runs onFinished with UITweener.current set; Loop starts over;
// PingPong turns around.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	/// <summary>The tween whose onFinished handlers are running.</summary>
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float m_factor;
	bool m_forward = true;
	float m_delayEnd = -1f; // below 0: the delay is measured again from the next step

	public float tweenFactor { get { return m_factor; } set { m_factor = Mathf.Clamp01(value); } }

	void Update() { Step(); }

	void OnDisable() { m_delayEnd = -1f; }

	void Step()
	{
		float now = Time.unscaledTime;
		if (m_delayEnd < 0f) m_delayEnd = now + delay;
		if (now < m_delayEnd) return;

		float move = duration > 0f ? Time.unscaledDeltaTime / duration : 1f;
		m_factor += m_forward ? move : -move;

		if (style == Style.Once)
		{
			bool atEnd = duration <= 0f || (m_forward ? m_factor >= 1f : m_factor <= 0f);
			if (atEnd) Finish();
			else Sample(m_factor, false);
			return;
		}
		if (style == Style.Loop) m_factor -= Mathf.Floor(m_factor);
		else if (m_factor > 1f || m_factor < 0f)
		{
			// PingPong: bounce off the end that was passed and head back
			m_factor = m_factor > 1f ? 2f - m_factor : -m_factor;
			m_forward = !m_forward;
		}
		Sample(m_factor, false);
	}

	void Finish()
	{
		m_factor = Mathf.Clamp01(m_factor);
		Sample(m_factor, true);
		enabled = false;
		UITweener outer = current;
		current = this;
		try { EventDelegate.Execute(onFinished); }
		finally { current = outer; }
	}

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }

	public void AddOnFinished(EventDelegate.Callback del) { EventDelegate.Add(onFinished, del); }

	/// <summary>Shows the tween at factor: eased by method, then set by the subclass.</summary>
	public void Sample(float factor, bool isFinished)
	{
		float x = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn: x = 1f - Mathf.Cos(x * Mathf.PI * 0.5f); break;
			case Method.EaseOut: x = Mathf.Sin(x * Mathf.PI * 0.5f); break;
			case Method.EaseInOut: x = 0.5f - 0.5f * Mathf.Cos(x * Mathf.PI); break;
		}
		OnUpdate(x, isFinished);
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	/// <summary>Switches the tween on, heading to its end (forward) or back to its start; the first step is taken now.</summary>
	public void Play(bool forward)
	{
		m_forward = forward;
		enabled = true;
		Step();
	}

	/// <summary>Goes back to where the play direction starts from (the start, or the end when playing back).</summary>
	public void ResetToBeginning()
	{
		m_delayEnd = -1f;
		m_factor = m_forward ? 0f : 1f;
		Sample(m_factor, false);
	}

	/// <summary>Plays the other way from where the tween is (forward when it is at its start).</summary>
	public void Toggle()
	{
		m_forward = m_factor > 0f ? !m_forward : true;
		enabled = true;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>go's tween T (one of tween group 0; added when missing), set to play once forward from
	/// its start over duration. The caller sets from/to and then calls EndIfInstant.</summary>
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = null;
		foreach (T t in go.GetComponents<T>())
			if (t.tweenGroup == 0) { tween = t; break; }
		if (tween == null) tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.style = Style.Once;
		tween.m_factor = 0f;
		tween.m_forward = true;
		tween.m_delayEnd = -1f;
		tween.enabled = true;
		return tween;
	}

	/// <summary>A tween begun with no duration is put at its end at once.</summary>
	protected void EndIfInstant()
	{
		if (duration > 0f) return;
		Sample(1f, true);
		enabled = false;
	}
}
