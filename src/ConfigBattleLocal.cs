/*
 * Holds battle tuning values on a static instance that is itself the ConfigLoad for
 * LocalBattleConfig.csv, so Init loads the file into the instance and then copies keys into its
 * fields. Fields read with GetFloatValue become 0 when their key is missing or not a number,
 * replacing any initializer. Fields read with a TryGet method fall back to the default passed in
 * that call. Init also writes static fields of HeroMobaController, InputHelp and RoleInputTouch,
 * which keep their own values until Init runs.
 */
using UnityEngine;

public class ConfigBattleLocal : ConfigLoad {
    public static ConfigBattleLocal instance = new ConfigBattleLocal();
    public static void Init()
    {
        instance.Load("Data/Config/LocalBattleConfig.csv");
        instance.heroFollowMinDistance = instance.GetFloatValue("heroFollowMinDistance");
        instance.heroFollowMaxDistance = instance.GetFloatValue("heroFollowMaxDistance");
        instance.heroFollowMaxBattleDistance = instance.GetFloatValue("heroFollowMaxBattleDistance");
        instance.heroFollowAutoBattleDistance = instance.GetFloatValue("heroFollowAutoBattleDistance");
        instance.QtePowerMax = instance.GetFloatValue("QtePowerMax");
        instance.QtePowerMin = instance.GetFloatValue("QtePowerMin");
        instance.QtePowerInterval = instance.GetFloatValue("QtePowerInterval");
        instance.QteMinDistance = instance.GetFloatValue("QteMinDistance");
        instance.QteInputTime = instance.GetFloatValue("QteInputTime");
        instance.QteTriggerHp = instance.GetFloatValue("QteTriggerHp");
        instance.QteRate = instance.GetFloatValue("QteRate");
        instance.QteAddRateOnWipeOut = instance.GetFloatValue("QteAddRateOnWipeOut");
        // If the file lacks this key, ChangeHeroCD ends as 0, not its initializer 30; the same
        // holds for AIUseSkillMaxCD (5) and MinWanderDistance (6).
        instance.ChangeHeroCD = instance.GetFloatValue("ChangeHeroCD");
        instance.AIUseSkillMinCD = instance.GetFloatValue("AIUseSkillMinCD");
        instance.AIUseSkillMaxCD = instance.GetFloatValue("AIUseSkillMaxCD");
        instance.MinWanderDistance = instance.GetFloatValue("MinWanderDistance");
        // The four drop values and LevelWinWaitTime each fall back to 0.9 when missing or not a
        // number, whatever their field initializers are.
        instance.TryGetFloatValue("RoleDropGoldFix", out instance.RoleDropGoldFix, 0.9f);
        instance.TryGetFloatValue("RoleDropPickUpDistance", out instance.RoleDropPickUpDistance, 0.9f);
        instance.TryGetFloatValue("RoleDropMinForce", out instance.RoleDropMinForce, 0.9f);
        instance.TryGetFloatValue("RoleDropMaxForce", out instance.RoleDropMaxForce, 0.9f);
        instance.TryGetFloatValue("LevelWinWaitTime", out instance.LevelWinWaitTime, 0.9f);
        // NeedRotateAngle is configured in degrees but stored as its cosine: 60 becomes about 0.5
        // and 90 about 0, while a missing key, read as 0 degrees, gives 1.
        float temp = instance.GetFloatValue("NeedRotateAngle");
        instance.NeedRotateAngle =Mathf.Cos(temp / 180 * 3.1415925f);
        instance.TryGetFloatValue("AfterBattleFindEnemyDistance", out instance.AfterBattleFindEnemyDistance, 16f);
        instance.TryGetFloatValue("AfterBattleFindEnemyTime", out instance.AfterBattleFindEnemyTime, 1f);
        instance.TryGetFloatValue("SkillPrepareTime", out instance.SkillPrepareTime, 2f);
        instance.TryGetFloatValue("SkillPrepareCameraSpeed", out instance.SkillPrepareCameraSpeed, 4f);
        // A missing key leaves the fallback 0.8 here, not the field initializer 0.9.
        instance.TryGetFloatValue("SkillPrepareCameraDistanceMul", out instance.SkillPrepareCameraDistanceMul, 0.8f);
        // A missing MainCityMoveSpeed leaves 1, not the initializer 1.3.
        instance.TryGetFloatValue("MainCityMoveSpeed", out instance.MainCityMoveSpeed, 1f);
        instance.TryGetFloatValue("ArenaDuosanRate", out instance.ArenaDuosanRate, 0.6f);
        instance.TryGetFloatValue("ArenaDuosanTimeMinInterval", out instance.ArenaDuosanTimeMinInterval, 4f);
        instance.TryGetFloatValue("ArenaDuosanTimeMaxInterval", out instance.ArenaDuosanTimeMaxInterval, 6f);
        instance.TryGetFloatValue("ArenaChangeRoleRate", out instance.ArenaChangeRoleRate, 0.5f);
        instance.TryGetFloatValue("ArenaChangeRoleMinInterval", out instance.ArenaChangeRoleMinInterval, 4f);
        instance.TryGetFloatValue("ArenaChangeRoleMaxInterval", out instance.ArenaChangeRoleMaxInterval, 6f);
        instance.TryGetFloatValue("ChangeMpLeaveBattleTime", out instance.ChangeMpLeaveBattleTime, 3f);
        instance.TryGetFloatValue("ChangeMpLeaveBattleSpeed", out instance.ChangeMpLeaveBattleSpeed, 3f);
        instance.TryGetFloatValue("LoadSceneTipChangeTime", out instance.LoadSceneTipChangeTime, 1000f);
        instance.TryGetFloatValue("HedgeFleeTriggerRate", out instance.HedgeFleeTriggerRate, 0.5f);
        instance.TryGetFloatValue("HedgeFleeClampTime", out instance.HedgeFleeClampTime, 2f);
        instance.TryGetFloatValue("HedgeFleeClosedDistance", out instance.HedgeFleeClosedDistance, 3f);
        instance.TryGetFloatValue("RoleLongAttackDistance", out instance.RoleLongAttackDistance, 8f);
        instance.TryGetFloatValue("CloseAttackRoleTriggerHp", out instance.CloseAttackRoleTriggerHp, 0.3f);
        instance.TryGetFloatValue("AttributeSkillWingInterval", out instance.AttributeSkillWingInterval, 10f);
        instance.TryGetFloatValue("AttributeSkillFireInterval", out instance.AttributeSkillFireInterval, 10f);
        instance.TryGetFloatValue("AttributeSkillThunderInterval", out instance.AttributeSkillThunderInterval, 10f);
        instance.TryGetFloatValue("AttributeSkillIceInterval", out instance.AttributeSkillIceInterval, 10f);
        instance.TryGetFloatValue("AttributeSkillDamageFix", out instance.AttributeSkillDamageFix, 0.8f);
        // TryGetStrValue treats an empty cell like a missing key, so each skill ID then takes the
        // fallback string given in its call.
        instance.TryGetStrValue("AttributeSkillWingID", out instance.AttributeSkillWingID, "yingxiong_lulu_01");
        instance.TryGetStrValue("AttributeSkillFireID", out instance.AttributeSkillFireID, "yingxiong_lulu_01");
        instance.TryGetStrValue("AttributeSkillThunderID", out instance.AttributeSkillThunderID, "yingxiong_lulu_01");
        instance.TryGetStrValue("AttributeSkillIceID", out instance.AttributeSkillIceID, "yingxiong_lulu_01");
        instance.TryGetFloatValue("JoystickAttackAngle", out instance.JoystickAttackAngle, 45f);
        instance.TryGetFloatValue("JoystickAttackDistance", out instance.JoystickAttackDistance, 6f);
        instance.TryGetFloatValue("FirstJudgeAngle", out instance.FirstJudgeAngle, 30f);
        // If the key is missing or not an integer, the field ends as 1.
        if (!instance.TryGetIntValue("mainCityUseRolePool", out instance.mainCityUseRolePool, 1))
        {
            instance.mainCityUseRolePool = 1;
        }
        // Writes straight into the static HeroMobaController.TowerAttackMul, with 1.5 as the
        // fallback.
        instance.TryGetFloatValue("MobaTowerAttackMul", out HeroMobaController.TowerAttackMul, 1.5f);
        int activeTouchForce = 1;
        // A value of 1 turns IsActiveTouchForce on, and so does a missing or non-integer value
        // through the fallback 1; any other integer, including 0, turns it off.
        instance.TryGetIntValue("IsActiveTouchForce", out activeTouchForce, 1);
        if (activeTouchForce == 1)
        {
            InputHelp.IsActiveTouchForce = true;
        }
        else
        {
            InputHelp.IsActiveTouchForce = false; 
        }
        // The force-touch thresholds go straight into RoleInputTouch statics, falling back to 0.5
        // for Android and 1 for iOS.
        instance.TryGetFloatValue("AndroidForceTouchValue", out RoleInputTouch.AndroidForceTouchValue, 0.5f);
        instance.TryGetFloatValue("IosForceTouchValue", out RoleInputTouch.IosForceTouchValue, 1f);
    }
    /// <summary>
    /// 靠近英雄进行跟随的距离
    /// </summary>
    public float heroFollowMinDistance;
    /// <summary>
    /// Read with GetFloatValue, so it is 0 when the key is missing.
    /// </summary>
    public float heroFollowMaxDistance;
    /// <summary>
    /// 英雄进行挑战时候，跟随者进行攻击的距离
    /// </summary>
    public float heroFollowAutoBattleDistance;
    /// <summary>
    /// 英雄需要跟随进来的时候，跟随者需要走到的距离
    /// </summary>
    public float heroFollowMaxBattleDistance;
	//qte使用战斗过程中在一次挑战时候的，整合进组队
    /// <summary>
    /// 小于这个距离，qte攻击将被眩晕
    /// </summary>
    public float QtePowerMax;
	/// <summary>
	/// QtePowerMin and QtePowerInterval both come from GetFloatValue, so each is 0 when its key is
	/// missing.
	/// </summary>
	public float QtePowerMin;
	public float QtePowerInterval;
	/// <summary>
	/// 小于这个距离才能必杀
	/// </summary>
	public float QteMinDistance;
	/// <summary>
	/// 攻击qte需要触发必杀指令(必杀技)距离敌人再远这个时间
	/// </summary>
	public float QteInputTime;
	/// <summary>
	/// 血量小于这个百分比时将出现必杀技按钮
	/// </summary>
	public float QteTriggerHp;
    /// <summary>
    /// 做伙伴时出现必杀的概率
    /// </summary>
    public float QteRate;
    /// <summary>
    /// 只剩一个英雄时的概率提升值
    /// </summary>
    public float QteAddRateOnWipeOut;
    /// <summary>
    /// 切换英雄的cd
    /// </summary>
    public float ChangeHeroCD = 30f;
    /// <summary>
    /// ai使用技能的最大cd
    /// </summary>
    public float AIUseSkillMinCD;
    /// <summary>
    /// Paired with AIUseSkillMinCD; Init replaces the initializer 5 with the loaded value, or with
    /// 0 if the key is missing.
    /// </summary>
    public float AIUseSkillMaxCD= 5f;
    /// <summary>
    /// 需要强制当队长的距离
    /// </summary>
    public float MinWanderDistance = 6f;
    /// <summary>
    /// 掉落金币修正
    /// </summary>
    public float RoleDropGoldFix = 0.9f;
    /// <summary>
    /// 反转角度
    /// </summary>
    public float NeedRotateAngle;
    /// <summary>
    /// 道具拾取半径
    /// </summary>
    public float RoleDropPickUpDistance;
    /// <summary>
    /// 道具最小掉落力
    /// </summary>
    public float RoleDropMinForce;
    /// <summary>
    /// 道具最大掉落力
    /// </summary>
    public float RoleDropMaxForce;
    /// <summary>
    /// 胜利之后的等待时间；让镜头有点停留的时间
    /// </summary>
    public float LevelWinWaitTime;
    /// <summary>
    /// 战斗结束后离开最短距离继续查找TA
    /// </summary>
    public float AfterBattleFindEnemyDistance = 16f;
    /// <summary>
    /// 战斗结束后多久继续查找TA
    /// </summary>
    public float AfterBattleFindEnemyTime = 1f;
    /// <summary>
    /// 战斗前的等待时间
    /// </summary>
    public float SkillPrepareTime = 2f;
    /// <summary>
    /// 镜头拉回的速度
    /// </summary>
    public float SkillPrepareCameraSpeed = 4f;
    /// <summary>
    /// 镜头拉回的距离系数
    /// </summary>
    public float SkillPrepareCameraDistanceMul = 0.9f;
    /// <summary>
    /// 主城中角色移动速度的倍率
    /// </summary>
    public float MainCityMoveSpeed = 1.3f;
    /// <summary>
    /// 锁浮空目标概率
    /// </summary>
    public float ArenaDuosanRate ;
    /// <summary>
    /// 最小二连锁浮空间隔
    /// </summary>
    public float ArenaDuosanTimeMinInterval ;
    /// <summary>
    /// Upper bound paired with ArenaDuosanTimeMinInterval; it falls back to 6, while the minimum
    /// falls back to 4.
    /// </summary>
    public float ArenaDuosanTimeMaxInterval ;
    /// <summary>
    /// 切换英雄概率
    /// </summary>
    public float ArenaChangeRoleRate ;
    /// <summary>
    /// 切换英雄cd
    /// </summary>
    public float ArenaChangeRoleMinInterval ;
    /// <summary>
    /// Upper bound paired with ArenaChangeRoleMinInterval; the fallbacks are 4 for the minimum and
    /// 6 for this field.
    /// </summary>
    public float ArenaChangeRoleMaxInterval ;
    /// <summary>
    /// 后退时间，后退速度
    /// </summary>
    public float ChangeMpLeaveBattleTime ;
    /// <summary>
    /// Read alongside ChangeMpLeaveBattleTime; both fall back to 3.
    /// </summary>
    public float ChangeMpLeaveBattleSpeed ;
    /// <summary>
    /// 换场景提示间隔
    /// </summary>
    public float LoadSceneTipChangeTime ;
    /// <summary>
    /// 滚轴躲避触发失败的概率
    /// </summary>
    public float HedgeFleeTriggerRate = 0.5f;
    /// <summary>
    /// 滚轴落地后停留时间
    /// </summary>
    public float HedgeFleeClampTime = 2f;
    /// <summary>
    /// 滚轴落地后距离敌人改需求释放技能的最近距离
    /// </summary>
    public float HedgeFleeClosedDistance = 3f;
    /// <summary>
    /// 使用远程攻击时候距离
    /// </summary>
    public float RoleLongAttackDistance = 8f;
    /// <summary>
    /// Falls back to 0.3, the same value as its initializer.
    /// </summary>
    public float CloseAttackRoleTriggerHp = 0.3f;
    /// <summary>
    /// 属性技能连击间隔
    /// </summary>
    public float AttributeSkillWingInterval ;
    /// <summary>
    /// The four interval fields each fall back to 10 in Init, and AttributeSkillDamageFix falls
    /// back to 0.8.
    /// </summary>
    public float AttributeSkillFireInterval ;
    public float AttributeSkillThunderInterval ;
    public float AttributeSkillIceInterval ;
    public float AttributeSkillDamageFix ;
    public string AttributeSkillWingID ;
    public string AttributeSkillFireID ;
    public string AttributeSkillThunderID ;
    public string AttributeSkillIceID ;
    /// <summary>
    /// 仿野高手机攻击角度
    /// </summary>
    public float JoystickAttackAngle ;
    /// <summary>
    /// 仿野高手机攻击距离
    /// </summary>
    public float JoystickAttackDistance ;
    /// <summary>
    /// 第一次判定的角度
    /// </summary>
    public float FirstJudgeAngle ;
    /// <summary>
    /// Read as an integer rather than a bool; Init leaves it at 1 unless the file holds another
    /// integer.
    /// </summary>
    public int mainCityUseRolePool = 1;
}
