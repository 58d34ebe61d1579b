/*
 * The guild war map panel. UpdatePanel takes a GWGuildBattleData, switches the UIItemEx phase
 * (Prepare, Stop, Battling or Battled), and fills the own and enemy team slots, the guild score
 * widgets, the countdown timers and the fire effect for that phase. While the panel is enabled, a
 * coroutine asks GuildWarMgr to reopen the battle panel every 10 seconds during Prepare and
 * Battling; the prepare timer makes the same request when it runs out. A static instance, set in
 * Awake and InitImp and cleared in OnDestroy, lets GWBattleLocal clone the protect and win-or-lost
 * templates and read the fire-mode state. Fire mode lasts from BeginFire until the next press
 * release.
 */
using GW;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using PackTool;
/// <summary>
/// 攻城战地图
/// </summary>
public class GWBattleMap : UIPanelBase
{
    /// <summary>
    /// The most recently set map. The static Create helpers return null while it is unset.
    /// </summary>
    public static GWBattleMap instance { get; protected set; }
    private void Awake()
    {
        instance = this;
    }
    private void OnDestroy()
    {
        instance = null;
    }
    [SerializeField]
    UIItemEx itemEx;
    /// <summary>
    /// The enum value is the itemEx state index; GWGuildBattleData.state uses the same enum, so
    /// UpdatePanel can copy it directly.
    /// </summary>
    public enum State//State_ItemEx
   {
        Prepare,
        Stop,
        Battling,
        Battled
    }
    public State state
    {
        get { return (State)itemEx.m_curState; }
        protected set { itemEx.SetState((int)value, true, true); }
    }
    [SerializeField]
    EffectWinOrLost winOrLostEffect;
    [SerializeField]
    GameObject protectEffect;
    /// <summary>
    /// Clones the hidden protect template under parent, applies the local scale and position saved
    /// in InitImp, and activates the clone. Returns null when there is no map or no template.
    /// </summary>
    static public GameObject CreateProtectEffect(Transform parent)
    {
        if (instance == null || instance.protectEffect == null)
        {
            return null;
        }
        var newObj =Object.Instantiate(instance.protectEffect) as GameObject;
        Transform tran = newObj.transform;
        tran.parent = parent;
        tran.localScale = instance.LocalScale;
        tran.localPosition = instance.LocalPosition;
        newObj.SetActive(true);
        return newObj;
    }
    static public EffectWinOrLost CreateEffectWinOrLost(Transform parent)
    {
        if (instance == null || instance.winOrLostEffect == null)
        {
            return null;
        }
        return instance.winOrLostEffect.Copy(parent);
    }
    /// <summary>
    /// Single fire effect instance, loaded and instantiated on first use, then moved from slot to
    /// slot through GWBattleLocal.BeginFire.
    /// </summary>
    GameObject fx_ui_ghz_zhisi;
    /// <summary>
    /// The protect template's local position and scale, captured in InitImp and applied to every
    /// protect clone.
    /// </summary>
    private Vector3 LocalPosition;
    private Vector3 LocalScale;

    public enum GuildLimit
    {
        Header,//会长
        Member//成员
    }
    #region 公会限制
    [SerializeField]
    GuildAnim guildAnim;
    [SerializeField]
    GWOgreLocal selfOgreLocal;
    [SerializeField]
    GWOgreLocal enemyOgreLocal;
    [SerializeField]
    UIItemEx guildState;//公会限制 根据状态控制是否会长
    public GuildLimit guildLimit
    {
        get { return (GuildLimit)guildState.m_curState; }
        protected set { guildState.SetState((int)value, true, true); }
    }
    #endregion

    [SerializeField]
    GameObject managerBtn;
    #region 队伍数据
    [SerializeField]
    GWBattleLocal[] SelfLocalItems;
    [SerializeField]
    GWBattleLocal[] EnemyLocalItems;

