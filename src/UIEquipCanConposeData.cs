/*
 * For one material item, shows every evolve entry whose materials include it, laid out as a grid
 * of UIEquipCanComposeItem cells. Awake puts the template cell into the pool. Init then hides all
 * pooled cells, reuses them in order, and clones the template for any extra entries. The static
 * GetIsHaveCanEvolve runs the same search to say whether the material feeds any evolve at all. The
 * shade button hides this panel.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIEquipCanConposeData : MonoBehaviour
{
    #region 成员变量
    /// <summary>
    /// 材料数据
    /// </summary>
    public UIEquipCanComposeItem targetItemData;
    /// <summary>
    /// 总面板关闭按钮
    /// </summary>
    public UIButton shade;
    /// <summary>
    /// 横向间隔
    /// </summary>
    public float vertical_x;
    /// <summary>
    /// 竖直间隔
    /// </summary>
    public float vertical_y;
    /// <summary>
    /// 横向的个数
    /// </summary>
    public int travelNum;
    /// <summary>
    /// 1中列表
    /// </summary>
    private List<UIEquipCanComposeItem> targetItemDataList = new List<UIEquipCanComposeItem>();
    #endregion
    #region 成员方法
    public void Init(string itemId)
    {
        List<string> can = GetCanItemIdList(itemId);
        // Every pooled cell is hidden first so cells from a previous, longer result do not stay
        // visible.
        for (int i = 0; i < this.targetItemDataList.Count; i++)
        {
            if (this.targetItemDataList[i].gameObject.activeSelf)
            {
                this.targetItemDataList[i].gameObject.SetActive(false);
            }
        }
        int tempIndex = 0;
        foreach (string canItemId in can)
        {
            if (tempIndex < this.targetItemDataList.Count)
            {
                this.targetItemDataList[tempIndex].Init(canItemId);
                if (!this.targetItemDataList[tempIndex].gameObject.activeSelf)
                {
                    this.targetItemDataList[tempIndex].gameObject.SetActive(true);
                }
            }
            else
            {
                // Cloned cells are placed in a grid relative to the template. With travelNum 4,
                // index 5 goes to column 1, row 1: one vertical_x to the right and one vertical_y
                // down. Reused cells keep the position they got when created.
                GameObject item = Instantiate(this.targetItemData.gameObject) as GameObject;
                // Shares the template's parent, so positions are in the same local space.
                item.transform.parent = this.targetItemData.transform.parent;
                item.transform.localScale = Vector3.one;
                item.GetComponent<UIEquipCanComposeItem>().Init(canItemId);
                item.transform.localPosition = new Vector3(this.targetItemData.transform.localPosition.x + (tempIndex % this.travelNum) * this.vertical_x, this.targetItemData.transform.localPosition.y - (tempIndex / this.travelNum) * this.vertical_y, item.transform.localPosition.z);
                this.targetItemDataList.Add(item.GetComponent<UIEquipCanComposeItem>());
                if (!item.activeSelf)
                {
                    item.SetActive(true);
                }
            }
            tempIndex++;
        }

        EventDelegate.Set(this.shade.onClick, ClosePanel);
    }

	/// <summary>
	/// 材料是否能合成更高级材料，true 能，false 不能
	/// </summary>
	/// <returns></returns>
    public static bool GetIsHaveCanEvolve(string itemId)
    {
        List<string> can = GetCanItemIdList(itemId);
        return can.Count > 0 ? true:false;
    }

	/// <summary>
	/// 获取镶嵌的材料表
	/// </summary>
    static List<string> GetCanItemIdList(string itemId)
    {
        // Scans every entry in ItemEvolveLoad.itemEvolves and collects the dictionary key of each
        // entry whose materials contain itemId. The Contains check keeps each key once. The result
        // holds those keys, not targetItemId values.
        List<string> tempCanIds = new List<string>();
		//ItemEvolveLoad.itemEvolves太乱了，里面的key是没有个规则的
        Dictionary<string, ItemEvolve>.Enumerator enu = ItemEvolveLoad.itemEvolves.GetEnumerator();
        while (enu.MoveNext())
        {
            KeyValuePair<string, ItemEvolve> item = enu.Current;
            Dictionary<string, int>.Enumerator enuEvolve = item.Value.materials.GetEnumerator();
            while (enuEvolve.MoveNext())
            {
                KeyValuePair<string, int> itemItem = enuEvolve.Current;
                if (itemItem.Key == itemId && !tempCanIds.Contains(item.Key))
                {
                    tempCanIds.Add(item.Key);
                }
            }
        }

        return tempCanIds;
    }


    void ClosePanel()
    {
        this.gameObject.SetActive(false);
    }

    #endregion
    void Awake()
    {
        // The template cell becomes pool slot 0, so the first result reuses it.
        this.targetItemDataList.Add(this.targetItemData);
    }
}
