// Replacement for the NGUI library: UIToggledObjects, which a saved screen puts on a tab's toggle so
// that the tab's content shows while the toggle is on (activate) and other parts while it is off
// (deactivate).
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();
	public List<GameObject> deactivate = new List<GameObject>();

	void Awake()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle != null) EventDelegate.Add(toggle.onChange, Toggle);
	}

	public void Toggle()
	{
		bool on = UIToggle.current.value;
		foreach (GameObject go in activate) if (go != null) go.SetActive(on);
		foreach (GameObject go in deactivate) if (go != null) go.SetActive(!on);
	}
}