    [SerializeField]
    GWGuildBattle SelfBattle;
    [SerializeField]
    GWGuildBattle EnemyBattle;
    #endregion
    #region 战斗数据
    GW.GWGuildBattleData BattleData;
    [SerializeField]
    UILabel PrepareTime;
    [SerializeField]
    GWStopState StopState;
    [SerializeField]
    UILabel BattleingTimeEnd;
    #endregion
    /// <summary>
    /// Index into the enemyIsEmpty states: Empty=0 when the enemy guild id is 0, and NoEmpty=1
    /// otherwise.
    /// </summary>
    private enum EnemyEmpty
    {
        Empty,
        NoEmpty
    }
    [SerializeField]
    UIItemEx enemyIsEmpty;//敌方是否为空
    protected void OnEnable()
    {
        StartCoroutine(UpdateDataByTime());
    }
    /// <summary>
    /// Waits 1 second, then polls every 10 seconds while the panel is enabled. Unity stops the
    /// coroutine when the object is disabled, and OnEnable starts a new one.
    /// </summary>
    IEnumerator UpdateDataByTime()
    {
        yield return new WaitForSeconds(1f);
        while (true)
        {
            switch (state)
            {
                case State.Prepare:
                case State.Battling:
                    Singleton<GuildWarMgr>.Instance.OnOpenBattlePanel();
                    break;
            }
            yield return new WaitForSeconds(10f);
        }
    }
    /// <summary>
    /// Both templates are hidden so only their clones appear. The protect template's local
    /// transform is read here for use by CreateProtectEffect.
    /// </summary>
    protected override void InitImp(MainThread thread, object parms)
    {
        instance = this;
        shouldHideMainCam = false;
        guildAnim.Init(this);
        if (protectEffect != null)
        {
            protectEffect.gameObject.SetActive(false);
            LocalPosition = protectEffect.transform.localPosition;
            LocalScale = protectEffect.transform.localScale;
        }
        if (winOrLostEffect != null)
        {
            winOrLostEffect.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Shows the own guild card from the data block of the current phase, and nothing in Stop. It
    /// reads BattleData, which UpdatePanel sets.
    /// </summary>
    public void OnShowSelfGuild()
    {
        switch (state)
        {
            case State.Battled:
                guildAnim.UpdateData(BattleData.battled.self);
                break;
            case State.Battling:
                guildAnim.UpdateData(BattleData.battling.self);
                break;
            case State.Prepare:
                guildAnim.UpdateData(BattleData.prepare.self);
                break;
        }
    }
    public void OnShowEnemyGuild()
    {
        switch (state)
        {
            case State.Battled:
                guildAnim.UpdateData(BattleData.battled.enemy);
                break;
            case State.Battling:
                guildAnim.UpdateData(BattleData.battling.enemy);
                break;
            case State.Prepare:
                guildAnim.UpdateData(BattleData.prepare.enemy);
                break;
        }
    }
    /// <summary>
    /// UIFxRQWidget objects hidden by OnCloseAni, kept so OnClosePanel can turn them back on.
    /// </summary>
    List<UIFxRQWidget> fxWidgets = new List<UIFxRQWidget>();
    public override void OnClosePanel()
    {
        base.OnClosePanel();
        for (int i = 0; i < fxWidgets.Count; i++)
        {
            if (fxWidgets[i] != null)
            {
                fxWidgets[i].gameObject.SetActive(true);
            }
        }
        fxWidgets.Clear();
    }
    /// <summary>
    /// Only active UIFxRQWidget children are collected, because includeInactive is false, and their
    /// objects are hidden while the close animation plays. OnClosePanel reactivates them.
    /// </summary>
    public override void OnCloseAni()
    {
        base.OnCloseAni();
        fxWidgets.Clear();
        gameObject.GetComponentsInChildren<UIFxRQWidget>(false, fxWidgets);
        for (int i = 0; i < fxWidgets.Count; i++)
        {
            fxWidgets[i].gameObject.SetActive(false);
        }
    }
    public override void ClosePanel()
    {
        base.ClosePanel();
    }
    public override void OnOpenAni()
    {
    }
    public void OnClickFireBtn()
    {
        BeginFire();
    }
    /// <summary>
    /// A press release anywhere, reported through UICamera.onPress, ends fire mode.
    /// </summary>
    void OnFirePress(GameObject go, bool state)
    {
        if (!state)
        {
            EndFire();
        }
    }

    [System.NonSerialized]
    public bool isFire;//正在鼠标点击
    /// <summary>
    /// The isFire check keeps a second call from subscribing OnFirePress twice. Fire mode also
    /// cannot start while the chat info fire state is CD.
    /// </summary>
    public void BeginFire()
    {
        if (isFire || GWChatInfo.instance.fireState == GWChatInfo.FireState.CD)
        {
            return;
        }
        isFire = true;
        UICamera.onPress += OnFirePress;
        GWChatInfo.instance.fireState = GWChatInfo.FireState.Ing;
        
    }
    /// <summary>
    /// The frame of leaving fire mode is recorded so GWBattleLocal still treats a click in that
    /// same frame as a fire click.
    /// </summary>
    public void EndFire()
    {
        if (!isFire)
        {
            return;
        }
        UICamera.onPress -= OnFirePress;
        GWChatInfo.instance.fireState = GWChatInfo.FireState.Normal;
        isFire = false;       
        lastFireTrameCount=Time.frameCount;
    }
    [System.NonSerialized]
    public int lastFireTrameCount=-1;
    public void PlayAnimByLocalTeamWin(GW.Local local, string self, string enemy, bool isWin)
    {
        GWBattleLocal localItem = Get(local);
        if (localItem != null)
        {
            localItem.BeginAttAnim(self, enemy, isWin);
        }
    }

    /// <summary>
    /// Chooses the own or enemy slot array by local.isOwnerSelf and maps the 1-based local id to an
    /// index. For example id 3 gives slot 2, while id 0 or an id above the array length gives null.
    /// </summary>
    GWBattleLocal Get(GW.Local local)
    {
        GWBattleLocal[] localitems = SelfLocalItems;
        if (!local.isOwnerSelf)
        {
            localitems = EnemyLocalItems;
        }
        int index = local.id - 1;
        if (index < 0 || localitems.Length <= index)
        {
            return null;
        }
        return localitems[index];
    }
    /// <summary>
    /// Has effect only in Battling with data loaded. It animates each side to its per-minute score
    /// plus the given offset; for example an own scoreByMin of 12 with self 3 animates to 15.
    /// </summary>
    public void AddOrSubUpdateScore(int self, int enemy)
    {
        if (BattleData == null || BattleData.state != GWBattleMap.State.Battling)
        {
            return;
        }
        SelfBattle.PlayAnim(-1, BattleData.battling.self.scoreByMin + self);
        EnemyBattle.PlayAnim(-1, BattleData.battling.enemy.scoreByMin + enemy);
    }    
    /// <summary>
    /// The slot is refreshed first because UpdateData stops its coroutines. PlayWinOrLost then
    /// starts its 60-second protect countdown afterwards, so that countdown survives.
    /// </summary>
    public void LocalWinOrLost(GW.GWGuildBattleData data, GW.Local local, EffectWinOrLost.State state)
    {
        GWBattleLocal localItem = Get(local);
        if (localItem != null)
        {
            localItem.UpdateData(data, local);
            localItem.PlayWinOrLost(state);
        }
    }
    //敌方空空如也
    EnemyEmpty enemyEmpty
    {
        get { return (EnemyEmpty)enemyIsEmpty.m_curState; }
        set { enemyIsEmpty.SetState((int)value, true, true); }
    }
    /// <summary>
    /// Takes any guild's data. UpdateData applies SetDepth(0) only when a PanelDepth already
    /// exists; SetDepth(101) then creates one if it is missing.
    /// </summary>
    public void ShowGuildInfo(GW.GuildData data)
    {
        guildAnim.UpdateData(data);
        guildAnim.SetDepth(101);
    }
    /// <summary>
    /// 战绩
    /// </summary>
    public void OnOpenBattleState()
    {
        Singleton<GuildWarMgr>.Instance.GetGuildWarBattleInfo();
    }
    /// <summary>
    /// 进度
    /// </summary>
    public void OnOpenBattleProgress()
    {
        Singleton<GuildWarMgr>.Instance.SendProgressTime();
    }
    /// <summary>
    /// 排行
    /// </summary>
    public void OnOpenBattleRanking()
    {
        UIPanelBase.Show<GWRankingInfo>();
    }
    /// <summary>
    /// 参战
    /// </summary>
    public void OnOpenBattleMgr()
    {
        // Reads BattleData, so UpdatePanel must have run first.
        UIPanelBase.Show<GWJoinBattleLimit>(BattleData.limitBattle);
    }
    public void OnOpenStore()
    {//商城
        UIDuiHuanPanel.Open(ShopCode.GuildWar);
    }

    public override void UpdatePanel(object parms)
    {
        // The guild card is hidden on every update, even when parms is null and nothing else
        // changes.
        guildAnim.root.SetActive(false);
        if (parms == null)
        {
            return;
        }
        // parms is expected to be a GWGuildBattleData. Its phase is copied into state before the
        // switch, so the switch follows the data's phase.
        GW.GWGuildBattleData data = parms as GW.GWGuildBattleData;
        BattleData = data;
        guildLimit = data.isHeader ? GuildLimit.Header : GuildLimit.Member;//设置是否为会长
        state = data.state;
        switch (state)
        {
            case State.Prepare:
                if (fx_ui_ghz_zhisi != null)
                {
                    fx_ui_ghz_zhisi.SetActive(false);
                }
                // Prepare fills only the own slots; the enemy slots keep whatever data they had
                // before.
                SetLocalDataList(data, SelfLocalItems, data.prepare.selfList);//o 0到8 1到9

                SelfBattle.UpdateData(data, data.prepare.self);

                EnemyBattle.UpdateData(data, data.prepare.enemy);

                enemyEmpty = data.prepare.enemy.id == 0 ? EnemyEmpty.Empty : EnemyEmpty.NoEmpty;
                state = State.Prepare;
                {
                    // Existing timers on the label's object are stopped, so only this countdown
                    // runs. It ticks every second for int.MaxValue repeats and receives the
                    // prepare end time, converted from Java ticks, as its argument. At zero it
                    // stops and requests the panel from GuildWarMgr again instead of writing the
                    // text.
                    MonoTimer mt = MonoTimer.Get(PrepareTime.cachedGameObject);
                    mt.StopAllTimer();
                    mt.register_timer(1f, int.MaxValue, (p) =>
                    {
                        System.DateTime dt = (System.DateTime)p;
                        System.TimeSpan ts = dt - ServerTimeSynch.GetServerTime();
                        if (ts.Ticks <= 0)
                        {
                            if (mt != null)
                            { mt.StopAllTimer(); }
                            Singleton<GuildWarMgr>.Instance.OnOpenBattlePanel();
                        }
                        else
                        {
                            PrepareTime.text = UIHelper.GetTimeInfo(ts);
                        }
                    }, UIHelper.JavaTicks2DateTime(data.prepare.endtime));
                }
                // In Prepare only non-headers lose the manager button; in Battling it is hidden
                // for everyone.
                if (managerBtn != null && !data.isHeader)
                {
                    managerBtn.SetActive(false);
                }
                break;
            case State.Stop:
                StopState.UpdateData(data);
                if (fx_ui_ghz_zhisi != null)
                {
                    fx_ui_ghz_zhisi.SetActive(false);
                }
                break;
            case State.Battling:

                SetLocalDataList(data, SelfLocalItems, data.battling.selfList);//o 0到8 1到9
                SetLocalDataList(data, EnemyLocalItems, data.battling.enemyList);
                //更新分值
         data.battling.GetScoreByMin(out data.battling.self.scoreByMin, out data.battling.enemy.scoreByMin);
                SelfBattle.UpdateData(data, data.battling.self);
                EnemyBattle.UpdateData(data, data.battling.enemy);
                enemyEmpty = data.battling.enemy.id == 0 ? EnemyEmpty.Empty : EnemyEmpty.NoEmpty;
                {
                    MonoTimer mt = MonoTimer.Get(BattleingTimeEnd.cachedGameObject);
                    mt.StopAllTimer();
                    // The callback is invoked once right away so the label is filled before the
                    // first tick. On the tick that reaches zero it stops the timer but still
                    // writes that last span, which is zero or negative.
                    TimerMgr.TimerFun callback = (p) =>
                    {
                        System.DateTime endTime = (System.DateTime)p;
                        System.TimeSpan ts = endTime - ServerTimeSynch.GetServerTime();
                        if (ts.Ticks <= 0)
                        {
                            if (mt != null)
                            { mt.StopAllTimer(); }
                        }
                        BattleingTimeEnd.text = UIHelper.GetTimeInfoFormat(ts);
                    };
                    var dt = UIHelper.JavaTicks2DateTime(data.battling.endtime);
                    callback(dt);
                    mt.register_timer(1f, int.MaxValue, callback, dt);
                }

                // Moves the shared fire effect to the slot named by fireLocal.
                ShowFireLocal(data.battling.fireLocal);

                GWChatInfo.instance.SetOpenFire(data.isHeader);

                if (managerBtn != null)
                {
                    managerBtn.SetActive(false);
                }
                break;
            case State.Battled:
                if (fx_ui_ghz_zhisi != null)
                {
                    fx_ui_ghz_zhisi.SetActive(false);
                }
                SetLocalDataList(data, SelfLocalItems, data.battled.selfList);//o 0到8 1到9
                SetLocalDataList(data, EnemyLocalItems, data.battled.enemyList);
                SelfBattle.UpdateData(data, data.battled.self);
                EnemyBattle.UpdateData(data, data.battled.enemy);
                enemyEmpty = data.battled.enemy.id == 0 ? EnemyEmpty.Empty : EnemyEmpty.NoEmpty;
                state = State.Battled;
                break;
        }
    }
    /// <summary>
    /// When fireLocal maps to no slot, the shared effect is hidden. Otherwise the effect is loaded
    /// once through PrefabLoad, with the slot passed as the callback argument, or the existing
    /// instance is reused directly.
    /// </summary>
    public void ShowFireLocal(GW.Local local)
    {
        GWBattleLocal localItem =Get(local);
        if (localItem == null)
        {
            if (fx_ui_ghz_zhisi != null)
            {
                fx_ui_ghz_zhisi.SetActive(false);
            }           
        }
        else
        {
            if (fx_ui_ghz_zhisi == null)
            {
                PrefabLoad.Load("fx_ui_ghz_zhisi", new PackTool.ResourcesEnd<GameObject>(OnLoad_fx_ui_ghz_zhisi), localItem);
            }
            else
            {
                OnLoad_fx_ui_ghz_zhisi(null, localItem);
            }
        }
    }
    /// <summary>
    /// On the first load the prefab is deactivated before cloning, so the clone starts inactive and
    /// BeginFire activates it after reparenting. Later calls pass null for go and only reuse the
    /// existing clone.
    /// </summary>
    void OnLoad_fx_ui_ghz_zhisi(GameObject go, object p)
    {
        if (fx_ui_ghz_zhisi == null)
        {
            go.SetActive(false);
            fx_ui_ghz_zhisi = Instantiate(go) as GameObject;
        }
        GWBattleLocal gwli = p as GWBattleLocal;
        gwli.BeginFire(fx_ui_ghz_zhisi);
    }
    /// <summary>
    /// Fills slot i with the local stored under key i+1, for the first min(slot count, data count)
    /// slots; a missing key is logged and that slot is left unchanged. Example: 9 slots and keys 1,
    /// 2 and 4 give min 3, so slots 0 and 1 are filled, key 3 is logged, and key 4 is never read.
    /// </summary>
    private static void SetLocalDataList(GW.GWGuildBattleData data, GWBattleLocal[] items, SortedDictionary<int, GW.Local> datas)
    {
        var min = Mathf.Min(items.Length, datas.Count);
        GW.Local d = null;
        for (int i = 0; i < min; i++)
        {
            if (datas.TryGetValue(i + 1, out d))//1到9
            {
                items[i].UpdateData(data, d);
            }
            else
            {
                 Debuger.ErrorLog("SetLocalDataList localid:{0} not find!",i+1);
            }
        }
    }
    //--------公会信息
    [System.Serializable]
    class GuildAnim
    {
        /// <summary>
        /// Guild info card. UpdateData fills it and shows it by playing the tweener in reverse, and
        /// Close plays it forward and hides root when the tween finishes, so the forward direction
        /// is the hiding animation.
        /// </summary>
        public UITweener tweener;
        public GameObject root;
        public GameObject collider;
        public UILabel guildname;
        public UILabel headername;
        public UILabel level;
        public PanelDepth panelDepth;
        public void Init(UIPanelBase panel)
        {
          
            root.transform.localScale = Vector3.one;
            root.SetActive(true);
            // A click on the collider closes the card.
            UIEventListener.Get(collider).onClick =
                (go) =>
                {
                    Close();
                   
                };
        }
        public void UpdateData(GW.GuildData data)
        {
            root.transform.localScale = Vector3.one;
            root.SetActive(true);
            guildname.text = StrUtil.GetStr("{0}(ID:{1})", data.name, SummonerDBID.GetDbidForShow(data.id));
            headername.text = StrUtil.GetStr("会长:{0}", data.headerName);
            level.text = StrUtil.GetStr("等级:{0}", data.level);
            // Clears the finish callback that Close set, so the reverse play does not deactivate
            // the card when it ends.
            tweener.SetOnFinished(null);
            tweener.PlayReverse();
            if (panelDepth != null)
            {//设置成最前面
                SetDepth(0);
            }
        }
        public void SetDepth(int depth)
        {
            if (panelDepth == null)
            {
                // PanelDepth is created on the first SetDepth from the root's default depths.
                panelDepth = new PanelDepth();
                panelDepth.InitDefaultDepth(root);
            }
            panelDepth.AddDepth(depth);
        }
        public void Close()
        {
          
            tweener.SetOnFinished(delegate { root.SetActive(false); });
            tweener.PlayForward();
        }
    }
}
