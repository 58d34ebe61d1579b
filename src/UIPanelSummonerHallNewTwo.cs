/*
 * Shows every role the summoner owns in a scrolling list and lets the player fill the hero slots
 * held in m_arrayContainer, with slot 0 as the main hero. Open stores a role id in a static field
 * before the panel is shown. UpdatePanel takes a copy of the saved battle list, sorts the roles,
 * rebuilds the list items and fills each container from that copy. ChangeModel and DisplayModel
 * place a hero into a slot and label its list item with the slot number. When the panel closes,
 * IsSendToServer compares the containers with the copy taken at open and sends the lineup only if
 * they differ.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPanelSummonerHallNewTwo : UIPanelBase
{
    public UIWrapContent m_wrapGird;
    public GameObject m_prefSvItem;
    public UIRoleMods m_mods;
    public UIButton m_btnLeftArrow;
    public UIButton m_btnRightArrow;
    public UIButton m_btnReturn;
    /// <summary>
    /// Taken from the NGUI manager in InitImp, which registers this panel with it; OnDispose
    /// registers null so the agent stops referring to a disposed panel.
    /// </summary>
    private SummonerHallAgentNew m_summonerNewAgent;
    /// <summary>
    /// Slots in battle order. Index 0 is the main hero, which OnClickOK and SendToServer require;
    /// indexes 1 and up become the secondary heroes.
    /// </summary>
    public ModelContainerNew[] m_arrayContainer;
    //M:此列表用来保存英雄经过排序后的实例
    public List<GameObject> m_listRank = new List<GameObject>();
    /// <summary>
    /// Battle list as it stood when UpdatePanel last ran. It sets the sort order of the list and is
    /// the baseline that IsSendToServer compares the containers against.
    /// </summary>
    public List<string> m_battles = new List<string>();

    public UIScrollView m_scrollView;

    [HideInInspector]
    public UISprite m_spriteHead;

    [HideInInspector]
    public string isLastLockID;

    /// <summary>
    /// Static so that Open can set it before the panel instance exists. OnOpenAniEnd reads it to
    /// open the description of the matching list item; nothing here clears it.
    /// </summary>
    private static string m_roleId;

    [HideInInspector]
    public GameObject nullModel;
    [HideInInspector]
    public SummonerData m_dataSummoner;

    private SortedList<int, HeroPrototype> listHeroCSV = null;

    /// <summary>
    /// Direction flags read by SetPositionEndRight and onStoppedMove when they choose which way to
    /// nudge the scroll position.
    /// </summary>
    private float m_up_time = 0;
    private bool m_down_left = false;
    private bool m_down_right = false;

    public static void Open(string toTwoRoleId, bool isImit)
    {
        // The panel's own code reads this once the open animation ends, so it must be set before
        // ShowPanel runs.
        m_roleId = toTwoRoleId;
        NGUIManager.instance.ShowPanel("SummonerHallNew2", null, isImit);
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        EventDelegate.Add(m_btnReturn.onClick, OnClickOK);
        mainThread = thread;
        m_summonerNewAgent = mainThread.nguiManager.hallAgentNew;
        m_summonerNewAgent.RegisterSummonerHall(this);

        if (m_scrollView != null)
        {
            // After each drag the scroll view snaps to a multiple of the 130-unit item pitch in
            // OnDragFinish.
            m_scrollView.onDragFinished = OnDragFinish;
        }
    }

    void OnDragFinish()
    {
        //修改grid父节点的localPosition
        Vector3 vec = m_scrollView.transform.localPosition;
        float x = vec.x;
        // The int cast truncates toward zero. For x = -200 it gives -1 * 130 = -130; x1 - x = 70,
        // which is over half a pitch (65), so the next line moves it to -260. For a positive x
        // such as 200, x1 - x is -70, so it stays at 130.
        float x1 = (int)x / 130 * 130;
        if ((x1 - x) > 65)
        {
            x1 -= 130;
        }
        vec.x = x1;
        // Springs the scroll view to the snapped position. The strength 13 passed to Begin is then
        // replaced with 8 on the returned SpringPanel.
        SpringPanel.Begin(m_scrollView.gameObject, vec, 13f).strength = 8;

    }

    public override void OnOpenAni()
    {
        m_mods.Hide();
    }

    public override void OnOpenAniEnd()
    {
        if (IsTop())
        {
            // The role models are shown only if this panel is the top panel when its animation
            // ends.
            m_mods.ShowAndFresh();
        }
        // Opens the description only on the item whose roleid equals the id given to Open. If no
        // item matches, nothing is shown.
        if (m_roleId != null)
        {
            for (int i = 0; i < m_listRank.Count; i++)
            {
                EndlessSVItemNew item = m_listRank[i].GetComponent<EndlessSVItemNew>();
                if (item.roleid == m_roleId)
                {
                    item.ShowHeroDes(true);
                }
            }
        }
    }

    public override void OnCloseAni()
    {
        m_mods.Hide();
    }

    protected override void OnDispose()
    {
        m_summonerNewAgent.RegisterSummonerHall(null);

        if (m_btnReturn != null && m_btnReturn.gameObject != null)
        {
            Destroy(m_btnReturn.gameObject);
        }
    }

    public override void ClosePanel()
    {
        base.ClosePanel();

        // Runs the compare-and-send step with isShow left false. Closing therefore only syncs the
        // lineup and never navigates to the equipment page.
        IsSendToServer();
    }

    /// <summary>
    /// 是否发送给服务器
    /// </summary>
    public void IsSendToServer(bool isShow = false)
    {
        //列表内的英雄是否发生改变
        bool IsSend = false;

        //将数量补齐
        List<string> l = new List<string>(m_battles);
        // Pads the copy with nulls to three entries so l[i] can be indexed for each container.
        // This assumes three containers and a battle list of at most three entries.
        if (m_battles.Count == 0)
        {
            l.Add(null);
        }
        if (m_battles.Count <= 1)
        {
            l.Add(null);
            l.Add(null);
        }
        if (m_battles.Count == 2)
        {
            l.Add(null);
        }
        // String != compares contents. The first slot that differs from the padded list sends the
        // whole lineup and stops the loop. For example, battles [A] padded to [A, null, null]
        // against containers [A, B, null] sends at i = 1.
        for (int i = 0; i < m_arrayContainer.Length; i++)
        {
            string rid = m_arrayContainer[i].heroID;
            if (rid != l[i])
            {
                SendToServer();
                IsSend = true;
                break;
            }
        }

        // Runs only when nothing changed and the caller asked for it. The panel closes at once,
        // and if a hero id was left in s_gotoEquipUIHeroId, the hero info panel opens at that
        // role's index. An index of -1 falls back to 0.
        if ((!IsSend) && (isShow))
        {
            ClosePanelImmediate();
            if (!string.IsNullOrEmpty(ModelContainerNew.s_gotoEquipUIHeroId))
            {
                int index = GameData.instance.summoner.GetRoleIndex(ModelContainerNew.s_gotoEquipUIHeroId);
                if (index == -1)
                {
                    index = 0;
                }
                //装备页面
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW, new string[] { "0", index.ToString() });
            }
            // Cleared even when no hero id was set, so a later close does not navigate again.
            ModelContainerNew.s_gotoEquipUIHeroId = null;
        }
    }

    void OnClickOK()
    {
        // The panel can be left only with a main hero in slot 0; otherwise a hint is shown and the
        // panel stays open.
        if (m_arrayContainer[0].heroID == null)
            ClientCodeMessage.DefaultHint("summoner_mainRoleEmpty");
        else
            ClosePanel();
    }

    public void SendToServer()
    {
        Dictionary<string, object> parms = new Dictionary<string, object>();
        List<string> battles = new List<string>();

        // Without a main hero nothing is sent; the player gets the same hint as in OnClickOK.
        if (m_arrayContainer[0].heroID != null)
        {
            parms.Add("currentHeroId", m_arrayContainer[0].heroID);
        }
        else
        {
            ClientCodeMessage.DefaultHint("summoner_mainRoleEmpty");
            return;
        }

        // Each secondary slot adds one entry. The entry is null if the slot is empty, locked or
        // has a blank id, or if the hero repeats the main hero or an earlier slot; a repeat is
        // also logged as an error.
        for (int i = 1; i < m_arrayContainer.Length; i++)
        {
            string roleId = m_arrayContainer[i].heroID;
            if ((!m_arrayContainer[i].isEmpty)&&(m_arrayContainer[i].isOpen)&&(!string.IsNullOrEmpty(roleId)))
            {
                if ((roleId != m_arrayContainer[0].heroID) && (!battles.Contains(roleId)))
                    battles.Add(m_arrayContainer[i].heroID);
                else
                {
                    battles.Add(null);
                    Debuger.LogError("战斗英雄重复了");
                }
            }
            else
            {
                battles.Add(null);
            }
        }
        JSONArray ja = new JSONArray();
        // Null entries are dropped, so the JSON array holds only valid ids. Containers [A, A, B]
        // give battles [null, B] and send ["B"].
        foreach (var i in battles)
        {
            if (i != null)
                ja.put(i);
        }
        parms.Add("secondHeroIds", ja);

        Packet packet = new Packet(32, (byte)2, new JSONObject(parms));
        mainThread.net.SocketSend(packet);
    }

    public void SetPanelSortOrder(int order)
    {
        UIPanel mPanel = GetComponent<UIPanel>();
        if (mPanel != null)
        {
            mPanel.sortingOrder = order;
        }

        // m_scrollView must be assigned. The first container's parent panel is updated too, so all
        // three panels share one sorting order.
        mPanel = m_scrollView.GetComponent<UIPanel>();
        if (mPanel != null)
        {
            mPanel.sortingOrder = order;
        }

        if (m_arrayContainer != null && m_arrayContainer.Length > 0 && m_arrayContainer[0] != null)
        {
            mPanel = m_arrayContainer[0].transform.parent.GetComponent<UIPanel>();
            if (mPanel != null)
            {
                mPanel.sortingOrder = order;
            }
        }
    }

    public override void UpdatePanel(object parms)
    {
       
        SetPanelSortOrder(1);


        isLastLockID = LocalDataGlobal.GetLastUnLockHero();

        if (UICamera.currentCamera != null)
        {
            // Multi-touch is turned off on the current UI camera while this panel is in use.
            UICamera.currentCamera.GetComponent<UICamera>().allowMultiTouch = false;
        }
        m_dataSummoner = GameData.instance.summoner;
        // The panel works on a copy of the battle list, so placing heroes here does not change the
        // summoner's saved list before the server is told.
        m_battles = new List<string>(m_dataSummoner.GetBattleList());

        m_mods.Hide();

        List<RoleData> mlist = new List<RoleData>(m_dataSummoner.roleDataList.Values);
        // Order: battle heroes first in battle-list order, then unlocked roles before locked ones,
        // then lower prototype csvID first. A role with no prototype sorts after the other. With
        // battles [C, A], C comes before A, and both come before every other role.
        mlist.Sort((rd1, rd2) =>
        {
            if (rd1.roleid == rd2.roleid)
                return 0;

            var index1 = m_battles.IndexOf(rd1.roleid);
            var index2 = m_battles.IndexOf(rd2.roleid);
            if (index1 != -1 && index2 == -1)
            {
                return -1;
            }

            if (index1 == -1 && index2 != -1)
            {
                return 1;
            }

            if (index1 != -1 && index2 != -1)
            {
                return index1 <= index2 ? -1 : 1;
            }


            if (!rd1.m_isLock && rd2.m_isLock) return -1;
            if (rd1.m_isLock && !rd2.m_isLock) return 1;


            var hp1 = MainThread.instance.roleManager.GetHeroPrototype(rd1.roleid);
            if (hp1 == null) return 1;
            var hp2 = MainThread.instance.roleManager.GetHeroPrototype(rd2.roleid);
            if (hp2 == null) return -1;
            return hp1.csvID <= hp2.csvID ? -1 : 1;
        }
        );

        // Old items are destroyed and m_listRank is emptied before the rebuild, so the list never
        // holds stale objects.
        UIHelper.ClearAllChildren(m_wrapGird.transform);
        m_listRank.Clear();
        for (int i = 0; i < mlist.Count; i++)
        {
            RoleData role = mlist[i];

            GameObject go = NGUITools.AddChild(m_wrapGird.gameObject, m_prefSvItem);
            go.SetActive(true);

            HeroPrototype csv = MainThread.instance.roleManager.GetHeroPrototype(role.roleid);
            go.GetComponent<EndlessSVItemNew>().Init(role.roleid, csv);
            go.name = StringUtils.FillNum(i, 2);

            m_listRank.Add(go);
        }

        // Slot i gets m_battles[i], or null when the battle list is shorter than the container
        // array. A missing container is logged and skipped.
        for (int i = 0; i < m_arrayContainer.Length; i++)
        {
            if (m_arrayContainer[i] != null)
            {
                if (i < m_battles.Count)
                {
                    m_arrayContainer[i].Init(this, m_battles[i]);
                }
                else
                {
                    m_arrayContainer[i].Init(this, null);
                }
            }
            else
            {
                Debuger.LogError(string.Format("模型容器 {0} 为空", i));
            }
        }

        //加载上次出站的英雄
        for (int i = 0; i < m_listRank.Count; i++)
        {
            for (int j = 0; j < m_battles.Count; j++)
            {
                string heroId = m_listRank[i].GetComponent<EndlessSVItemNew>().roleid;
                // Only battle positions 0 to 2 get a site badge, labelled j + 1. After a match the
                // inner loop breaks, so each item gets at most one badge.
                if (m_dataSummoner.GetBattleRoleData(m_battles[j]).roleid != null && m_dataSummoner.GetBattleRoleData(m_battles[j]).roleid == heroId)
                {
                    if (j == 0)
                    {
                        m_listRank[i].name = "00";
                        m_listRank[i].GetComponent<EndlessSVItemNew>().sprSite.gameObject.SetActive(true);

                        m_listRank[i].GetComponent<EndlessSVItemNew>().labSite.text = 1.ToString();
                        break;
                    }
                    else if (j == 1)
                    {
                        m_listRank[i].name = "01";
                        m_listRank[i].GetComponent<EndlessSVItemNew>().sprSite.gameObject.SetActive(true);

                        m_listRank[i].GetComponent<EndlessSVItemNew>().labSite.text = 2.ToString();
                        break;
                    }
                    else if (j == 2)
                    {
                        m_listRank[i].name = "02";
                        m_listRank[i].GetComponent<EndlessSVItemNew>().sprSite.gameObject.SetActive(true);

                        m_listRank[i].GetComponent<EndlessSVItemNew>().labSite.text = 3.ToString();
                        break;
                    }
                }
            }
        }

        for (int i = 0; i < m_listRank.Count; i++)
        {
            // Each item is renamed to its list index padded to two digits, so SortAlphabetically
            // keeps the order built from mlist ("00", "01", …). This overwrites the names set in
            // the loop above.
            m_listRank[i].name = i.ToString().PadLeft(2, '0');
        }
        m_wrapGird.SortAlphabetically();
        m_wrapGird.WrapContent();

        // Moves the scroll view back to x = 0 with no clip offset, so the rebuilt list starts at
        // its first item.
        ScrollViewPosReset();

    }

    private void ScrollViewPosReset()
    {
        // The scroll view and panel are looked up on the grid's parent. Either step is skipped if
        // its component is missing.
        UIScrollView scrollView = m_wrapGird.transform.parent.gameObject.GetComponent<UIScrollView>();
        if (scrollView != null)
        {
            scrollView.transform.localPosition = new Vector3(0, scrollView.transform.localPosition.y, 0);
        }

        UIPanel panel = m_wrapGird.transform.parent.gameObject.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.clipOffset = Vector2.zero;
        }
    }

    /// <summary>
    /// Returns true when one to three slots are open and every open slot holds a hero. No open slot
    /// returns false, and so do more than three open slots. As a side effect, nullModel is set to
    /// the last open empty slot found.
    /// </summary>
    public bool IsFullSite()
    {
        int openCount = 0;
        int fullCount = 0;
        for (int i = 0; i < m_arrayContainer.Length; i++)
        {
            if (m_arrayContainer[i].isOpen)
            {
                openCount++;
                if (m_arrayContainer[i].isEmpty == false)
                {
                    fullCount++;
                }
                else
                {
                    nullModel = m_arrayContainer[i].gameObject;
                }
            }
        }
        if ( openCount == 1 && fullCount == 1 || openCount == 2 && fullCount == 2 || openCount == 3 && fullCount == 3)
        {
            return true;
        }
        return false;

    }

    /// <summary>
    /// Places the hero in the specific container that was hit. Placement is refused if hitObj has
    /// no ModelContainerNew, if the hero already sits in any filled slot, if the container is
    /// locked (the hint shows its openLevelID), or if the role is locked.
    /// </summary>
    public void ChangeModel(string heroID, GameObject hitObj)
    {
        RoleData data = m_dataSummoner.GetRoleData(heroID);
        ModelContainerNew container;
        if (hitObj.GetComponent<ModelContainerNew>())
        {
            container = hitObj.GetComponent<ModelContainerNew>();
        }
        else
        {
            return;
        }
        // Saved before loading so the previous occupant's site badge can be hidden afterwards.
        string oldroleid = container.heroID;
        for (int i = 0; i < m_arrayContainer.Length; i++)
        {
            if ((m_arrayContainer[i].isEmpty == false) && (m_arrayContainer[i].heroID == heroID))
            {
                //已在阵容中
                mainThread.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("英雄已在阵列", new string[] { }));
                return;
            }
        }

        if (!container.isOpen)
        {
            //对应位置的英雄没有解锁
            mainThread.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("summoner_hall_grade", new string[] { container.openLevelID.ToString() }));
            return;
        }

        string battleposition = string.Empty;
        // The label comes from the container's object name: Model00 gives "1", Model01 gives "2",
        // Model02 gives "3", and any other name gives "error".
        switch (hitObj.name)
        {
            case "Model01":
                battleposition = "2";
                break;
            case "Model00":
                battleposition = "1";
                break;
            case "Model02":
                battleposition = "3";
                break;
            default:
                battleposition = "error";
                break;
        }
        for (int i = 0; i < m_listRank.Count; i++)
        {
            if (m_listRank[i].GetComponent<EndlessSVItemNew>().roleid == heroID)
            {
                if (m_listRank[i].GetComponent<EndlessSVItemNew>().roleData.m_isLock)
                {
                    mainThread.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("该英雄未解锁不能上阵", new string[] { }));
                    return;
                }

                // The model load starts as a coroutine on this panel, and only while
                // MyDragDrogItem.canDrag is true.
                if (MyDragDrogItem.canDrag)
                {
                    SndManage.PlaySndWord(heroID, SndManage.SndWordType.Selected);
                    StartCoroutine(container.LoadHeroModel(heroID));

                    m_listRank[i].GetComponent<EndlessSVItemNew>().sprSite.gameObject.SetActive(true);
                    m_listRank[i].GetComponent<EndlessSVItemNew>().m_new_title.gameObject.SetActive(false);
                    m_listRank[i].GetComponent<EndlessSVItemNew>().labSite.text = battleposition;
                }
            }
        }

        for (int i = 0; i < m_listRank.Count; i++)
        {
            if (m_listRank[i].GetComponent<EndlessSVItemNew>().roleid == oldroleid)
            {
                m_listRank[i].GetComponent<EndlessSVItemNew>().sprSite.gameObject.SetActive(false);

            }
        }
    }



    /// <summary>
    /// Places the hero in the first open, empty container in array order. If a locked container is
    /// reached before any empty open one, a hint with its openLevelID is shown and nothing is
    /// placed. The loop stops after the first empty open container.
    /// </summary>
    public void DisplayModel(string roleid, GameObject hitObj = null)
    {
        if (hitObj.GetComponent<ModelContainerNew>() != null)
        {
            ModelContainerNew curt_model = hitObj.GetComponent<ModelContainerNew>();
            int model_postion_num = hitObj.GetComponent<ModelContainerNew>().hero_PositonNum;
            RoleData data = m_dataSummoner.GetRoleData(roleid);



            for (int i = 0; i < m_arrayContainer.Length; i++)
            {
                if ((m_arrayContainer[i].isEmpty == false) && (m_arrayContainer[i].heroID == roleid))
                {
                    //已在阵容中
                    mainThread.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("英雄已在阵列", new string[] { }));
                    return;
                }
            }

            string battleposition = string.Empty;
            switch (hitObj.name)
            {
                case "Model01":
                    battleposition = "2";
                    break;
                case "Model00":
                    battleposition = "1";
                    break;
                case "Model02":
                    battleposition = "3";
                    break;
                default:
                    battleposition = "error";
                    break;
            }

            for (int i = 0; i < m_arrayContainer.Length; i++)
            {
                if (m_arrayContainer[i].isOpen)
                {

                    if (m_arrayContainer[i].isEmpty)
                    {
                        for (int j = 0; j < m_listRank.Count; j++)
                        {
                            if (m_listRank[j].GetComponent<EndlessSVItemNew>().roleid == roleid)
                            {
                                if (m_listRank[j].GetComponent<EndlessSVItemNew>().roleData.m_isLock)
                                {
                                    mainThread.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("该英雄未解锁不能上阵", new string[] { }));
                                    return;
                                }

                                // While the panel is active, the model loads and the list badge is
                                // set to i + 1. While it is inactive, only the container's isEmpty
                                // and heroID are set, without loading.
                                if (base.gameObject.activeSelf)
                                {
                                    if (MyDragDrogItem.canDrag)
                                    {
                                        SndManage.PlaySndWord(roleid, SndManage.SndWordType.Selected);
                                        StartCoroutine(m_arrayContainer[i].LoadHeroModel(roleid));

                                        m_listRank[j].GetComponent<EndlessSVItemNew>().sprSite.gameObject.SetActive(true);
                                        m_listRank[j].GetComponent<EndlessSVItemNew>().m_new_title.gameObject.SetActive(false);
                                        m_listRank[j].GetComponent<EndlessSVItemNew>().labSite.text = (i + 1).ToString();
                                    }
                                }
                                else
                                {
                                    m_arrayContainer[i].isEmpty = false;
                                    m_arrayContainer[i].heroID = roleid;
                                }


                            }
                        }
                        break;
                    }
                }
                else
                {
                    //对应位置的英雄没有解锁
                    mainThread.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("summoner_hall_grade", new string[] { m_arrayContainer[i].openLevelID.ToString() }));
                    return;
                }
            }






        }
    }

    private void LeftArrowButtonEvent()
    {
        Vector3 vec = new Vector3(-5, 0, 0);
        // Called once per frame while the arrow is held, so the list scrolls 5 units per frame.
        MoveScrollViewItems(vec);
    }

    private void RightArrowButtonEvent()
    {
        Vector3 vec = new Vector3(5, 0, 0);
        MoveScrollViewItems(vec);
    }

    private void MoveScrollViewItems(Vector3 vec)
    {
        // Manual scrolling is blocked while SummonnerGuild.IsGuild() returns true.
        if (SummonnerGuild.IsGuild())
            return;

        m_wrapGird.transform.parent.GetComponent<UIScrollView>().MoveRelative(vec);
    }

    private void Update()
    {
        if (UICamera.IsPressed(m_btnLeftArrow.gameObject))
        {
            LeftArrowButtonEvent();
        }
        if (UICamera.IsPressed(m_btnRightArrow.gameObject))
        {
            RightArrowButtonEvent();
        }

        // The scroll view is disabled while SummonnerGuild.IsGuild() returns true and enabled
        // again once it returns false.
        if (SummonnerGuild.IsGuild())
        {
            m_scrollView.enabled = false;
        }
        else if (!m_scrollView.enabled)
        {
            m_scrollView.enabled = true;
        }
    }

    private void SetPositionEndLeft()
    {
        Vector3 vec = m_scrollView.transform.localPosition;
        float x = vec.x;
        float x1 = (int)x / 130;
        if (x1 % 1 != 0)
        {
            vec.x -= x1;
        }
    }
    private void SetPositionEndRight()
    {
        if (m_down_left)
        {
            return;
        }
        Vector3 vec = m_scrollView.transform.localPosition;
        float x = vec.x;
        float x1 = (int)x / 130;
        if (x1 % 1 != 0)
        {
            vec.x += x1;
        }
    }

    private void onStoppedMove()
    {
        Vector3 vec = m_scrollView.transform.localPosition;
        if (m_down_left)
        {
            float x = vec.x;
            float x1 = (int)x / 130;
            if (x1 % 1 != 0)
            {
                vec.x -= x1;
            }
        }

        if (m_down_right)
        {
            float x = vec.x;
            float x1 = (int)x / 130;
            if (x1 % 1 != 0)
            {
                vec.x += x1;
            }
        }
        SpringPanel.Begin(m_scrollView.gameObject, vec, 13f).strength = 8;

    }

}
