/*
 * Turns a pool of 24 items around an ellipse in the XZ plane and shows only those on the front
 * arc. Each shown item is filled from a wrapping data list. Init builds the pool, places entries
 * 15 degrees apart and fills the visible ones. Move sets an angular offset that Update spends a
 * share of each frame through MoveAbsolute. When the motion settles, the nearest entry is snapped
 * to 270 degrees and reported through onMoveEnd.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIScrollview3D : MonoBehaviour {

	public class Scrollview3DData
	{
		public object obj;
		public string textureName;
		public Texture texture;

		public Scrollview3DData(string textureName, object obj, Texture texture)
		{
			this.textureName = textureName;
			this.obj = obj;
			this.texture = texture;
		}
	}
	//静态值
	/// <summary>
	/// 运动轨迹X轴椭圆半径
	/// </summary>
	public float a = 1200f;
	/// <summary>
	/// 运动轨迹Z轴椭圆半径
	/// </summary>
	public float b = 800f;
	public float speed = 5f;
	public float scale = 0.3f;
	public bool clickToCenter = true;
	public bool moveToCenter = true;
	/// <summary>
	/// When true, the ellipse constants are recomputed on every placement, so changes to a and b
	/// take effect.
	/// </summary>
	public bool dynamicRefresh = false;

	/// <summary>
	/// 子物体模板
	/// </summary>
	public UIScrollview3DItemAbs childModel;
	private int itemCount = 24;
	private bool isInit;

	//动态值
	private List<UIScrollview3DItemAbs> entryList = new List<UIScrollview3DItemAbs>();
	private List<Scrollview3DData> sourceData;
	private int centerIndex;
	private int currentIndex;
	private float offset;
	private float temp;
	private bool isFirst = true;
	private float screenScale;
	private UIScrollview3DItemAbs currentCenterData;
	[HideInInspector]
	public System.Action<UIScrollview3DItemAbs> onMoveEnd;
	private bool moveToCenterNow;
	//动态静态值
	private float pow2A;
	private float pow2B;
	private float pow2Axpow2B;
	private Vector3 point;
	#region//unity messages
	void Awake()
	{
		if (!isInit)
		{
			gameObject.transform.gameObject.SetActive(false);
		}
	}

	void Update()
	{
		if (offset != 0)
		{
			// A Lerp from 0 moves offset*speed*deltaTime. Example: offset 30, speed 5 and a 0.02 s
			// frame turn 3 degrees and leave 27.
			temp = Mathf.Lerp(0, offset, speed * Time.deltaTime);
			MoveAbsolute(temp);
			offset -= temp;
			if (offset > 0)
			{
				// Within 5 degrees of the end, the rest of the offset is replaced once by the
				// nearest entry's distance to 270. moveToCenterNow blocks a repeat until the next
				// Move.
				if (offset <= 5 && moveToCenter && !moveToCenterNow)
				{
					moveToCenterNow = true;
					MoveToCenter();
				}
			}
			else if (offset < 0)
			{
				if (offset >= -5 && moveToCenter && !moveToCenterNow)
				{
					moveToCenterNow = true;
					MoveToCenter();
				}
			}
			// Near zero the motion ends. If no entry is within 0.5 degrees of 270, the snap runs
			// again and offset stays set; otherwise onMoveEnd receives the center entry.
			if (Mathf.Abs(offset) <= 0.2f)
			{
				if (moveToCenter && !CheckIsCenter())
				{
					MoveToCenter();
					return;
				}
				else
				{
					if (onMoveEnd != null && currentCenterData != null)
					{
						onMoveEnd(currentCenterData);
					}
				}
				offset = 0;
			}
		}
	}

	bool CheckIsCenter()
	{
		for (int i = 0, length = entryList.Count; i < length; ++i)
		{
			if (entryList[i].angle > 269.5f && entryList[i].angle < 270.5f)
			{
				currentCenterData = entryList[i];
				return true;
			}
		}
		return false;
	}
	#endregion

	#region//public Api
	/// <summary>
	/// An empty list is stored and the method returns, leaving the object as it was. A centerIndex
	/// past the end starts at item 0.
	/// </summary>
	public void Init(List<Scrollview3DData> sourceData, int centerIndex)
	{
		this.sourceData = sourceData;
		if (sourceData.Count <= 0)
		{
			return;
		}
		if (centerIndex >= sourceData.Count)
		{
			currentIndex = 0;
		}
		else
		{
			currentIndex = centerIndex;
		}
		isInit = true;
		gameObject.transform.gameObject.SetActive(true);
		float angleAdd = 360f / itemCount;
		//构建子对象
		BuildChildren();
		//设置初始数据
		float angle = 0;
		InitSourceDataIndex();
		// Entries sit at 0, 15, ..., 345 degrees. Only 225 to 315 fall inside the shown arc
		// (217.5, 322.5), so 7 are filled. Data starts at currentIndex-3, so the entry at 270 gets
		// currentIndex.
		for (int i = 0; i < entryList.Count; ++i)
		{
			entryList[i].angle = angle;
			angle += angleAdd;
			if (entryList[i].angle > 180 + 30 + 7.5f && entryList[i].angle < 360 - 30 - 7.5f)
			{
				if (!entryList[i].isInit)
				{
					entryList[i].SetData((GetNextWhirligigData(true, true)));
					entryList[i].Show();
				}
				entryList[i].transform.localPosition = GetPointInPathway(entryList[i].angle);
				entryList[i].Refresh();
				entryList[i].SetCenterState((entryList[i].angle == 270));
			}
			else
			{
				entryList[i].Hide();
				entryList[i].gameObject.SetActive(false);
			}
		}

		screenScale = 960 / (float)Screen.width;
	}
	#endregion

	#region//Private Methed
	private void BuildChildren()
	{
		if (entryList.Count > 0)
		{
			// The pool already exists; its entries are released and shown again, as when built, so
			// they take the new data.
			for (int i = 0; i < entryList.Count; ++i)
			{
				entryList[i].Hide();
				entryList[i].gameObject.SetActive(true);
			}
			return;
		}
		for (int i = 0; i < itemCount; ++i)
		{
			UIScrollview3DItemAbs upcObj;
			// The template itself becomes entry 0 and copies fill the rest. A null template logs
			// an error and leaves the pool empty.
			if (i == 0)
			{
				upcObj = childModel;
				if (upcObj == null)
				{
					Debuger.LogError("childModel 不能为null");
					return;
				}
			}
			else
			{
				GameObject obj = Object.Instantiate(childModel.gameObject) as GameObject;
				upcObj = obj.GetComponent<UIScrollview3DItemAbs>();
			}
			upcObj.transform.parent = this.transform;
			upcObj.transform.localScale = Vector3.one;
			entryList.Add(upcObj);
		}
	}

	void InitSourceDataIndex()
	{
		centerIndex = CheckSourceDataIndex(currentIndex - 3);
	}

	/// <summary>
	/// Wraps an index into the data range. Example: with 10 items, -2 gives 8 and 12 gives 2.
	/// </summary>
	int CheckSourceDataIndex(int value)
	{
		while (value <= -1)
		{
			value += sourceData.Count;
		}
		while (value >= sourceData.Count)
		{
			value -= sourceData.Count;
		}
		return value;
	}

	Scrollview3DData GetNextWhirligigData(bool isLeft, bool isInit)
	{
		int index = 0;
		if (isInit)
		{
			if (isLeft)
			{
				index = centerIndex;
				centerIndex++;
				centerIndex = CheckSourceDataIndex(centerIndex);
			}
			else
			{
				index = centerIndex;
				centerIndex--;
				centerIndex = CheckSourceDataIndex(centerIndex);
			}
		}
		else
		{
			// While moving, the entry coming into the arc takes the item 4 past the center in the
			// direction of travel, next to those already shown. Example: with center 5 of 10 and a
			// negative delta, item 9 is shown and the center becomes 6.
			if (isLeft)
			{
				index = CheckSourceDataIndex(currentIndex + 4);
				currentIndex++;
				centerIndex = CheckSourceDataIndex(currentIndex);
			}
			else
			{
				index = CheckSourceDataIndex(currentIndex - 4);
				currentIndex--;
				centerIndex = CheckSourceDataIndex(currentIndex);
			}
		}
		return sourceData[index];
	}
#endregion




#region//简化的API

	public void Move(Vector2 vec)
	{
		// screenScale scales drag pixels to a 960-wide screen. Example: a 40-pixel drag with scale
		// 0.3 at 1920 wide turns 40*0.3*0.5 = 6 degrees. Before Init the factor is 0, so drags do
		// nothing.
		float del = vec.x * scale * screenScale;
		if (del == 0)
		{
			return;
		}
		// A drag in the direction of the motion in progress adds to it; a drag the other way
		// replaces it.
		if ((vec.x < 0 && offset < 0) || (vec.x > 0 && offset > 0))
		{
			offset += del;
		}
		else
		{
			offset = del;
		}
		moveToCenterNow = false;
	}

	public void Move(float delta)
	{
		this.offset = delta;
		moveToCenterNow = false;
	}

	public void MoveToCenter()
	{
		int minIndex = 0;
		for (int i = 0, length = entryList.Count; i < length; ++i)
		{
			if (Mathf.Abs(270 - entryList[minIndex].angle) >= Mathf.Abs(270 - entryList[i].angle))
			{
				minIndex = i;
			}
		}
		Move(270 - entryList[minIndex].angle);
	}

	public void MoveEntryToCenter(UIScrollview3DItemAbs item)
	{
		if (item != null)
		{
			Move(270 - item.angle);
		}
	}

	public void MoveAbsolute(float delta)
	{
		// Angles are wrapped before the delta is added, so an angle may sit just outside 0 to 360
		// until the next call. Such an angle lies outside the shown arc.
		for (int i = 0, length = entryList.Count; i < length; ++i)
		{
			if (entryList[i].angle >= 360)
			{
				entryList[i].angle = entryList[i].angle - 360;
			}
			else if (entryList[i].angle < 0)
			{
				entryList[i].angle = entryList[i].angle + 360;
			}
			entryList[i].angle += delta;
			bool isLeft = delta < 0 ? true : false;
			if (entryList[i].angle > 180 + 30 + 7.5f && entryList[i].angle < 360 - 30 - 7.5f)
			{
				if (!entryList[i].isInit)
				{
					entryList[i].SetData((GetNextWhirligigData(isLeft, false)));
					entryList[i].Show();
				}
				entryList[i].gameObject.SetActive(true);
				entryList[i].transform.localPosition = GetPointInPathway(entryList[i].angle);
				entryList[i].Refresh();
				entryList[i].SetCenterState((entryList[i].angle > 269.5f && entryList[i].angle < 270.5f));

			}
			else
			{
				entryList[i].Hide();
				entryList[i].gameObject.SetActive(false);
			}
		}
	}
#endregion

#region//矢量计算方法
	/// <summary>
	/// Returns the point where the ray at this angle meets the ellipse x²/a² + z²/b² = 1: x =
	/// ab/√(b²+a²tan²) and z = |x·tan|, with signs set by quadrant. Example: at 270 degrees x is
	/// near 0 and z is -800.
	/// </summary>
	private Vector3 GetPointInPathway(float angle)
	{
		if (isFirst)
        {
			pow2A = Mathf.Pow(a, 2);
			pow2B = Mathf.Pow(b, 2);
			pow2Axpow2B = pow2A * pow2B;
			isFirst = dynamicRefresh;
        }
		float angltTan = Mathf.Pow(Mathf.Tan(angle * Mathf.Deg2Rad), 2);
		point = new Vector3();
		float res = pow2Axpow2B / (pow2B + pow2A * angltTan);
		res = Mathf.Sqrt(res);
		point.x = res;

		res = pow2Axpow2B * angltTan;
		res = res / (pow2B + pow2A * angltTan);
		res = Mathf.Sqrt(res);

		point.z = res;
		if (angle > 90 && angle < 270)
		{
			point.x = -point.x;
		}

		if (angle > 180 && angle < 360)
		{
			point.z = -point.z;
		}
		return point;
	}
#endregion
}
