/*
 * One clickable team slot on the guild war map. UpdateData binds it to a GW.Local and sets its
 * scale, team count, bonus text, side (self or enemy), protect countdown, side effects, aura and
 * battling mark. A click does one of two things: while the map is in fire mode it requests a fire
 * on the slot, and otherwise it asks GuildWarMgr for the slot's info; the battle phase and the
 * protect state decide which clicks are ignored. The overlays come from GWBattleMap: a lazily
 * cloned EffectWinOrLost shared by the result, attack, aura and battling calls, a protect effect
 * clone, and one fire effect object reparented under whichever slot is the target. Both click
 * paths pass on the LocalData stored by UpdateData.
 */
using GW;
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;

public class GWBattleLocal : MonoBehaviour
{
    public enum BattleState
    {
        Normal,
        Protect,
        BattleEnd
    }
    public enum TeamState
    {
        Self,
        Enemy
    }
    [SerializeField]
    UILabel teamNum;//0/3

    [SerializeField]
    UILabel attribute;//加成属性

    [SerializeField]
    UILabel protect;

    #region 队伍标志
    [SerializeField]
    UIItemEx teamStateEx;//队伍状态
    public TeamState teamState
    {
        get { return (TeamState)teamStateEx.m_curState; }
        // The enum value is the UIItemEx state index, so Self must be state 0 and Enemy state 1.
        protected set { teamStateEx.SetState((int)value, true, true); }
    }
    #endregion
    #region 战斗状态
    [SerializeField]
    UIItemEx battleStateEx;//战斗状态
    public BattleState battleState
    {
        get { return (BattleState)battleStateEx.m_curState; }
        protected set { battleStateEx.SetState((int)value, true, true); }
    }
    #endregion
    /// <summary>
    /// Protect effect clone, created on the first PlayWinOrLost and kept for later calls.
    /// </summary>
    GameObject protectEffect;
    [SerializeField]
    Transform protectRoot;
    public void PlayWinOrLost(EffectWinOrLost.State state)
    {
        // The template is cloned lazily; CreateEffectWinOrLost returns null when the map or its
        // template is missing.
        if (winOrLostEffect == null)
        {
            winOrLostEffect = GWBattleMap.CreateEffectWinOrLost(this.transform);

        }
        winOrLostEffect.state = state;
        // Turning the object off and on makes its components run OnDisable and OnEnable again, so
        // enable-driven animations replay even when the effect was already visible.
        winOrLostEffect.gameObject.SetActive(false);
        winOrLostEffect.gameObject.SetActive(true);

        if (protectEffect == null)
        {
            protectEffect = GWBattleMap.CreateProtectEffect(protectRoot);
            if (protectEffect != null)
                protectEffect.SetActive(true);
        }
        battleState = BattleState.Protect;
        // The protect countdown here ends 60 seconds after the current server time.
        StartCoroutine(UpdateTime(ServerTimeSynch.GetServerTime() + new System.TimeSpan(0, 0, 60)));
    }
    [SerializeField]
    UnityEngine.GameObject selfEffect;
    [SerializeField]
    UnityEngine.GameObject enemyEffect;
    EffectWinOrLost winOrLostEffect;
    /// <summary>
    /// Only enemy slots can be fired on.
    /// </summary>
    bool isCanFire()
    {
        if (teamState == TeamState.Enemy)
        {
            return true;
        }
        return false;
    }
    [SerializeField]//是否为大光环
    bool isBigEffect;
    public void BeginAttAnim(string attack, string define, bool isWin)
    {
        if (winOrLostEffect == null)
        {
            winOrLostEffect = GWBattleMap.CreateEffectWinOrLost(this.transform);
        }
        winOrLostEffect.BeginAttAnim(attack, define, isWin);
    }
    /// <summary>
    /// Unscaled time of the last protect hint, so repeated clicks show that hint at most once every
    /// 2 seconds.
    /// </summary>
    float last_check_time = 0;
    void OnClickBtn()
    {
        // Fire mode counts as active while the map's isFire is set, and also during the frame in
        // which EndFire cleared it, so a click that arrives in the frame where the fire press
        // ended is still handled as a fire click. In fire mode the click never falls through to
        // the info request.
        if (GWBattleMap.instance.isFire || GWBattleMap.instance.lastFireTrameCount == Time.frameCount)
        {
            if (this.isFireing)
            {//已经开炮
                ClientCodeMessage.DefaultHint("guildwar_fire_1");
                return;
            }
            if (isCanFire())
            {//开炮
                Singleton<GuildWarMgr>.Instance.SendFireLocal(this.LocalData);
            }            
            else
            {//不能开炮
                ClientCodeMessage.DefaultHint("guildwar_fire_2");
                return;
            }
            return;//开炮中
        }
        else
        {
            // The phase comes from GuildWarMgr's battle data, not from the map's own state.
            // Outside fire mode the info request is sent in Prepare, and in Battling unless this
            // slot is BattleEnd or is an enemy under protect. Stop and Battled ignore the click.
            switch (Singleton<GuildWarMgr>.Instance.GetBattleData().state)
            {
                case GWBattleMap.State.Stop:
                    return;
                case GWBattleMap.State.Prepare:
                    //准备中
                    break;
                    
                case GWBattleMap.State.Battling://战斗中
                    if (battleState == BattleState.BattleEnd)//战斗结束
                    {
                        return;
                    }
                    if (teamState == TeamState.Enemy && battleState == BattleState.Protect)//敌方保护中
                    {
                       // Example: last_check_time starts at 0, so clicks at unscaled times 3.0,
                       // 4.0 and 5.5 show the hint at 3.0 and at 5.5 only.
                       if (Time.unscaledTime - last_check_time >= 2.0f)
                        {
                            last_check_time = Time.unscaledTime;
                            ClientCodeMessage.DefaultHint("guildwar_6");
                        }
                        return;
                    }
                    else
                    {//我方保护中 或没有保护
                    }
                    break;
                    
                case GWBattleMap.State.Battled:
                    return;//战斗结束 不起作用
            }
        }
        Singleton<GuildWarMgr>.Instance.GetTeamLocalInfo(this.LocalData);
    }
    void Awake()
    {
        // The slot's own GameObject becomes the click target, and a UIButton is added if none is
        // present. EventDelegate.Set replaces any existing onClick handlers with OnClickBtn.
        UIButton btn = UIHelper.GetOrAddComponent<UIButton>(gameObject);
            EventDelegate.Set(btn.onClick, OnClickBtn);
        btn.isAlterSprite = false;
    }
    UnityEngine.GameObject fireRoot;
    public bool isFireing
    {
        get
        {
            // One fire effect object is moved between slots, so this slot counts as firing only
            // while that object is active and still lies under this slot's transform.
            if (fireRoot == null || !fireRoot.activeSelf || !fireRoot.transform.IsChildOf(this.transform))
            {
                return false;
            }
            return true;
        }
    }
    public void BeginFire(UnityEngine.GameObject root)
    {
        // For an enemy slot, the given effect object is attached here. For any other slot the call
        // only hides an effect that was attached earlier.
        if (isCanFire())
        {
            if (isFireing)
            {
                return;//开炮中 不必重复开炮
            }
            var fxwidget = root.AddMissingComponent<UIFxRQWidget>();
            fxwidget.widget = this.GetComponent<UIWidget>();
           fxwidget.renderQueue = 1;
           
            fireRoot = root;
            // The effect is deactivated while it is reparented and reset to the slot's origin,
            // then activated again at its new place.
            root.SetActive(false);
            Transform tran = root.transform;
            tran.parent = this.transform;
            tran.localPosition = UnityEngine.Vector3.zero;
            tran.localRotation = UnityEngine.Quaternion.identity;
            tran.localScale = UnityEngine.Vector3.one;
            root.SetActive(true);

        }
        else if (fireRoot != null)
        {//隐藏开炮效果
            fireRoot.SetActive(false);
        }       
    }

