// Replacement for the NGUI library, written from the game's calls: UIWrapContent, a looping list under
// a horizontal or vertical scroll view. Its children sit itemSize apart; when one drifts more than half
// the list's length from the window's centre it is moved to the other end, and children well outside
// the window are switched off. It rewraps whenever the panel's clip moves.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	UIPanel m_panel;
	int m_axis;        // 0: the list runs along x, 1: along y (downwards)
	List<Transform> m_items = new List<Transform>();

	void Start()
	{
		if (FindPanel()) Arrange(m_axis == 0 ? (System.Comparison<Transform>)UIGrid.SortHorizontal : UIGrid.SortVertical);
		WrapContent();
		if (m_panel != null) m_panel.onClipMove = p => WrapContent();
	}

	/// <summary>Orders the children by name and lines them up from the start.</summary>
	public void SortAlphabetically() { if (FindPanel()) Arrange(UIGrid.SortByName); }

	// the scroll view's panel above, and the direction it moves in; false when it has none that fits
	bool FindPanel()
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		UIScrollView sv = panel != null ? panel.GetComponent<UIScrollView>() : null;
		if (sv == null || sv.movement == UIScrollView.Movement.Unrestricted) return false;
		m_panel = panel;
		m_axis = sv.movement == UIScrollView.Movement.Horizontal ? 0 : 1;
		return true;
	}

	void Arrange(System.Comparison<Transform> order)
	{
		m_items = transform.Cast<Transform>().OrderBy(t => t, Comparer<Transform>.Create(order)).ToList();
		for (int i = 0; i < m_items.Count; ++i)
			m_items[i].localPosition = m_axis == 0 ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
	}

	/// <summary>Moves the children that fell too far behind to the front, and shows only those near the window.</summary>
	public void WrapContent()
	{
		if (m_panel == null && !FindPanel()) return;
		Vector3[] corners = m_panel.worldCorners;
		float low = transform.InverseTransformPoint(corners[0])[m_axis];
		float high = transform.InverseTransformPoint(corners[2])[m_axis];
		float centre = (low + high) * 0.5f;
		float loop = itemSize * m_items.Count;
		foreach (Transform t in m_items)
		{
			Vector3 p = t.localPosition;
			float off = p[m_axis] - centre;
			if (Mathf.Abs(off) > loop * 0.5f)
			{
				p[m_axis] -= Mathf.Sign(off) * loop;
				t.localPosition = p;
			}
			if (UICamera.IsPressed(t.gameObject)) continue;
			bool near = p[m_axis] > low - itemSize && p[m_axis] < high + itemSize;
			NGUITools.SetActive(t.gameObject, near, false);
		}
	}
}
