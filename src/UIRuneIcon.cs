/*
 * Draws a rune's icon: frame, image, name, quality label, state text taken from a buff, and star
 * markers. SetInit returns early for a null id or "0", so the previous contents stay. A star
 * argument of 0 is replaced by the star from the player's rune data, and each optional widget is
 * skipped when it is null. StarShow then uses one of two layouts. In the simple layout, N stars
 * light the first N objects of m_list_star_go. The alternate layout mixes m_list_star_go with the
 * corner objects in m_list_star_two.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 符文icon
/// </summary>
public class UIRuneIcon : MonoBehaviour
{
    /// <summary>
    /// -1: 绿 -2:普通 5个gameobject
    /// </summary>
    public List<GameObject> m_list_star_go;
    /// <summary>
    /// 2 3 四星角下标1,2，3：角
    /// </summary>
    public List<GameObject> m_list_star_two;
    /// <summary>
    /// 普通图片(外框)
    /// </summary>
    public UISprite m_itemIcon;
    /// <summary>
    /// 普通图片(内部)
    /// </summary>
    public UIClipSprite m_itemIconCli;
    /// <summary>
    /// 他没有框
    /// </summary>
    public UIClipSprite m_itemImage;
    /// <summary>
    /// 符文名字
    /// </summary>
    public UILabel m_lable;
    /// <summary>
    /// 品质标签
    /// </summary>
    public UILabel m_Q_lable;
    /// <summary>
    /// Shows the explain text of the buff that RuneStateInfo gives for this rune and star; it is
    /// left unchanged when the star is 0.
    /// </summary>
    public UILabel m_zhuang_tai;

    /// <summary>
    ///符文id
    /// </summary>
    private string m_rune_id;
    /// <summary>
    /// 符文星级
    /// </summary>
    private int m_star;


    /// <summary>
    /// 设置符文icon
    /// </summary>
    /// <param name="itemID">符文id</param>
    /// <param name="star">符文星级，0时候没有星星可以用</param>
    /// <param name="noLuan">默认多的星级在上方false，在下方true</param>
    public void SetInit(string itemID, int star = 0, bool noLuan = true)
    {
        // "0" is the recommended-slot id from UIRuneCirclePicture. It and null leave every widget
        // showing the previous rune.
        if (itemID == "0")
        {
            return;
        }
        if(itemID == null)
        {
            return;
        }
        m_rune_id = itemID;
        m_star = star;
        // The frame comes from the item's quality. An empty result keeps the old frame sprites.
        string prop = ItemQualityLoad.GetPropsframeByItemId(itemID);
        if (!string.IsNullOrEmpty(prop))
        {
            if (m_itemIcon != null)
            {
                UIHelper.SetItemIcon(m_itemIcon, prop, false, false);
            }
            if (m_itemIconCli != null)
            {
                UIHelper.SetItemIcon(m_itemIconCli, prop, false, false);
            }

        }
        if (m_itemImage != null)
        {
            UIHelper.AutoSetItemIconByID(m_itemImage, itemID,false,false);
        }
        if (m_lable != null)
        {
            m_lable.text = MainThread.instance.itemManager.GetItemName(itemID, false);
        }
        if (m_Q_lable != null)
        {
            int qulity = ItemQualityLoad.GetQualityIDByItemId(itemID);

            // Quality 0 clears the label. A quality other than 0 and 10 to 13 leaves the previous
            // text.
            switch (qulity)
            {
                case 0:
                    m_Q_lable.text = string.Empty;
                    break;
                case 10:
                    m_Q_lable.text = StrUtil.GetStr("初级");
                    break;
                case 11:
                    m_Q_lable.text = StrUtil.GetStr("中级");
                    break;
                case 12:
                    m_Q_lable.text = StrUtil.GetStr("高级");
                    break;
                case 13:
                    m_Q_lable.text = StrUtil.GetStr("终极");
                    break;
                default:
                    break;
            }
        }
        // For example, SetInit(id) on a three-star rune reads 3 here and shows three stars.
        if (m_star == 0)
        {
            RuneNewData runedata = GameData.instance.summoner.runeNewData;
            m_star = runedata.RuneStar(m_rune_id);
        }
        if(m_zhuang_tai != null && m_star != 0)
        {
            RuneStateInfo info = RuneStateInfo.runeInfo(itemID, m_star);
            string stateID = info.m_state_id;
            m_zhuang_tai.text = MainThread.instance.buffManager.GetBuffPrototype(stateID).explain;
        }

        StarShow(noLuan);
    }

    private void StarShow(bool noluan)
    {
        // An icon with no star objects shows no stars.
        if (m_list_star_go.Count <= 0)
        {
            return;
        }
        // The first five star objects are hidden before any are lit, so m_list_star_go needs at
        // least five entries.
        StarState(5, false);
        if (noluan)
        {

            switch (m_star)
            {
                case 1:
                    // In the simple layout one star uses object 0; StarState lights objects 0 to
                    // N-1 for two to five stars.
                    m_list_star_go[0].SetActive(true);
                    break;
                case 2:
                    StarState(2, true);
                    break;
                case 3:
                    StarState(3, true);
                    break;
                case 4:
                    StarState(4, true);
                    break;
                case 5:
                    StarState(5, true);
                    break;
                default:
                    break;
            }
        }
        else
        {
            if (m_list_star_two == null)
            {
                return;
            }
            // The first four corners are cleared first. Then 1 star lights object 2, 2 stars
            // corners 1 and 2, 3 stars objects 1 to 3, 4 stars all four corners, and 5 stars
            // objects 0 to 4.
            StarOther(4, false);
            switch (m_star)
            {
                case 1:
                    m_list_star_go[2].SetActive(true);
                    break;
                case 2:
                    m_list_star_two[1].SetActive(true);
                    m_list_star_two[2].SetActive(true);
                    break;
                case 3:
                    m_list_star_go[1].SetActive(true);
                    m_list_star_go[2].SetActive(true);
                    m_list_star_go[3].SetActive(true);
                    break;
                case 4:
                    StarOther(4, true);
                    break;
                case 5:
                    StarState(5, true);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 开启多少星星(显示几颗星星)
    /// </summary>
    /// <param name="num"></param>
    private void StarState(int num, bool isShow)
    {
        // Sets indices 0 to num-1 only, so num must not exceed the list size.
        for (int i = 0; i < num; i++)
        {
            m_list_star_go[i].SetActive(isShow);
        }
    }
    private void StarOther(int num, bool isShow)
    {
        for (int i = 0; i < num; i++)
        {
            m_list_star_two[i].SetActive(isShow);
        }
    }
}