    public void SetScale(float value)
    {
        // Uniform scale; UpdateData takes the value from the local's config scale.
        transform.localScale = Vector3.one * value;
    }
    public void SetAuraShow(bool isshow,EffectWinOrLost.AuraType type)
    {
        // Showing creates the effect clone if needed, but hiding never creates one, so a slot that
        // was never shown an overlay stays without a clone.
        if (isshow)
        {
            if (winOrLostEffect == null)
            {
                winOrLostEffect = GWBattleMap.CreateEffectWinOrLost(this.transform);
            }
            winOrLostEffect.SetAuraShow(true,type);
        }
        else
        {
            if(winOrLostEffect==null){
            return;            
            }
            winOrLostEffect.SetAuraShow(false, type);
        }       
    }
    /// <summary>
    /// Follows the same rule as SetAuraShow: the clone is created on show and the call is skipped
    /// on hide when no clone exists.
    /// </summary>
    public void SetBattling(bool ising)
    {
        if (ising)
        {
            if (winOrLostEffect == null)
            {
                winOrLostEffect = GWBattleMap.CreateEffectWinOrLost(this.transform);
            }
            winOrLostEffect.SetBattling(true);
        }
        else
        {
            if (winOrLostEffect == null)
            {
                return;
            }
            winOrLostEffect.SetBattling(false);
        }
    }

