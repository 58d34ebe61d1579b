/*
 * Shows one hero's detail view: model, name sprite, description, three stat bars, skill icons with
 * tips, and the unlock and deploy buttons. Open stores the role in the static roleData and asks
 * the UI manager for the panel; UpdatePanel and the other members read that value. UpdatePanel
 * registers this panel as the hall agent's uiHeroDes and hides the hall's models until ClosePanel
 * shows them again. The unlock button sends the same heroId packet as the hall agent, whose
 * ReceiveUnlockHeroResult handles the reply. The deploy button places the hero in the hall panel
 * and returns to the previous panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PackTool;
using NetCore;
public class UIHeroDetailNew : UIPanelBase ,IHeroSkillCallack
{
    #region Serializable Field
    public UIRoleMods m_modles;
    public UISprite lab_heroName;
    public UISprite spr_att;
    public UISprite spr_mag;
    public UISprite spr_def;
    public UIGrid grid_skillicon;
    public UIItemExGroup m_groupEx;
    [Pack]public GameObject pref_skillicon;
    public GameObject skillTips00;
    public GameObject skillTips01;
    public GameObject skillTips02;
    public GameObject m_lock_titile;
    public UILabel m_lock_lable;
    public UILabel heroDes;
    public UIGrid grid_material;
    [Pack]public GameObject pref_material;
    public UIButton btn_Open;
    public UIButton btn_GoSite;
    public UIButton m_btn_return;
    public UILabel lab_RMB;
    public UILabel lab_unlockNum;
    #endregion

    private SkillManager skillManager;
    private GameObject modleRoot;
    private Dictionary<string, HeroPrototype> heroCSV;  //csv英雄表
    private Animation modelAnimation;
    private float randamTime = 0f;
    public static bool canGetFirstSite = false;
    /// <summary>
    /// Static, so every instance shares it and it holds whatever role the last Open call passed.
    /// </summary>
    private static RoleData roleData;
    private UIPanelSummonerHallNewTwo mainUI;
    private AnimationState _currAniState;
    private bool isPlay = true;
    public UIHeroDetailNew() 
    {
    }

    public static void Open(RoleData rd,bool isImi = false)
    {
        // A null role keeps the previous roleData and opens nothing.
        if (rd == null)
        {
            return;
        }
        roleData = rd;
        MainThread.instance.nguiManager.ShowPanel("heroDetailNew",null, isImi);
    }

    /// <summary>
    /// Wires the return, unlock and deploy buttons once, when the panel is initialised.
    /// </summary>
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        EventDelegate.Add(m_btn_return.onClick,ClosePanel);
        EventDelegate.Add(btn_Open.onClick,OpenHero);
        EventDelegate.Add(btn_GoSite.onClick, GoSite);
    }
    protected override void OnDispose()
    {
    }

    public override void ClosePanel()
    {
        // Needs the hall agent's uiData to be set, since its models are shown again here.
        NGUIManager.instance.hallAgentNew.uiData.m_mods.gameObject.SetActive(true);
        m_modles.Hide();
        base.ClosePanel();
    }

    public override void UpdatePanel(object parms)
    {
        SummonerHallAgentNew agent = NGUIManager.instance.hallAgentNew;

        // The hall panel's models are hidden while this view shows its own.
        m_modles.Hide();
        mainUI = agent.uiData;
        if(mainUI != null)
        mainUI.m_mods.Hide();
        skillManager = MainThread.instance.skillManager;

        agent.uiHeroDes = this;
        heroCSV = MainThread.instance.roleManager.heroPrototypes;
        ShowRole();
        ShowName(roleData.roleid);
        // Each lookup below indexes heroCSV by the role id, so the prototype table must contain it
        // or the indexer throws KeyNotFoundException.
        heroDes.text = heroCSV[roleData.roleid].description;
        // featureList entries 0, 1 and 2 are attack, magic and defence on a scale of ten: a value
        // of 7 fills its bar to 0.7, and 10 fills it.
        int attack = System.Convert.ToInt32(heroCSV[roleData.roleid].featureList[0]);
        int magic = System.Convert.ToInt32(heroCSV[roleData.roleid].featureList[1]);
        int defence = System.Convert.ToInt32(heroCSV[roleData.roleid].featureList[2]);
        spr_att.fillAmount = attack / 10.0F;
        spr_mag.fillAmount = magic / 10.0F;
        spr_def.fillAmount = defence / 10.0F;   //根据数值变动

        // Skill icons are filled before Reposition lays the grid out.
        UpdataSkill();
        grid_skillicon.Reposition();
        this.gameObject.SetActive(true);

        // LockUpdate runs after BtnUpdate, so a locked hero's deploy button ends up hidden
        // whatever BtnUpdate set.
        BtnUpdate(roleData.roleid);
        LockUpdate();

    }


    #region UpdatePanel
    private void ShowRole()
    {
        if (roleData.roleid == null)
        {
            return;
        }
        m_modles.Set(0,roleData.roleid, true, false, false, false, true);
    }

    public override void OnOpenAni()
    {
    }

    public override void OnOpenAniEnd()
    {
        // Models are shown only once the open animation has ended.
        m_modles.ShowAndFresh(false);
    }
    // 显示锁逻辑
    public void LockUpdate()
    {
        // A locked hero shows the lock title with the prototype's lockDesc and hides deploy; an
        // unlocked hero hides the cost widgets and lock title and shows deploy. The locked branch
        // does not itself turn the cost widgets on.
        if (roleData.m_isLock == true)
        {
            m_lock_titile.SetActive(true);
            btn_GoSite.gameObject.SetActive(false);
            String lockStr = MainThread.instance.roleManager.GetHeroPrototype(roleData.roleid).lockDesc;
            m_lock_lable.text = lockStr;
        }
        else
        {
            lab_RMB.transform.parent.gameObject.SetActive(false);
            lab_unlockNum.gameObject.SetActive(false);
            grid_material.gameObject.SetActive(false);
            m_lock_titile.SetActive(false);
            btn_GoSite.gameObject.SetActive(true);
        }
    }
    // 是否已经上阵
    void BtnUpdate(string roleId)
    {
        // A hero already in a filled slot disables the button as deployed; otherwise three or more
        // filled slots disable it as full, e.g. [A, B, empty] for hero C counts 2 and enables it.
        // Each label goes to the UILabel on the button's first child.
        for (int i = 0; i < mainUI.m_arrayContainer.Length; i++)
        {
            if (!mainUI.m_arrayContainer[i].isEmpty && mainUI.m_arrayContainer[i].heroID == roleData.roleid)
            {
                btn_GoSite.isEnabled = false;
                btn_GoSite.transform.GetChild(0).GetComponent<UILabel>().text = StrUtil.GetStr("已上阵");
                return;
            }
        }
        for (int i = 0; i < mainUI.m_arrayContainer.Length; i++)
        {
            int filledSlots = 0;
            for (int j = 0; j < mainUI.m_arrayContainer.Length; j++)
            {
                if (!mainUI.m_arrayContainer[j].isEmpty)
                {
                    filledSlots += 1;
                }
            }
            if (filledSlots >= 3)
            {
                btn_GoSite.isEnabled = false;
                btn_GoSite.transform.GetChild(0).GetComponent<UILabel>().text = StrUtil.GetStr("上阵已满");
                return;
            }
            else
            {
                btn_GoSite.isEnabled = true;
                btn_GoSite.transform.GetChild(0).GetComponent<UILabel>().text = StrUtil.GetStr("上阵");
            }

        }
    }
    //回传当面板
    private void BackPanel()
    {
        // Closes this view, drops any model root, then reopens lastPanelName with its saved
        // parameters unless it is NONE.
        ClosePanel();
        if (modleRoot != null)
        {
            GameObject.Destroy(modleRoot);
            modleRoot = null;
            modelAnimation = null;
        }

        if (lastPanelName != UIPanelName.PanelNameType.NONE)
        {
            mainThread.nguiManager.ShowPanel(lastPanelName, lastPanelParms,UIPanelName.PanelNameType.NONE,null, false, false);
        }
    }
    private int csvValue;

    #endregion
    public void OpenSkillTips(int index, string ID)
    {
        // Levels come from the summoner's stored entry for this role id: the raw level picks the
        // stage used for the description, while the name uses the level after
        // GetSkillLevelForShow.
        SkillLevelAgent skillLevelAgent = GameData.instance.summoner.GetRoleData(roleData.roleid).skillLevelAgent;
        int skillID = skillLevelAgent.GetSkillByName(ID);
        int skillLevel = skillLevelAgent.GetSkillLevel(skillID);
        int stage = SkillLevelEventPrototypeNew.GetSkillStage(ID, skillLevel);
        skillLevel = RoleDataSkill.GetSkillLevelForShow(skillLevel);
        string name = SkillLevelEventPrototypeNew.GetSkillName(ID, skillLevel);
        string skillDes = SkillTipsSimple.GetDescription(ID, stage);
        if (ID != null)
        {
            // Index 0 to 2 selects one of three tip objects and hides the other two; any other
            // index logs an error and shows none, but the click handler is still installed.
            switch (index)
            {
                case 0:
                    skillTips00.transform.Find("Lab_skillDescription").GetComponent<UILabel>().text = skillDes;
                    skillTips00.transform.Find("Lab_name").GetComponent<UILabel>().text = name;
                    skillTips00.SetActive(true);
                    skillTips01.SetActive(false);
                    skillTips02.SetActive(false);
                    break;
                case 1:
                    skillTips01.transform.Find("Lab_skillDescription").GetComponent<UILabel>().text = skillDes;
                    skillTips01.transform.Find("Lab_name").GetComponent<UILabel>().text = name;
                    skillTips01.SetActive(true);
                    skillTips00.SetActive(false);
                    skillTips02.SetActive(false);
                    break;
                case 2:
                    skillTips02.transform.Find("Lab_skillDescription").GetComponent<UILabel>().text = skillDes;
                    skillTips02.transform.Find("Lab_name").GetComponent<UILabel>().text = name;
                    skillTips02.SetActive(true);
                    skillTips00.SetActive(false);
                    skillTips01.SetActive(false);
                    break;
                default:
                    Debuger.LogError("英雄技能图标索引出错");
                    break;
            }
            // Removes the previously registered handler before adding OnClick2, so repeated taps
            // leave only one handler in place.
            isClickVaild = false;
            if (lastOnClickEvent != null)
            {
                InputHandler.Instance.RemoveClickEvent(lastOnClickEvent, true);
            }
            InputHandler.Instance.RegisterClickEvent(OnClick2, true);
            lastOnClickEvent = OnClick2;
        }
    }
    private Action<GameObject> lastOnClickEvent;
    bool isClickVaild = false;
    /// <summary>
    /// The first click received after a tip opens only arms the handler; the next click closes the
    /// tips.
    /// </summary>
    void OnClick2(GameObject obj)
    {
        if (!isClickVaild)
        {
            isClickVaild = true;
            return;
        }
        CloseTips();
    }
    //关闭技能tips
    public void CloseTips()
    {
        skillTips00.SetActive(false);
        skillTips01.SetActive(false);
        skillTips02.SetActive(false);
        // Unregisters the handler so later clicks no longer reach OnClick2.
        InputHandler.Instance.RemoveClickEvent(OnClick2, true);
        lastOnClickEvent = null;
    }

    private void OpenHero()
    {
            // Type "2" needs every id|count entry covered by the bag; the first shortfall shows a
            // hint and sends nothing, otherwise the heroId packet goes out.
            if(heroCSV[roleData.roleid].unLockType =="2")
            {
                for(int i=0;i<heroCSV[roleData.roleid].unLockMaterialList.Count;i++)
                {
                    string[] materialInfo = heroCSV[roleData.roleid].unLockMaterialList[i].Split('|');
                    string strID = materialInfo[0];
                    int intNum = System.Convert.ToInt32(materialInfo[1]);
                    int nowItemNum = GameData.instance.summoner.bag.GetItemByID(strID);

                    if (intNum > nowItemNum)
                    {
                        MainThread.instance.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("summonerHall_02"));
                        return;
                    }
                }
                Dictionary<string, System.Object> param = new Dictionary<string, System.Object>();
                param.Add("heroId", roleData.roleid);
                Packet packet = new Packet(26, 2, new JSONObject(param));
                MainThread.instance.net.SocketSend(packet);
            }
            if(heroCSV[roleData.roleid].unLockType  == "1")
            {

                // Type "1" compares the summoner's rmb with csvValue; when short, a confirm dialog
                // quoting lab_unlockNum's text runs GoToShop on OK.
                if (GameData.instance.summoner.rmb >= csvValue)
                {
                    Dictionary<string, System.Object> param = new Dictionary<string, System.Object>();
                    param.Add("heroId", roleData.roleid);
                    Packet packet = new Packet(26, 2, new JSONObject(param));
                    MainThread.instance.net.SocketSend(packet);
                }
                else
                {
                    string hintStr = StrUtil.GetStr("您当前充值金额未达到解锁条件，还需充值{0},是否前往充值?",lab_unlockNum.text);
                    MainThread.instance.nguiManager.hintPanel.ShowComfirm(hintStr, UIPanelHint.ComfirmType.OKAndCancel, GoToShop);

                }
            }
    }
    private void GoSite()
    {
        // With a free slot the hero's model goes into mainUI.nullModel, the button is refreshed
        // and BackPanel leaves this view; a full lineup only shows a hint.
        if (!mainUI.IsFullSite())
        {
            mainUI.DisplayModel(roleData.roleid,mainUI.nullModel);
            BtnUpdate(roleData.roleid);
            BackPanel();
        }
        else
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("出阵英雄已满"));
        }
    }
    private void GoToShop()
    {
        // Opens the payment panel with no panel to return to.
        MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.NONE, null);
    }
    private void ShowName(string roleID)
    {
        String nameSpr = MainThread.instance.roleManager.GetHeroPrototype(roleData.roleid).nameSpri;
        UIHelper.SetUISpriteAtlas(lab_heroName, nameSpr, false);
    }

    #region updataSkill
    private void UpdataSkill()
    {
        RoleDataSkill roleSkillDate = roleData.skillLevelAgent.skilldata;
        // The icon group is sized to the skill count first; entries whose GetSkillIcon is null get
        // no SetData call, and each filled icon gets this panel as its IHeroSkillCallack.
        m_groupEx.SetGroupItemCount(roleSkillDate.skillInfos.Count);
        for (int i = 0; i < roleSkillDate.skillInfos.Count; i++)
        {
            if (roleSkillDate.GetSkillIcon(i) != null)
            {
                HeroSKillIcon sample = m_groupEx.GetItem<HeroSKillIcon>(i);
                sample.SetData(this,i, roleSkillDate);
            } else continue;
        }
    }
    #endregion
}
