// Replacement for the NGUI library, written from the game's calls: UIGrid, puts its children in cells
// of cellWidth x cellHeight: along a row (Horizontal) or a column (Vertical), starting a new one
// after maxPerLine cells when that is set, in child order or sorted, the block aligned on its pivot.
// Layout happens at start, on Reposition(), or on the next frame after repositionNow; with
// animateSmoothly the children slide to their cells.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool animateSmoothly = false;
	/// <summary>Leave inactive children out of the layout.</summary>
	public bool hideInactive = false;

	bool m_pending;

	/// <summary>Setting it true lays the grid out on the next frame.</summary>
	public bool repositionNow { set { if (!value) return; m_pending = true; enabled = true; } }

	internal static int SortByName(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }
	internal static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
	internal static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

	/// <summary>The children in layout order.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> kids = new List<Transform>();
		foreach (Transform t in transform)
			if (!hideInactive || t.gameObject.activeInHierarchy) kids.Add(t);
		System.Comparison<Transform> order = sorting == Sorting.Alphabetic ? SortByName
			: sorting == Sorting.Horizontal ? SortHorizontal
			: sorting == Sorting.Vertical ? (System.Comparison<Transform>)SortVertical : null;
		// OrderBy keeps equal items in child order
		return order == null ? kids : kids.OrderBy(t => t, Comparer<Transform>.Create(order)).ToList();
	}

	public Transform GetChild(int index)
	{
		List<Transform> kids = GetChildList();
		return index < kids.Count ? kids[index] : null;
	}

	void Start()
	{
		bool smooth = animateSmoothly;
		animateSmoothly = false;
		Reposition();
		animateSmoothly = smooth;
		enabled = false;
	}

	void Update()
	{
		if (m_pending) Reposition();
		enabled = false;
	}

	public void Reposition() { Place(GetChildList()); }

	/// <summary>Lays out count of the game's items from start, in the list's order.</summary>
	public void Reposition<T>(List<T> items, int start, int count) where T : Component
	{
		Place(items.Skip(start).Take(count).Select(c => c.transform).ToList());
	}

	void Place(List<Transform> cells)
	{
		m_pending = false;
		int perLine = maxPerLine > 0 ? maxPerLine : int.MaxValue;
		int lines = cells.Count == 0 ? 0 : (cells.Count - 1) / perLine + 1;
		int longest = Mathf.Min(cells.Count, perLine);
		// the block spans (columns-1) cells across and (rows-1) down; the pivot picks the point of it at the origin
		int cols = arrangement == Arrangement.Horizontal ? longest : lines;
		int rows = arrangement == Arrangement.Horizontal ? lines : longest;
		Vector2 pv = NGUIMath.GetPivotOffset(pivot);
		float shiftX = -pv.x * Mathf.Max(0, cols - 1) * cellWidth;
		float shiftY = (1f - pv.y) * Mathf.Max(0, rows - 1) * cellHeight;
		for (int i = 0; i < cells.Count; ++i)
		{
			int along = i % perLine, across = i / perLine;
			int col = arrangement == Arrangement.Horizontal ? along : across;
			int row = arrangement == Arrangement.Horizontal ? across : along;
			Transform t = cells[i];
			Vector3 cell = new Vector3(col * cellWidth + shiftX, -row * cellHeight + shiftY, t.localPosition.z);
			if (animateSmoothly && (t.localPosition - cell).sqrMagnitude >= 0.0001f)
			{
				SpringPosition sp = SpringPosition.Begin(t.gameObject, cell, 15f);
				sp.updateScrollView = true;
				sp.ignoreTimeScale = true;
			}
			else t.localPosition = cell;
		}
	}
}