    /// <summary>
    /// Set by UpdateData; both click paths send it to GuildWarMgr.
    /// </summary>
    private GW.Local LocalData;
    bool isClick;
    public void UpdateData(GW.GWGuildBattleData data, GW.Local local)
    {
        LocalData = local;
        this.SetScale(local.config.scale);       
        // Stops any running protect countdown before a new one may start, so at most one
        // UpdateTime loop remains after each update.
        StopAllCoroutines();
        // Shows the current count over the total, for example 2 and 3 give "2/3".
        teamNum.text = string.Format("{0}/{1}",local.currentTotal,local.config.teamTotal);
        attribute.text = local.config.UnionAttInfo();
        if (local.currentSelf)
        {//自己
            teamState = TeamState.Self;
            if (isFireing)
            {//隐藏开炮效果
                // A slot that is now on one's own side hides any fire effect still attached under
                // it.
                fireRoot.SetActive(false);
            }       
        }
        else
        {//敌人
            teamState = TeamState.Enemy;
        }
        // A nonzero protect time is used only in the Battling phase; it is converted from Java
        // ticks to a DateTime for the countdown. Stop leaves battleState unchanged.
        if (local.protectTime != 0 && data.state == GWBattleMap.State.Battling)
        {
            battleState = BattleState.Protect;
            StartCoroutine(UpdateTime(UIHelper.JavaTicks2DateTime(local.protectTime)));
        }
        else
        {
            switch (data.state)
            {
                case GWBattleMap.State.Prepare:
                case GWBattleMap.State.Battling:
                    battleState = BattleState.Normal;
                    break;
                case GWBattleMap.State.Stop:
                    break;
                case GWBattleMap.State.Battled:
                    battleState = BattleState.BattleEnd;//显示战斗结束
                    break;
            }
        } 
        // The side effects show only during Battling: the self effect on own slots and the enemy
        // effect on enemy slots.
        if (selfEffect != null)
        {
            if (data.state == GWBattleMap.State.Battling && teamState == TeamState.Self)
            {
                selfEffect.SetActive(true);
            }
            else
            {
                selfEffect.SetActive(false);
            }
        }
        if (enemyEffect != null)
        {
            if (data.state == GWBattleMap.State.Battling && teamState == TeamState.Enemy)
            {
                enemyEffect.SetActive(true);
            }
            else
            {
                enemyEffect.SetActive(false);
            }
        }
        // The aura look depends on the slot side and on isBigEffect. The aura is shown only when
        // teamState agrees with local.isOwnerSelf, and then only if data.isSelfAura or
        // data.isEnemyAura is set; in the two mismatched cases it is hidden.
        if (teamState == TeamState.Self)
        {
            if (local.isOwnerSelf)
            {
                //自己的光环

                this.SetAuraShow(data.isSelfAura,isBigEffect? EffectWinOrLost.AuraType.SelfBig : EffectWinOrLost.AuraType.Self);
            }
            else
            {
                //隐藏光环
                this.SetAuraShow(false, isBigEffect ? EffectWinOrLost.AuraType.SelfBig : EffectWinOrLost.AuraType.Self);
            }
        }
        else
        {
            if (local.isOwnerSelf)
            {
                //隐藏光环
                this.SetAuraShow(false, isBigEffect ? EffectWinOrLost.AuraType.EnemyBig : EffectWinOrLost.AuraType.Enemy);
            }
            else
            {
                //敌方光环
                this.SetAuraShow(data.isEnemyAura, isBigEffect ? EffectWinOrLost.AuraType.EnemyBig : EffectWinOrLost.AuraType.Enemy);
            }
        }
        this.SetBattling(local.isBattling);
    }
    /// <summary>
    /// Refreshes the protect text once a second from server time. When the remaining span is zero
    /// or negative the slot is set back to Normal, again on each tick, and the loop keeps running
    /// until the coroutine is stopped. Example: 30 seconds before the end the label shows the
    /// formatted 30-second span.
    /// </summary>
    IEnumerator UpdateTime(System.DateTime edt)
    {
        while (true)
        {
         System.TimeSpan ts=   edt - ServerTimeSynch.GetServerTime();
         protect.text = StrUtil.GetStr("保护倒计时{0}", UIHelper.GetTimeInfo(ts));
            if (ts.Ticks <= 0)
            {
                battleState = BattleState.Normal;
            }
            yield return new WaitForSeconds(1f);
        }
    }
}
