/*
 * One-shot QTE trigger per role, with a trigger chance shared by all roles. The static rate starts
 * from the configured QteRate, rises by QteAddRateOnWipeOut for each count passed to AddQteRate,
 * is capped at 1, and returns to QteRate after a QTE starts. IsCanTrigger tests hp against a
 * configured fraction of max hp. TriggerQteCall uses up the role's only chance, rolls the shared
 * rate unless the trigger is forced, and starts QteCreate.
 */
using UnityEngine;

/// <summary>
/// 第一次符合触发条件才会量化随机数，只会值随机一次，后续会跳过随机
///  qte触发使用回调处理
/// </summary>
public class QteTrigger
{
    public QteConfig.Info m_qteInfo;

    BaseRole m_role;
    bool m_isMustTrigger;
    bool m_isOnQtePlaying = false;
    bool m_canTrigger = true;

    public QteTrigger(BaseRole role, bool mustTrigger = false)
    {
        m_role = role;
        m_isMustTrigger = mustTrigger;

        m_canTrigger = true;
        m_isOnQtePlaying = false;       
    }
    /// <summary>
    /// A value of 0 or below means not yet set; it is filled from QteRate when first read or
    /// increased.
    /// </summary>
    static float s_curQteRate = 0;
    /// <summary>
    /// Example: QteRate 0.1, QteAddRateOnWipeOut 0.05 and cnt 3 give 0.25; the result never goes
    /// above 1.
    /// </summary>
    public static void AddQteRate(int cnt)
    {
        if (s_curQteRate <= 0)
            s_curQteRate = ConfigBattleLocal.instance.QteRate;

        for (int i = 0; i < cnt; i++)
        {
            s_curQteRate += ConfigBattleLocal.instance.QteAddRateOnWipeOut;
        }
        if (s_curQteRate > 1)
            s_curQteRate = 1;
    }
    public static void ResetQteRate()
    {
        s_curQteRate = ConfigBattleLocal.instance.QteRate;
    }
    public static float CurQteTriggerRate
    {
        get
        {
            if (s_curQteRate <= 0)
                s_curQteRate = ConfigBattleLocal.instance.QteRate;
            return s_curQteRate;
        }
    }

    /// <summary>
    /// qte播放进来这个是被触发过的对象，_isMustTrigger的对象是本次没有触发到，qte触发，后续再有代码调用_isMustTrigger，会被ck的必须触发机制触发
    /// </summary>
    /// <returns></returns>
    public bool TriggerQteCall()
    {
        if (!m_canTrigger)
            return false;

        // Cleared before the lookup and the roll, so a missing config, a failed roll or a
        // non-battle state still uses up this role's chance.
        m_canTrigger = false;

        this.m_qteInfo = MainThread.instance.config.qteConfig.GetAniInfo(m_role.prototype.id);
        if (this.m_qteInfo == null)
            return false;

        // The float Random.Range includes both ends, so a rate of 1 always passes.
        if (m_isMustTrigger || (!m_isMustTrigger && Random.Range(0f, 1f) <= CurQteTriggerRate))
        {
            if (LevelLogicManage.instance.IsBattleState() && m_role.afterCreateAndAlive)
            {
                // Preloads one random QTE id only on devices flagged isHight.
                if (DeviceType.isHight)
                    PackTool.PrefabLoad.Load(m_qteInfo.GetRand(), null, null, false, false);//预加载蜀哈特效

                QteCreate.Instance.PlayQte(m_role);

                ResetQteRate();
                m_isOnQtePlaying = true;
                return true;
            }
        }
        return false;
    }
    public bool IsCanTrigger(float hp)
    {
        // Example: QteTriggerHp 0.3 and max_hp 1000 allow a trigger only below 300 hp, and only
        // while the chance is unused.
        return m_canTrigger && ConfigBattleLocal.instance.QteTriggerHp * m_role.max_hp > hp;
    }
    public bool IsOnQtePlaying()
    {
        return m_isOnQtePlaying;
    }

}
