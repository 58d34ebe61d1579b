/*
 * Drives a bulk-decompose dialog for unequipped, level 1, zero-star equipment of quality ids 0, 1
 * and 2. Init collects candidate ids for each quality and keeps one copy of each item id out of
 * the list. It sets each fill bar to that quality's share of all candidates and shows the summed
 * gold cost, plus the spar cost for quality 2. Three toggles choose which qualities Enter sends in
 * a single decomposition request. Awake and Reset turn the first two toggles on and the third off.
 * Enter reads the id lists that Init fills, so Init has to run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEquipOnceDecompose : MonoBehaviour
{
    public static UIEquipOnceDecompose instance;

    public UIButton button_enter;
    public UIButton button_cancel;
    public UIButton button_close;

    public UIButton button_get_white;

    public GameObject gou_white;
    public UISprite jindu_white;
    public UILabel equipNum_white;
    public UILabel goldNumText_white;
    /// <summary>
    /// Each active flag is kept in step with the visibility of its checkmark object (gou_*). The
    /// toggle handlers flip both together.
    /// </summary>
    bool active_white;
    /// <summary>
    /// Filled by Init with the candidate equipids for this quality.
    /// </summary>
    List<int> equipIdList_white;

    public UIButton button_get_green;

    public GameObject gou_green;
    public UISprite jindu_green;
    public UILabel equipNum_green;
    public UILabel goldNumText_green;
    bool active_green;
    List<int> equipIdList_green;

    public UIButton button_get_blue;

    public GameObject gou_blue;
    public UISprite jindu_blue;
    public UILabel equipNum_blue;
    public UILabel goldNumText_blue;
    public UILabel sparNumText_blue;
    bool active_blue;
    List<int> equipIdList_blue;

    /// <summary>
    /// Wires the buttons. Cancel and close only hide the dialog; they send nothing.
    /// </summary>
    void Awake()
    {
        instance = this;
        EventDelegate.Set(button_cancel.onClick, delegate()
        {
            gameObject.SetActive(false);
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
        });

        EventDelegate.Set(button_close.onClick, delegate() 
        {
            gameObject.SetActive(false);
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
        });

        EventDelegate.Set(button_get_white.onClick, GetWhite);
        EventDelegate.Set(button_get_green.onClick, GetGreen);
        EventDelegate.Set(button_get_blue.onClick, GetBlue);

        EventDelegate.Set(button_enter.onClick, Enter);

        gou_white.SetActive(true);
        active_white = true;

        gou_green.SetActive(true);
        active_green = true;

        gou_blue.SetActive(false);
        active_blue = false;
    }

    /// <summary>
    /// Restores the default toggles: white and green selected, blue not.
    /// </summary>
    public void Reset()
    {
        gou_white.SetActive(true);
        active_white = true;

        gou_green.SetActive(true);
        active_green = true;

        gou_blue.SetActive(false);
        active_blue = false;
    }

    void GetWhite()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        // Flips the checkmark and the flag together, so each click reverses the selection.
        gou_white.SetActive(!active_white);
        active_white = !active_white;
    }

    void GetGreen()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        gou_green.SetActive(!active_green);
        active_green = !active_green;
    }

    void GetBlue()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        gou_blue.SetActive(!active_blue);
        active_blue = !active_blue;
    }

    /// <summary>
    /// Concatenates the ids of the selected qualities. It sends one request when the result is
    /// non-empty and shows a hint otherwise. The dialog closes in both cases.
    /// </summary>
    void Enter()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        List<int> equipIdList = new List<int>();
        if (active_white)
        {
            equipIdList.AddRange(equipIdList_white);
        }
        if (active_green)
        {
            equipIdList.AddRange(equipIdList_green);
        }
        if (active_blue)
        {
            equipIdList.AddRange(equipIdList_blue);
        }
        if (equipIdList.Count > 0)
        {
            Singleton<UpgradeNetMessge>.Instance.SendDecompositionRequest(equipIdList);
        }
        else
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("当前没有可分解的装备"), 0);
        }
        gameObject.SetActive(false);
    }

    public void Init()
    {
        equipIdList_white = GetEquipIdList(0);//白装列表

        equipIdList_green = GetEquipIdList(1);//绿装列表

        equipIdList_blue = GetEquipIdList(2);//蓝装列表

        int allNum = equipIdList_white.Count + equipIdList_green.Count + equipIdList_blue.Count;
        // Prevents division by zero. With no candidates the divisor becomes 1 and every bar is 0.
        // Counts of 3, 1 and 0 give fills of 0.75, 0.25 and 0.
        allNum = (allNum == 0) ? 1 : allNum;

        jindu_white.fillAmount = ((float)equipIdList_white.Count / allNum);
        jindu_green.fillAmount = ((float)equipIdList_green.Count / allNum);
        jindu_blue.fillAmount  = ((float)equipIdList_blue.Count / allNum);

        equipNum_white.text = equipIdList_white.Count.ToString();
        equipNum_green.text = equipIdList_green.Count.ToString();
        equipNum_blue.text = equipIdList_blue.Count.ToString();

        SetConsumeData(0);

        SetConsumeData(1);

        SetConsumeData(2);
    }

    //设置消耗数据
    void SetConsumeData(int quality)
    {
        // Sums the costs over the same equipment that GetEquipList selects, so the shown cost
        // matches the ids that would be sent.
        int consumeGold = 0;//消耗金币数
        int consumeSpar = 0;//消耗晶石数

        List<Equip> equipList = GetEquipList(quality);//根据品质获取装备列表
        foreach (Equip equip in equipList)
        {
            StrengthenConfig config = UIEquipStrengthenConfigLoad.GetStrengthByKey(equip.prototype.quality, equip.star);
            // Each pay entry has the form "id|num". An entry whose id equals the gold item id adds
            // num, so "goldId|500" adds 500.
            string[] pay = config.payItem;
            for (int i = 0; i < pay.Length; i++)
            {
                string[] consume = pay[i].Split('|');//格式   id|num
                if (consume[0] == Money.GoldItemId)
                {
                    consumeGold += int.Parse(consume[1]);
                }
                // Spar is counted only for quality 2, the only quality that has a spar label.
                if (quality == 2)//如果是蓝装
                {
                    if (consume[0] == Money.SparItemId)
                    {
                        consumeSpar += int.Parse(consume[1]);
                    }
                }
            }
        }
        //显示金币和晶石
        switch (quality)
        {
            case 0:
                goldNumText_white.text = Money.GetGoldShow(consumeGold);
                break;
            case 1:
                goldNumText_green.text = Money.GetGoldShow(consumeGold);
                break;
            case 2:
                goldNumText_blue.text = Money.GetGoldShow(consumeGold);
                sparNumText_blue.text = consumeSpar.ToString();
                break;
        }
    }

    //获取所有装备列表-------------------------------------------
    List<Equip> GetAllList()
    {
        List<Equip> equipList = new List<Equip>();
        equipList.AddRange(GameData.instance.summoner.equip.GetEquipList());
        equipList.Sort(SortEquip);
        return equipList;
    }

    //返回对应品质的装备id列表------------------------------------
    List<int> GetEquipIdList(int quality)
    {
        List<int> list = new List<int>();
        List<Equip> equipList = GetAllList();

        string equipItemId = string.Empty;

        foreach (var item in equipList)
        {
            if (item.roleData == null && item.level == 1 && item.star < 1 && ItemQualityLoad.GetQualityIDByItemId(item.itemid) == quality)
            {
                if (item.itemid != equipItemId)
                {
                    equipItemId = item.itemid;
                }
                else
                {
                    list.Add(item.equipid);
                }
            }
        }
        return list;
    }

    //返回对应品质的装备列表----------------------------------
    List<Equip> GetEquipList(int quality)
    {
        List<Equip> list = new List<Equip>();
        List<Equip> equipList = GetAllList();

        string equipItemId = string.Empty;

        foreach (var item in equipList)
        {
            if (item.roleData == null && item.level == 1 && item.star < 1 && ItemQualityLoad.GetQualityIDByItemId(item.itemid) == quality)
            {
                if (item.itemid != equipItemId)
                {
                    equipItemId = item.itemid;
                }
                else
                {
                    list.Add(item);
                }
            }
        }
        return list;
    }
    
    //排序
    int SortEquip(Equip a, Equip b)
    {
        return (int.Parse(a.itemid) - int.Parse(b.itemid));    
    }
}
