// Replacement for the NGUI library, written from the game's calls: UIEventListener, a script the game
// puts on an object (UIEventListener.Get(go)) to get its click and press events as delegate calls,
// with a value of its own (parameter) for the handler to read. An object whose collider is switched
// off gets no clicks or presses.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public object parameter;
	public VoidDelegate onClick;
	public BoolDelegate onPress;
	/// <summary>Called each time the object is switched on.</summary>
	public VoidDelegate onEnable;

	bool Clickable()
	{
		Collider c = GetComponent<Collider>();
		return c == null || c.enabled;
	}

	void OnEnable() { if (onEnable != null) onEnable(gameObject); }

	void OnClick() { if (onClick != null && Clickable()) onClick(gameObject); }

	void OnPress(bool down) { if (onPress != null && Clickable()) onPress(gameObject, down); }

	/// <summary>go's listener, added on first use.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l != null ? l : go.AddComponent<UIEventListener>();
	}
}
