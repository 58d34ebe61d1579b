/*
 * Manages one hero slot on the hall's formation stage. It tracks which hero sits in the slot and
 * whether the slot is empty or level-locked, and it drives the shared role-model view
 * mainui.m_mods at index hero_PositonNum. Init wires the delete, lock and equipment buttons, then
 * runs IsOpen and UpdateModel. UpdateModel's coroutine loads the model and blocks list dragging
 * until loading ends. The static s_gotoEquipUIHeroId carries the chosen hero to the equipment
 * step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;




public class ModelContainerNew : MonoBehaviour
{
    public UILabel lab_name;
    public UISprite spr_num;
    public GameObject heroSiteParent;
    public UIButton btn_lock;
    public UILabel lockTips;
    public UIButton btn_equip;
    public UIButton btn_del;
    public UISprite spr_tips;
    public int hero_PositonNum;
    public GameObject m_addRoleLable;
    public GameObject m_numHuiColor;
    [HideInInspector]
    public bool isEmpty;//为空闲的
    [HideInInspector]
    public bool isOpen;
    [HideInInspector]
    public string heroID;
    [HideInInspector]
    public int openLevelID;
    [HideInInspector]
    public string modelName;

    private UIPanelSummonerHallNewTwo mainui;

    private Dictionary<string, HeroPrototype> heroCSV;

    private static Dictionary<string, int> ckk;
    private static Dictionary<string, int> ckl;

    /// <summary>
    /// Written by the equipment button with this slot's heroID.
    /// </summary>
    public static string s_gotoEquipUIHeroId = string.Empty;



    /// <summary>
    /// Passing null marks the slot empty and clears its model. A non-null id must be a key of
    /// heroPrototypes, or the dictionary indexer throws. SetTips(false) runs before IsOpen so that
    /// IsOpen alone decides whether an open, empty slot shows the add-role tips.
    /// </summary>
    public void Init(UIPanelSummonerHallNewTwo panel, string id = null)
    {
        mainui = panel;
        heroCSV = MainThread.instance.roleManager.heroPrototypes;
        EventDelegate.Add(btn_del.onClick, DelModel);
        EventDelegate.Set(btn_lock.onClick,LockEvent);
        EventDelegate.Add(btn_equip.onClick, ShowUIEquipment);
        heroID = id;

        if(id!=null)
        {
            lab_name.text = RolePrototype.Get(id).name;
            isEmpty = false;
            SetBtnIsHaveRole(true);

            if (heroCSV[heroID].modelName != null)
            {
                modelName = heroCSV[heroID].modelName;
            }
            else
            {
                modelName = null;
            } 
        }
        else
        {
            isEmpty = true;
            modelName = null;
            lab_name.text = null;
            SetBtnIsHaveRole(false);
            mainui.m_mods.Set(hero_PositonNum, (string)null, true, true, false, false, true);
        }
        SetTips(false);
        isOpen = IsOpen();
        UpdateModel();
    }
    private void SetBtnIsHaveRole(bool isHave)
    {
            btn_del.gameObject.SetActive(isHave);
            btn_equip.gameObject.SetActive(isHave);
    }

    private void SetTips(bool isShow) //********Tips是右下角的
    {
        spr_tips.gameObject.SetActive(isShow);
        m_addRoleLable.SetActive(isShow);
    }

    /// <summary>
    /// Only objects named Model01 and Model02 can be locked; they open at idList[0] and idList[1].
    /// HallSiteUnlock.LoadCSV must have filled those entries first. Any other name is always open.
    /// The check also leaves openLevelID set for LockEvent's hint. Example: with idList[1] at 20
    /// and level 15, Model02 shows the lock button and a level-20 tip.
    /// </summary>
    private bool IsOpen()
    {
        int level = (int)GameData.instance.summoner.level;
        switch (gameObject.name)
        {
            case "Model01":
                openLevelID = HallSiteUnlock.idList[0];
                if (level >= openLevelID)
                {
                    spr_num.transform.GetChild(0).gameObject.SetActive(false);
                    m_numHuiColor.SetActive(false);
                    btn_lock.gameObject.SetActive(false);

                    if (heroID != null)
                        SetTips(false);

                    else
                        SetTips(true);

                    return true;
                }
                break;

            case "Model02":
                openLevelID = HallSiteUnlock.idList[1];
                if (level >= openLevelID)
                {
                    spr_num.transform.GetChild(0).gameObject.SetActive(false);
                    btn_lock.gameObject.SetActive(false);
                    m_numHuiColor.SetActive(false);

                    if (heroID != null)
                        SetTips(false);

                    else
                        SetTips(true);
                    return true;
                }
                break;
            default:
                m_numHuiColor.SetActive(false);
                return true;
        }
        // Reached only when a lockable slot fails its level check. It shows the lock button and
        // the gray number, hides the add-role tips and replaces the name label.
        btn_lock.gameObject.SetActive(true);
        spr_num.transform.GetChild(0).gameObject.SetActive(true);
        m_numHuiColor.SetActive(true);
        SetTips(false);
        if (lockTips != null)
        {
            lockTips.text = StrUtil.GetStr("{0}级开启", openLevelID);
        }
        lab_name.text = StrUtil.GetStr("未开启");
        return false;
    }

    /// <summary>
    /// Clears the model at this slot and hides the site marker on the list entry whose roleid
    /// matches. It then resets the slot to empty and shows its add-role tips. An already empty slot
    /// is left as it is.
    /// </summary>
    private void DelModel()
    {
		if(!isEmpty)
		{
            mainui.m_mods.Set(hero_PositonNum, (string)null, true, true, false, false, true);

            for (int i = 0; i < mainui.m_listRank.Count;i++ )
            {
                if (mainui.m_listRank[i].GetComponent<EndlessSVItemNew>().roleid == heroID)
                {
                    mainui.m_listRank[i].GetComponent<EndlessSVItemNew>().sprSite.gameObject.SetActive(false);
                    break;
                }
            }
            

            isEmpty = true;
            modelName = null;
            lab_name.text = null;
            heroID = null;   
            SetTips(true);
			SetBtnIsHaveRole(false);
		}
		else
		{
		}
    }

    /// <summary>
    /// Relies on openLevelID set by IsOpen. Clicks on slots other than Model01 and Model02 do
    /// nothing.
    /// </summary>
    private void LockEvent()
    {
        Debug.Log("*********点击了锁");
        switch (gameObject.name)
        {
            case "Model01":
                MainThread.instance.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("summoner_hall_grade", openLevelID), 0);
                break;
            case "Model02":
                 MainThread.instance.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("summoner_hall_grade", openLevelID), 0);
                break;
            default:
                return;
        }
    }


    /// <summary>
    /// 没有英雄 则要提示先选英雄 有英雄 则转到该界面自动选英雄
    /// </summary>
    private void ShowUIEquipment()
    {
        Debug.Log("*******显示装备界面");

        // Refuses to go on while m_arrayContainer[0] holds no hero, whichever slot's button was
        // clicked.
        if(mainui.m_arrayContainer[0].heroID==null && mainui.m_arrayContainer[0]!=null)
        {
                ClientCodeMessage.DefaultHint("summoner_mainRoleEmpty");
                return ;
        }

        s_gotoEquipUIHeroId = heroID;
        mainui.IsSendToServer(true);
    }

    /// <summary>
    /// Coroutine: fills the slot from id and requests the model at this position. It then yields
    /// frame by frame while the role's current fashion is unloaded or mainui.IsHandleing() is true,
    /// holding MyDragDrogItem.canDrag false meanwhile. Only slot 0 plays the xiuxian_xiugai
    /// animation once waiting ends.
    /// </summary>
    public IEnumerator LoadHeroModel(string id)
    {
        isEmpty = false;
        lab_name.text = RolePrototype.Get(id).name;
        heroID = id;
        modelName = heroCSV[id].modelName;
        RoleData rd = mainui.m_dataSummoner.GetRoleData(heroID);
        mainui.m_mods.Set(hero_PositonNum, rd.roleid, true, false, false, false, true);
        
          while (!mainui.m_mods.IsLoad(rd.GetCurFashion()) || mainui.IsHandleing())
          {
            MyDragDrogItem.canDrag = false;
            yield return 0;
          }

        if (hero_PositonNum == 0)
        {
            mainui.m_mods.PlayAni(0, "xiuxian_xiugai", WrapMode.Once);
        }
        MyDragDrogItem.canDrag = true;
        SetTips(false);
        SetBtnIsHaveRole(true);
    }


    /// <summary>
    /// Loads a model only for a filled slot; Init and DelModel have already cleared the view for
    /// empty ones.
    /// </summary>
    public void UpdateModel()
    {     
        if (!isEmpty)
        {
            StartCoroutine(LoadHeroModel(heroID));
        }
    }
}
