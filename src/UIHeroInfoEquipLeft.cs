/*
 * Left side of the equipment panel, holding a base-attribute page and a detail-attribute page for
 * one role. InitData fills both pages and leaves only the base page visible.
 */
using UnityEngine;

/// <summary>
/// 装备界面  装备的对比界面
/// </summary>
public class UIHeroInfoEquipLeft : MonoBehaviour
{
    public UIHeroInfoEquip equipContent;
    public UIHeroInfoEquipLeft leftContent;
    public UIHeroInfoEquipMiddle middleContent;
    public UIHeroInfoEquipRight rightContent;
    //基础属性
    public UIHeroInfoEquipLeft_1 content_1;
    //详细属性
    public UIHeroInfoEquipLeft_2 content_2;

    public void InitData(RoleData roleData)
    {
        content_1.Init(this, roleData);
        content_2.Init(this, roleData);
        content_1.gameObject.SetActive(true);
        content_2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Flipping both pages works only because InitData leaves them in opposite states. Showing the
    /// detail page also resets its scroll position.
    /// </summary>
    public void ChangeContentActive()
    {
        content_1.gameObject.SetActive(!content_1.gameObject.activeSelf);
        content_2.gameObject.SetActive(!content_2.gameObject.activeSelf);
        if (content_2.gameObject.activeSelf)
        {
            content_2.viewDetail.ResetPosition();
        }
    }
}
