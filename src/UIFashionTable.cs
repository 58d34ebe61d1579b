/*
 * One row in the fashion list. Init stores the fashion id, the hero and the hero's slot index,
 * sets the three button states from ownership and from whether this is the hero's snapshotted worn
 * fashion, and loads the icon. Clicking the row records its id on UIFashionShow, refreshes the
 * right-hand panel and previews the model.
 */
using UnityEngine;

public class UIFashionTable : MonoBehaviour
{
    public UIItemIcon m_icon;
    public UIItemEx m_itemOneEx;
    public UIItemEx m_itemTwoEx;
    public UIItemEx m_IsPutEx;
    /// <summary>
    /// 装备面板的图标按钮部分用UIItemEx
    /// </summary>
    [HideInInspector]
    public string m_prop_id;    //物品prototype的唯一标识ID
    [HideInInspector]
    public int m_positon;
    private UIFashionShow uifs;
    [HideInInspector]
    public BtnType btnstype;
    private RoleData m_roledate;
    private RolePrototype m_role_prototype;
    private FashionInfo fsinfo;
    // 道具按钮对应状态码01  
    public enum BtnState
    {
        UP,
        PRESS
    }
    
    public enum IsActivate
    {
        ACTIVATE,
        NO_ACTIVATE
    }
    /// <summary>
    /// 数据的初始化
    /// </summary>
    public void Init(UIFashionShow parent, int nowcurrent, string propId,RoleData role)
    {
        m_positon = nowcurrent;
        m_prop_id = propId;
        m_roledate = role;
        
        uifs = parent;
        m_role_prototype = RolePrototype.Get(role.roleid);
        fsinfo = FashionInfo.GetInfo(propId);
        // uifs and m_positon are assigned before this call, because the state logic reads
        // uifs.m_list_propID[m_positon].
        SetBtnState();
        SetIcon();
    }
    /// <summary>
    /// 判断按钮的状态
    /// </summary>
    private void SetBtnState()
    {
        FashionData tempData = m_roledate.fashionData;
        if (tempData.IsHave(m_prop_id))
        {
            // Compares against the hero's worn fashion as snapshotted by DataList.
            if (m_prop_id == uifs.m_list_propID[m_positon])
            {
                m_IsPutEx.SetState((int)IsActivate.ACTIVATE, true, true);
            }
            else
            {
                m_itemOneEx.SetState((int)UIItemEx.BtnState.UP, true, true);
                m_IsPutEx.SetState((int)IsActivate.NO_ACTIVATE, true, true);
            }
            m_itemTwoEx.SetState((int)UIItemEx.BtnState.UP, true, true);
        }
        else
        {
            m_IsPutEx.SetState((int)IsActivate.NO_ACTIVATE, true, true);  //不可反复使用
            // An unowned fashion with m_isFormer equal to 1 is shown as worn when the hero has no
            // fashion.
            if (fsinfo.m_isFormer == 1)
            {
                m_itemTwoEx.SetState((int)BtnState.UP, true, true);
                if (!tempData.IsHaveFashion)
                {
                    m_IsPutEx.SetState((int)IsActivate.ACTIVATE, true, true);
                }
            }
            else
            {
                m_itemOneEx.SetState((int)UIItemEx.BtnState.UP, true, true);
                m_itemTwoEx.SetState((int)BtnState.PRESS, true, true);
            }
        }
    }
    // 加载图标到图片上
    private void SetIcon()
    {
        m_icon.Init(m_prop_id, 0, false,false,ItemTipsType.ItemSmallTips);
    }

    // 点击显示人物信息部分
    public void OnClickItem(UIItemEx itemEx)
    {
        // The id is stored in a static field, which ClickRight reads next.
        UIFashionShow.m_currenty_F_id = m_prop_id;
        uifs.ClickRight();
        uifs.m_mode.Set(0, fsinfo.m_fashion_modle, null, true, true, false, false,true);
    }
}
