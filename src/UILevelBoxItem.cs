/*
 * View holders for level-map UI: a star-box row, a level-select entry and a map node. They expose
 * Inspector-wired widgets, and the only logic is the map node's numeric id.
 */
using UnityEngine;

#region UILevelBoxItem
public class UILevelBoxItem : MonoBehaviour
{
    /// <summary>
    /// 是否可领取
    /// 星级
    /// </summary>
    public UILabel state;
    public UILabel star;
    public GameObject getTip;
}
#endregion

#region UILevelSelectItem
public class UILevelSelectItem : MonoBehaviour
{
    public enum State
    {
        normal,		//正常
        select,		//被选中
        locked,		//不可选
    }

    public UILabel name;
    public UISprite bossFlag;
    public GameObject[] stars;
    public UIItemEx itemEx;
    public UISprite bossHead;

    /// <summary>
    /// Assigned at runtime rather than in the Inspector.
    /// </summary>
    [HideInInspector]
    public MapLevelInfo levelInfo;
}
#endregion

#region UIMapNodeItem
/// <summary>
/// 关卡item
/// </summary>
public class UIMapNodeItem : MonoBehaviour
{
    public enum State
    {
        fighting,		//正在进攻
        enable,			//可选
        disable,		//不可选
    }

    public UIItemEx stars;
    public string nodeId
    {
        get
        {
            int id;
            // The id comes from the GameObject name. Non-numeric names give "0", and numeric names
            // are normalised, so "007" becomes "7".
            if (!int.TryParse(name, out id)) return "0";
            return id.ToString();
        }
    }
}
#endregion
