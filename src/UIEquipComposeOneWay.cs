/*
 * Drives one row of the acquisition panel, which is either a go-to-level row or a compose row.
 * InitGuanqia fills the titles from a split way entry and enables the go button only for a known
 * go type. InitCompose tallies every recipe material against stock, picks what would be spent and
 * sets isCanEvolve. The shared button then routes to ToGuanqia or ToCompose, and ToCompose may
 * hand the picked stock to UIEquipComposeTip for confirmation before a compose request is sent.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEquipComposeOneWay : MonoBehaviour
{
    public GameObject way_compose;
    public GameObject way_guanqia;
    public UILabel way_guanqia_title1;
    public UILabel way_guanqia_title2;
    public UILabel way_guanqia_des;
    public UILabel way_compose_des;
    public UIButton button_goto;

    public UIEquipComposeTip composeEnterTip;

    private string nowLevelId;
    private bool isCanEvolve = true;
    private List<Equip> consumeEquipList = new List<Equip>();
    private List<string[]> consumeItemData = new List<string[]>();
    private ItemEvolve nowItemEvolve;
    private GoType nowGoType;

    /// <summary>
    /// Callback run after a successful jump to a level; the way panel passes its close method.
    /// </summary>
    private System.Action fun;

    public enum GoType
    {
        None,
        RoomId,
    }


    public GoType GetGoType(string text)
    {
        switch (text)
        {
            // Matching is exact and case-sensitive; any other text yields None, which hides the go
            // button.
            case "Roomid":
                return GoType.RoomId;

            default:
                return GoType.None;
        }
    }

    //前往
    public void InitGuanqia(string[] way, System.Action fun)
    {
        this.fun = fun;
        if (way_compose.activeSelf)
        {
            way_compose.SetActive(false);
        }
        if (!way_guanqia.activeSelf)
        {
            way_guanqia.SetActive(true);
        }
        // way needs at least five parts: two titles, a description, the go type text and the level
        // id.
        way_guanqia_title1.text = way[0];
        way_guanqia_title2.text = way[1];
        way_guanqia_des.text = way[2];
        nowGoType = GetGoType(way[3]);
        nowLevelId = way[4];

        if (nowGoType != GoType.None)
        {
            if (!button_goto.gameObject.activeSelf)
            {
                button_goto.gameObject.SetActive(true);
            }
            button_goto.transform.FindChild("Label").GetComponent<UILabel>().text = StrUtil.GetStr("前往");
            // Set replaces any earlier handler, so a reused row fires only its latest action.
            EventDelegate.Set(button_goto.onClick, ToGuanqia);
        }
        else
        {
            if (button_goto.gameObject.activeSelf)
            {
                button_goto.gameObject.SetActive(false);
            }
        }
    }

    //合成
    public void InitCompose(ItemEvolve itemEvolve)
    {
        nowItemEvolve = itemEvolve;
        if (!way_compose.activeSelf)
        {
            way_compose.SetActive(true);
        }
        if (way_guanqia.activeSelf)
        {
            way_guanqia.SetActive(false);
        }

        string text = string.Empty;
        int i = 0;
        // All compose state is reset so a reused row starts from a fresh tally.
        isCanEvolve = true;
        consumeEquipList.Clear();
        consumeItemData.Clear();
        foreach (KeyValuePair<string, int> pair in itemEvolve.materials)
        {
            int nowNum = 0;
            int needNum = pair.Value;
            if (ItemPrototypeLoad.GetItemPrototype(pair.Key).IsEquipType())
            {
                List<Equip> equipList = GameData.instance.summoner.equip.GetEquipCountByItemId(pair.Key);
                nowNum = equipList.Count;
                // Sorted before the check, so when stock suffices, the first pieces in this
                // ordering are taken.
                equipList = SortItemDataList(equipList);
                if (nowNum >= pair.Value)
                {
                    for (int j = 0; j < pair.Value; j++)
                    {
                        consumeEquipList.Add(equipList[j]);
                    }
                }
            }
            else
            {
                nowNum = GameData.instance.summoner.bag.GetItemByID(pair.Key);
                if (nowNum >= pair.Value)
                {
                    consumeItemData.Add(new string[2] { pair.Key, pair.Value.ToString() });
                }
            }

            // Line layout: the first material has no white prefix, middle ones get one plus a
            // newline, and the last has no newline. With three materials, indexes 0 and 1 end in a
            // newline and index 2 does not; a single material takes the first branch and keeps its
            // newline.
            if (i == 0)
            {
                text += MainThread.instance.itemManager.GetItemName(pair.Key,false) + "[7ed259](" + nowNum + "/" + pair.Value + ")" + "\n";
            }
            else if (i > 0 && i < itemEvolve.materials.Count - 1)
            {
                text += "[ffffff]" + MainThread.instance.itemManager.GetItemName(pair.Key, false) + "[7ed259](" + nowNum + "/" + pair.Value + ")" + "\n";
            }
            else
            {
                text += "[ffffff]" + MainThread.instance.itemManager.GetItemName(pair.Key, false) + "[7ed259](" + nowNum + "/" + pair.Value + ")";
            }

            // One short material is enough to block composing.
            if (isCanEvolve && nowNum < needNum)
            {
                isCanEvolve = false;
            }

            i++;
        }
        way_compose_des.text = text;
        button_goto.transform.FindChild("Label").GetComponent<UILabel>().text = StrUtil.GetStr("合成");

        EventDelegate.Set(button_goto.onClick, ToCompose);
    }

    List<Equip> SortItemDataList(List<Equip> equipList)
    {
        List<Equip> itemList = equipList;
        itemList.Sort(SortDetail);
        return itemList;
    }

    /// <summary>
    /// Unworn first, then level ascending. Equal items return 0.
    /// </summary>
    int SortDetail(Equip a, Equip b)
    {

        // Star is not compared here, unlike the ordering in UIEquipComposeMaterialItem.
        if (a.roleData != null && b.roleData == null)
        {
            return 1;
        }
        else if (a.roleData == null && b.roleData != null)
        {
            return -1;
        }
        else if (a.level < b.level)
        {
            return -1;
        }
        else
        {
            return a.level > b.level ? 1 : 0;
        }
    }

    void ToGuanqia()
    {
        // A null or empty level id, or an unknown level, makes the button do nothing.
        if (nowLevelId != null && nowLevelId != string.Empty)
        {
            MapLevelInfo level = MapLevelInfo.Get(nowLevelId);
            if (level != null)
            {
                if (level.isEnterScene())
                {
                    // The map panel gets the level id prefixed with l, and fun runs only after
                    // that panel is shown.
                    MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_MAP), "l" + nowLevelId, false);
                    fun();
                }
                else
                {
                     MainThread.instance.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("wupingTips_3"), 0f);
                }
            }
        }
    }

    void ToCompose()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        if (!isCanEvolve)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("合成材料不足"), 0f);
        }
        else
        {
            bool isHaveEquiped = false;
            for (int i = 0; i < consumeEquipList.Count; i++)
            {
                // Confirmation is asked for when any picked piece is worn, above level 1 or has
                // any star.
                if (consumeEquipList[i].roleData != null || consumeEquipList[i].level > 1 || consumeEquipList[i].star > 0)
                {
                    isHaveEquiped = true;
                    break;
                }
            }

            if (isHaveEquiped)
            {
                // Activated before Init so the tip's Awake has seeded its label list and buttons
                // on first use.
                composeEnterTip.gameObject.SetActive(true);
                composeEnterTip.Init(nowItemEvolve.targetItemId, consumeEquipList, consumeItemData);
            }
            else
            {
                // When nothing is worn or upgraded, the request goes straight out with the picked
                // equipment list.
                Singleton<EvolveNetMessage>.Instance.SendComposeRequest(nowItemEvolve.targetItemId, consumeEquipList);
            }
        }
    }
}
