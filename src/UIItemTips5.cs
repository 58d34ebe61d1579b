/*
 * Rune tips panel that takes an item id or an ItemTipsData. It shows the icon, a one-star rating,
 * a quality label and the rune's buff text. When the summoner already owns the rune, it also shows
 * a note plus a value from the rune's resolve item. The star is fixed at 1 and feeds both the
 * state lookup and the rune info lookup. Other parameter types change nothing but still pause the
 * guide, which ClosePanel resumes.
 */
using UnityEngine;

/// <summary>
/// 用于人物界面符石
/// </summary>
public class UIItemTips5 : UIPanelBase
{
    //物品信息
    public UIItemIcon itemIcon;

    public UIEquipStar runeStar;
    public UILabel qualityDes;
    public UILabel runeDes;
    public UILabel otherDes;
    public UILabel haveDes;
    public GameObject haveTag;

    protected override void InitImp(MainThread thread, object parms)
    {
        this.isLayerOne = false;
        this.isCanActiveLast = false;
        this.mainThread = thread;

        this.UpdatePanel(parms);
    }

    public override void UpdatePanel(object parms)
    {
        if (parms is string || parms is ItemTipsData)
        {
            string itemId = string.Empty;

            if (parms is string)
            {
                itemId = (string)parms;

                if (this.gameObject.layer != ComLayer.GetLayer("NGUI"))
                {
                    ComLayer.SetLayerInHierarchy(this.gameObject, ComLayer.GetLayer("NGUI"));
                }
            }
            else if (parms is ItemTipsData)
            {
                ItemTipsData itemTipsData = (ItemTipsData)parms;
                itemId = itemTipsData.itemId;

                ComLayer.SetLayerInHierarchy(this.gameObject, ComLayer.GetLayer(itemTipsData.layerName));
            }

            this.itemIcon.Init(itemId, 0, false, false, ItemTipsType.ItemSmallTips);

            RuneNewData rnewD = GameData.instance.summoner.runeNewData;

            int star = 1;

            runeStar.Init(star);

            RuneStateInfo info = RuneStateInfo.runeInfo(itemId, star);

            int rqualId = ItemQualityLoad.GetQualityIDByItemId(itemId);

            // Quality ids 0 and 10 to 13 map to labels, and 0 clears the text. Any other id leaves
            // the previous text in place.
            switch (rqualId)
            {
                case 0:
                    qualityDes.text = string.Empty;
                    break;
                case 10:
                    qualityDes.text = StrUtil.GetStr("初级");
                    break;
                case 11:
                    qualityDes.text = StrUtil.GetStr("中级");
                    break;
                case 12:
                    qualityDes.text = StrUtil.GetStr("高级");
                    break;
                case 13:
                    qualityDes.text = StrUtil.GetStr("终极");
                    break;
                default:
                    break;
            }

            string state_id = info.m_state_id;
            // The rune text is the explain field of the buff named by this item's state id at star
            // 1.
            runeDes.text = MainThread.instance.buffManager.GetBuffPrototype(state_id).explain;

            if (rnewD.IsHaveRune(itemId))
            {
                haveTag.SetActive(true);
                otherDes.gameObject.SetActive(true);
                RuneInfo ri = RuneInfo.GetByTwoVariable(rqualId, star);

                // The appended value is the second '|'-separated field of the first resolve item
                // entry, e.g. "a|5" appends 5. An entry with no '|' throws.
                otherDes.text = StrUtil.GetStr("*重复获得将会自动转换为符石残片*") + ri.m_resolve_item[0].Split('|')[1];
            }
            else
            {
                haveTag.SetActive(false);
                otherDes.gameObject.SetActive(false);
            }
        }

        UIGuideMgr.StopGuide();
    }

    protected override void OnDispose()
    {
        base.OnDispose();
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
        UIGuideMgr.ContinueGuide();
    }
}
