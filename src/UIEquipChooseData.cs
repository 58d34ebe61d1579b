/*
 * Binds one ChooseData entry to a cell in the material selection popup: icon, level, type name,
 * stars, and a highlight that follows m_isHaveChoosed. The click handler is wired once in Awake
 * and calls the callback stored by Init with the equip id and this cell, so Init must run before
 * the button is pressed.
 */
using UnityEngine;

//材料管理中弹出的UI上的每格数据
public class UIEquipChooseData : MonoBehaviour {
    #region 成员变量
    /// <summary>
    /// 物品格子
    /// </summary>
    public UIItemIcon itemIcon;
    /// <summary>
    /// 等级显示，AccessoryLevel里面取
    /// </summary>
    public UILabel level;
    /// <summary>
    /// 部位名字,部件“头盔”引用ItemType[classId].typeName
    /// </summary>
    public UILabel equipTypeName;
    /// <summary>
    /// 星级显示，如六星就选中在这里六星下的n个图层
    /// </summary>
    public UIEquipStar star;
    /// <summary>
    /// 选择按钮，点击按钮选择或切换材料
    /// </summary>
    public UIButton choose;
    /// <summary>
    /// 红色背景高亮
    /// </summary>
    public GameObject select;
    /// <summary>
    /// 选择或切换按钮的回调方法
    /// </summary>
    System.Action<int, UIEquipChooseData> func;
    #endregion

    #region 属性
    [HideInInspector]
    public ChooseData nowChooseData;
    #endregion

    #region 成员方法
    public void Init(ChooseData chooseData)
    {
        this.nowChooseData = chooseData;
        // The highlight follows m_isHaveChoosed, not isChoose.
        this.select.SetActive(this.nowChooseData.m_isHaveChoosed);
        this.itemIcon.Init(chooseData.equip, 0, false, false, ItemTipsType.ItemSmallTips);
        this.level.text = "Lv" + chooseData.equip.level;
        this.equipTypeName.text = ItemTypeLoad.Get(chooseData.equip.itemid).typeName;
        this.star.Init((int)chooseData.equip.star);
        this.func = chooseData.func;
    }
    #endregion
    #region 生命周期函数
    void Awake()
    {
        EventDelegate.Set(this.choose.onClick, ()=> {
            // func and nowChooseData are read at click time, so calling Init again rebinds the
            // cell without rewiring the button.
            this.func(this.nowChooseData.equip.equipid, this);
            });
    }
    #endregion
}

/// <summary>
/// 因为该每格数据，只会出现在装备和符文两种情况下，故只用装备数据结构就可以描述
/// </summary>
public class ChooseData {
    public Equip equip;
    public System.Action<int, UIEquipChooseData> func;
    public bool isChoose;
    private bool isHaveChoosed;

    public ChooseData(Equip equip, System.Action<int, UIEquipChooseData> func, bool isChoose)
    {
        this.equip = equip;
        this.func = func;
        this.isChoose = isChoose;
        this.isHaveChoosed = false;
    }

    /// <summary>
    /// Plain access to the private flag, which the constructor sets to false.
    /// </summary>
    public bool m_isHaveChoosed
    {
        get
        {
            return this.isHaveChoosed;
        }
        set
        {
            this.isHaveChoosed = value;
        }
    }
}
