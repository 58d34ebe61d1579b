/*
 * Static helper that creates, updates and clears the game's HUD elements: damage numbers, role and
 * NPC name bars, blood and energy bars, drop names, gold pickup tips, radar arrows, speech bubbles
 * and new-player guide overlays. Most public entry points pack their arguments into an object[]
 * and hand it to ObjectPool.LoadPrefab, either directly or through the string overload of
 * AddHudRoot; a matching private callback unpacks the array by index, parents the loaded object
 * under a HUDRoot layer with the GameObject overload of AddHudRoot, configures its component and
 * often attaches a UIFollowTarget. Because results arrive through callbacks, per-role slots
 * (m_hudName, m_hudBlood, m_hudBubble) and static singletons (goSign, attack, guideMask) are
 * checked again inside the callbacks to reuse, drop or replace duplicates. The order of values in
 * each object[] must match the casts in its callback.
 */
using UnityEngine;
using PackTool;

//-------------------------------------------------------
// Role HUD相关
public class HudManager
{
    /// <summary>
    /// Selects how DamageImpl spawns numbers: putou and addBlood load one number at the target,
    /// while baoji and poji also load a word prefab at the source; the value travels boxed in the
    /// callback array and is cast back in DamageAsyn.
    /// </summary>
    public enum DamageType
    {
        putou = 0,    // 普通
        baoji = 1,    // 暴击
        poji = 2,    // 破击
        addBlood = 3,   // 加血
    }

    //伤害飘字数字
    public const string FX_DAMAGE = "HUDNumber";

    //伤害飘字数量
    public const int FX_DAMAGE_CNT = 20;

    //伤害飘字文本
    public const string FX_DAMAGE_WORD = "HUDBaoJiNumber";

    //名字条、称号条
    public const string ROLE_NAME_LABEL = "HUDNameLabel";


    // 血条
    public const string ROLE_NAME_BLOOD = "HUDName";

    // 能量条
    public const string ROLE_ENERGY_BAR = "HUDEnergyBar";

    // 掉落物名字
    public const string DROP_PROP_NAME = "HUDDropGoName";

    //金币拾取提示
    public const string GOLD_PICK_TIPS = "HUDGoldPickTips";

    //箭头
    private static HUDGoSign goSign = null;
    public const string ROLE_RADAR_ARROW = "HUDRadarArrow";
    public const int RADAR_ARROW_CNT = 10; 

    /// <summary>
    /// Current forced-attack guide; ShowForceAttackAsyn calls Del on the previous one before
    /// replacing it, and ClearHud deletes it and sets it to null.
    /// </summary>
    private static HUDForceAttack attack = null;

    /// <summary>
    /// Current guide mask; read by HasGuideMask and deleted before a new one replaces it, but not
    /// set to null by HideGuideMask or ClearHud, so HasGuideMask relies on activeSelf.
    /// </summary>
    private static HUDGuideMask guideMask = null;
    /// <summary>
    /// One shared step runner created when the class loads; every guide-step tip goes through it,
    /// so starting a new step first ends any step still playing.
    /// </summary>
    private static UIGuideStepBattle s_guideStepBattle = new UIGuideStepBattle();

    /// <summary>
    /// Set by both HUDHedge callbacks to the last hedge object they loaded; nothing in this class
    /// clears it.
    /// </summary>
    public static GameObject SkillHedgeObject = null;


    //-------------------------------伤害飘字------------------------------------
    // source为产生伤害的一方 被攻击者头顶显示伤害飘字 产生伤害的一方飘字（暴击 破击）本身不显示 伤害为0不显示
    public static void Damage(BaseRole target, Transform source, int damage, DamageType type, bool isEnemy)
    {
        // Roles without a damageNumTitle anchor get no numbers at all.
        if (target.damageNumTitle == null) { return; }
        // When RoleResPreload.MemoryOptimize is on, only Role instances show numbers; other
        // BaseRole types are skipped.
        if (RoleResPreload.MemoryOptimize() && !(target is Role)) { return; }
        DamageImpl(target.damageNumTitle, source, damage, type, isEnemy);
    }

    public static void DamageImpl(Transform target, Transform source, int damage, DamageType type, bool isEnemy)
    {
        // While s_testcg is set, no damage numbers are spawned.
        if (ParseGMTools.s_testcg) { return;}// 编辑cg

        // Healing must be passed as a positive value with type addBlood; zero or negative values
        // are logged and dropped.
        if (damage <= 0) { Debuger.LogError("伤害值不能为0或负数;"); return; }
        // If the damage layer under HUDRoot is hidden, nothing is loaded.
        if (!HUDRoot.damage.activeSelf) { return; }
        // Vector3 is a struct, so the target's position is captured now; the number appears where
        // the target stood at call time even if it moves before the prefab loads.
        Vector3 tarpos = target.position;
        switch (type)
        {
            case DamageType.putou:
            case DamageType.addBlood:
                // 头顶飘字
                ObjectPool.LoadPrefab(FX_DAMAGE, DamageAsyn, new object[] { tarpos, damage, type, isEnemy}, true);
                break;

            case DamageType.baoji:
            case DamageType.poji:
                // 产生伤害者的头上飘字
                ObjectPool.LoadPrefab(FX_DAMAGE, DamageAsyn, new object[] { tarpos, damage, type, isEnemy }, true);
                // 直接飘出 暴击 破击字样
                if (source != null)
                {
                    // The word prefab gets 0 as its damage; the non-positive check lives only in
                    // DamageImpl, so it does not block this call. Example: a baoji hit with a
                    // source loads two prefabs, the number at the target and the word at the
                    // source's position.
                    ObjectPool.LoadPrefab(FX_DAMAGE_WORD, DamageAsyn, new object[] { source.position, 0, type, isEnemy }, true);
                }
                break;
        }
    }
    private static void DamageAsyn(GameObject go, object p)
    {
        // A failed load only logs; nothing is retried.
        if (go == null) { Debuger.LogError("伤害飘字资源加载不到"); return; }
        object[] list = (object[])p;
        Vector3 target = (Vector3)list[0];
        int damage = (int)list[1];
        DamageType type = (DamageType)((int)list[2]);
        bool isEnemy = (bool)list[3];

        AddHudRoot(go, HUDRoot.damage);
        // The prefab must keep its HUDPiaoZhiLabel on its first child; GetChild(0) is used without
        // a check.
        HUDPiaoZhiLabel label = go.transform.GetChild(0).GetComponent<HUDPiaoZhiLabel>();
        label.SetNum(go, damage, type, isEnemy);

        // root跟随
        UIFollowTarget follow = go.GetComponent<UIFollowTarget>();
        if (follow == null) { follow = go.AddComponent<UIFollowTarget>(); }
        // Unlike the name bars, this follows a fixed world position through Follow rather than
        // tracking a role through SetTarget.
        follow.InitFollow(false, true, true);
        follow.Follow(target);
    }

    //-------------------------------角色名字------------------------------------
    //角色名字 名字为空则不创建 隐藏的话 也不创建
    public static void CreateGoNameTxt(BaseRole role, string name, int showtype = 0)
    {
        // In s_testcg mode no name bars are created.
        if (ParseGMTools.s_testcg) { return;}// 编辑cg

        // An active existing bar is updated in place; a missing or inactive one triggers a load,
        // and LoadGoNameTxtEnd then still prefers any bar already stored in m_hudName.
        if (role.m_hudName != null && role.m_hudName.activeSelf)
        {// 直接显示
            HUDNameBar hudNameBar = role.m_hudName.GetComponent<HUDNameBar>();
            if (hudNameBar != null) { hudNameBar.SetName(role, name, showtype); }
        }
        else
        {// 重新加载
            AddHudRoot(ROLE_NAME_LABEL, LoadGoNameTxtEnd, new object[] { role, name, showtype });
        }
    }
    private static void LoadGoNameTxtEnd(GameObject go, object para)
    {
        if (go == null) { return; }
        object[] list = (object[])para;
        BaseRole role = (BaseRole)list[0];
        // If the slot was filled before this load finished, the new object is returned to the pool
        // and the stored bar gets the name instead; the go != check keeps the slot's own object
        // from being destroyed.
        if (role.m_hudName != null)
        {// 容错处理
            if (go != role.m_hudName)
            { ObjectPool.Destroy(go);}
            HUDNameBar hudNameBar = role.m_hudName.GetComponent<HUDNameBar>();
            if (hudNameBar != null) { hudNameBar.SetName((BaseRole)list[0], (string)list[1], (int)list[2]); }
            return;
        }
        // The slot is filled before configuration, so later CreateGoNameTxt calls take the
        // in-place path.
        role.m_hudName = go;
        go.SetActive(true);
        AddHudRoot(go, HUDRoot.name);
        HUDNameBar label = go.GetComponent<HUDNameBar>();
        // Without a HUDNameBar the object stays parented and stored in m_hudName but gets no name
        // and no follow component.
        if (label == null) { Debuger.ErrorLog("HUDNameBar label == null!" + go.name); return; }
        label.SetName((BaseRole)list[0], (string)list[1], (int)list[2]);
        // root跟随
        UIFollowTarget follow = go.GetComponent<UIFollowTarget>();
        if (follow == null) { follow = go.AddComponent<UIFollowTarget>(); }
        // These flags plus SetTarget make the bar track the role itself, unlike damage numbers,
        // which follow a fixed point.
        follow.InitFollow(true, true, false);
        follow.SetTarget(role);
    }
    //-------------------------------NPC名字------------------------------------
    //角色名字 名字为空则不创建 隐藏的话 也不创建
    public static void CreateNpcName(BaseDecorate role, string name, int showtype = 0)
    {
        // There is no per-NPC slot, so each call loads and shows another name bar.
        AddHudRoot(ROLE_NAME_LABEL, LoadNpcNameTxtEnd, new object[] { role, name, showtype });
    }
    private static void LoadNpcNameTxtEnd(GameObject go, object para)
    {
        if (go == null) { return; }
        object[] list = (object[])para;
        BaseDecorate role = (BaseDecorate)list[0];
        go.SetActive(true);
        AddHudRoot(go, HUDRoot.name);
        HUDNameBar label = go.GetComponent<HUDNameBar>();
        if (label == null) { Debuger.ErrorLog("label == null!" + go.name); return; }
        // NPC names go through SetNpcName, which receives only the text and show type, not the
        // object.
        label.SetNpcName((string)list[1], (int)list[2]);
        // root跟随
        UIFollowTarget follow = go.GetComponent<UIFollowTarget>();
        if (follow == null) { follow = go.AddComponent<UIFollowTarget>(); }
        follow.InitFollow(true, true, false);
        follow.SetTarget(role);
    }
    //-------------------------------角色血条------------------------------------
    //角色血条
    public static void CreateBlood(BaseRole role, int type, bool isDisappear = true)
    {
        // In s_testcg mode no blood bars are created.
        if (ParseGMTools.s_testcg) { return;}// 编辑cg

        // On the in-place path only the follow settings are reset; the new type and isDisappear
        // values are not applied to the existing bar.
        if (role.m_hudBlood != null && role.m_hudBlood.activeSelf)
        {// 直接显示
            UIFollowTarget fo = role.m_hudBlood.GetComponent<UIFollowTarget>();
            if (fo != null) { fo.InitFollow(true, true, false); }
        }
        else
        {// 重新加载
            AddHudRoot(ROLE_NAME_BLOOD, LoadBloodEnd, new object[] { role, type, isDisappear });
        }
    }
    private static void LoadBloodEnd(GameObject go, object para)
    {
        if (go == null) { return; }
        object[] list = (object[])para;
        BaseRole role = (BaseRole)list[0];
        // Same duplicate handling as the name bar: a slot filled during loading wins, and the new
        // object goes back to the pool.
        if (role.m_hudBlood != null)
        {// 容错处理
            if (role.m_hudBlood != go) { ObjectPool.Destroy(go); }
            UIFollowTarget fo = role.m_hudBlood.GetComponent<UIFollowTarget>();
            if (fo != null) { fo.InitFollow(true, true, false); }
            return;
        }
        role.m_hudBlood = go;
        go.SetActive(true);
        AddHudRoot(go, HUDRoot.name);
        HUDNameBar nameBar = go.GetComponent<HUDNameBar>();
        // The blood prefab must carry a HUDNameBar; it is used here without a null check.
        nameBar.SetBlood((BaseRole)list[0], (int)list[1],(bool)list[2]);
        // root跟随
        UIFollowTarget follow = go.GetComponent<UIFollowTarget>();
        if (follow == null) { follow = go.AddComponent<UIFollowTarget>(); }
        follow.InitFollow(true, true, false);
        follow.SetTarget((BaseRole)list[0]);
    }

    //-------------------------------角色能量条------------------------------------
    public static void CreateEnergyBar(BaseRole role, float value)
    {
        // No per-role slot is kept, so each call loads another energy bar.
        AddHudRoot(ROLE_ENERGY_BAR, LoadEnergyEnd, new object[] { role, value });
    }
    private static void LoadEnergyEnd(GameObject go, object para)
    {
        if (go == null) { return; }
        AddHudRoot(go, HUDRoot.name);
        object[] list = (object[])para;
        HUDEnergyBar energy = go.GetComponent<HUDEnergyBar>();
        // The role must actually be a SwitchRole, or this cast throws InvalidCastException.
        energy.InitBar((SwitchRole)list[0], (float)list[1]);
        // root跟随
        UIFollowTarget follow = go.GetComponent<UIFollowTarget>();
        if (follow == null) { follow = go.AddComponent<UIFollowTarget>(); }
        follow.InitFollow(true, true, false);
        follow.SetTarget((BaseRole)list[0]);
    }

    //------------------------------- 掉落物名字------------------------------------
    public static void CreateDropName(Transform target, string name)
    {
        AddHudRoot(DROP_PROP_NAME, LoadDropNameEnd, new object[] { target, name });
    }
    private static void LoadDropNameEnd(GameObject go, object para)
    {
        if (go == null) { return; }
        object[] list = (object[])para;
        Transform target = (Transform)list[0];
        // If the drop was destroyed or deactivated while its label loaded, the label is returned
        // to the pool instead of shown.
        if (target == null || !target.gameObject.activeSelf) { ObjectPool.Destroy(go); return; }
        AddHudRoot(go, HUDRoot.dropName);
        string name = (string)list[1];
        HUDDropGoName label = go.GetComponent<HUDDropGoName>();
        // No follow component is added; the target Transform is handed to HUDDropGoName.SetName.
        label.SetName(target, name);
    }

    //-------------------------------金币拾取提示------------------------------------
    public static void ShowGoldPickTips(Vector3 pos, int goldNum, string icon)
    {
        // Gold tips also go under the dropName layer, and each call loads a new tip.
        AddHudRoot(GOLD_PICK_TIPS, LoadGoldPickTipsEnd, new object[] { pos,goldNum, icon });
    }
    private static void LoadGoldPickTipsEnd(GameObject go, object para)
    {
        if (go == null) { return; }
        AddHudRoot(go, HUDRoot.dropName);
        object[] list = (object[])para;
  
        HUDGoldPickTips tips = go.GetComponent<HUDGoldPickTips>();
        tips.SetGoldNumber((int)list[1]);
        tips.SetIcon((string)list[2]);
        // root跟随
        UIFollowTarget follow = go.GetComponent<UIFollowTarget>();
        if (follow == null) { follow = go.AddComponent<UIFollowTarget>(); }
        follow.InitFollow(false, true, true);
        // The tip follows a fixed point one world unit above pos. Example: pos (2, 0, 5) is shown
        // at (2, 1, 5).
        follow.Follow((Vector3)list[0]+Vector3.up);
    }

    //-------------------------------角色雷达箭头------------------------------------
    // mode=0 为 正常模式 不播出入回场效果 mode=1 仅在舞台初始化 位置处做特效 mode=2 仅在中boss阶段创建
    public static void AddRadarArrow(BaseRole role, int mode)
    {
        // mode is passed through unchanged to HUDRadarArrow.SetData; its meanings are given in the
        // comment above.
        AddHudRoot(ROLE_RADAR_ARROW, LoadRadarArrowEnd, new object[] { role, mode });
    }
    private static void LoadRadarArrowEnd(GameObject go, object para)
    {
        if (go == null) { return; }
        object[] list = (object[])para;
        BaseRole role = (BaseRole)list[0];
        AddHudRoot(go, HUDRoot.name);
        
        HUDRadarArrow arrow = go.GetComponent<HUDRadarArrow>();
        // A prefab without HUDRadarArrow stays parented but unconfigured.
        if (arrow == null) { Debuger.ErrorLog("arrow == null!" + go.name); return; }
        arrow.SetData(role, (int)list[1]);
    }

    //-------------------------------说话冒泡------------------------------------
    public static void ShowGuideBubble(BaseRole targetRole, string contentStr, float showTime = 3.0f, bool isContinue = false, bool isLockScreen = false, bool isForce = true)
    {
        // On every early exit in this method and its callback, PlotManager.Play is called when
        // isContinue is set, so a plot waiting on the bubble is resumed.
        if (targetRole == null || targetRole.transform == null || contentStr == null)
        {
            Debuger.LogError("targetRole（冒泡对象）不能为空 说话的内容为：" + contentStr);
            if (isContinue) { PlotManager.Play(); }
            return;
        }
        ObjectPool.LoadPrefab("HudBubble", ShowGuideBubbleAsyn, new object[] { targetRole, contentStr, showTime, isContinue, isLockScreen, isForce }, false);
    }
    private static void ShowGuideBubbleAsyn(GameObject go, object p)
    {
        object[] list = (object[])p;
        BaseRole targetRole = (BaseRole)list[0];
        float showTime = (float)list[2];
        bool isContinue = (bool)list[3];
        // Parameters are read before the null check on go so that isContinue is available for the
        // resume path.
        bool isLockScreen = list[4] != null ? (bool)list[4] : false;
        if (go == null) { Debuger.LogError("HudBubble资源加载不到");
            if (isContinue) { PlotManager.Play(); }
	        return; }
        HUDBubble bubble = go.GetComponent<HUDBubble>();
        if (bubble == null) 
        {
            Debuger.LogError("ShowGuideBubble->HUDBubble==null");
            ObjectPool.Destroy(go);
            if (isContinue) { PlotManager.Play(); }
            return;
        }
		// The role may have been destroyed while the prefab loaded, so it is checked again here.
		if (targetRole == null || targetRole.transform == null) { 
            Debuger.LogError("ShowGuideBubbleAsyn中targetRole或targetRole.transform为空");
            ObjectPool.Destroy(go);
            if (isContinue) { PlotManager.Play(); }
            return;
        }
        string contentStr = (string)list[1];
        bool isForce = (bool)list[5];
        // Only a bubble that is still playing blocks or is replaced; if the old bubble has
        // finished, the slot is simply overwritten.
        if (targetRole.m_hudBubble != null)
        {
            HUDBubble tmpBubble = targetRole.m_hudBubble.GetComponent<HUDBubble>();
            if (tmpBubble.IsBubblePlaying)
            {// 强制说话直接播
                // A forced bubble deletes the playing one and continues to show the new content.
                if (isForce) { tmpBubble.Del(); }
                else
                {// 非强制说话，如果已经有话，就不会说出来
                    Debuger.LogError("非强制说话，如果已经有话，就不会说出来，说话内容：" + contentStr);
                    ObjectPool.Destroy(go);
                    if (isContinue) { PlotManager.Play(); }
                    return;
                }
            } 
        }
        AddHudRoot(go, HUDRoot.bubble);
        // Stored on the role so a later bubble can find and replace or yield to this one.
        targetRole.m_hudBubble = go;
        bubble.ShowContent(targetRole.transform.gameObject, contentStr, showTime, isContinue, isLockScreen);
        // root跟随
        UIFollowTarget follow = go.GetComponent<UIFollowTarget>();
        if (follow == null) { follow = go.AddComponent<UIFollowTarget>(); }
        // Bubbles follow their role with all three follow flags set, unlike name bars.
        follow.InitFollow(true, true, true);
        follow.SetTarget(targetRole);
    }

    // 其它冒泡(目前用于触发器上)
    public static void ShowOtherBubble(Transform target, string contentStr, float showTime = 3.0f, bool isContinue = false,
        bool isLockScreen = false, bool isForce = true)
    {
        // Unlike ShowGuideBubble, failures here do not call PlotManager.Play even when isContinue
        // is set.
        if (target == null || contentStr == null)
        {
            Debuger.LogError("target（冒泡Transform）不能为空 说话的内容为：" + contentStr);
            return;
        }
        ObjectPool.LoadPrefab("HudBubble", ShowOtherBubbleAsyn, new object[] { target, contentStr, showTime, isContinue, isLockScreen }, false);
    }
    private static void ShowOtherBubbleAsyn(GameObject go, object p)
    {
        if (go == null) { Debuger.LogError("HudBubble资源加载不到"); return; }
        object[] list = (object[])p;
        Transform target = (Transform)list[0];
        if (target == null) { Debuger.LogError("target为空"); return; }
        HUDBubble bubble = go.GetComponent<HUDBubble>();
        if (bubble == null) { Debuger.LogError("bubble==null"); return; }
        string contentStr = (string)list[1];
        float showTime = (float)list[2];
        bool isContinue = (bool)list[3];
        bool isLockScreen = list[4] != null ? (bool)list[4] : false;
        AddHudRoot(go, HUDRoot.bubble);
        bubble.ShowContent(target.gameObject, contentStr, showTime, isContinue, isLockScreen);
        // Trigger bubbles follow a plain Transform through UIFollowTargetOther instead of a role.
        UIFollowTargetOther follow = go.GetComponent<UIFollowTargetOther>();
        if (follow == null) { follow = go.AddComponent<UIFollowTargetOther>(); }
        follow.target = target;
    }

    //-------------------------------鱼香侠对话框-------------------
    public static void ShowBigSpiritTalk(TalkTable.TalkInfo info, Transform posObj = null)
    {
        if (info == null) { return; }
        // An existing instance published in HUDBigSpirit.s_curHudBigSprite gets the new data
        // directly; otherwise the prefab is loaded.
        if (HUDBigSpirit.s_curHudBigSprite == null)
            ObjectPool.LoadPrefab("HUDBigSpirit", ShowBigSpiritTalkAsyn, new object[] { info,posObj }, false);
        else HUDBigSpirit.s_curHudBigSprite.SetData(info, posObj);
    }

    private static void ShowBigSpiritTalkAsyn(GameObject go, object p)
    {
        if (go == null) { Debuger.LogError("HUDBigSpirit资源加载不到"); return; }
        object[] list = (object[])p;
        TalkTable.TalkInfo info = (TalkTable.TalkInfo)list[0];
        // 主城的话，放在最顶层
        if (MainThread.instance.IsMainCity())
            AddHudRoot(go, NGUIManager.instance.hintPanel.uiGuide);
        else AddHudRoot(go, HUDRoot.guide);
        HUDBigSpirit hudBigSpirit = go.GetComponent<HUDBigSpirit>();
        hudBigSpirit.SetData(info, (Transform)list[1]);
    }



    //-------------------------------新手引导------------------------

    // 指引箭头
    public static bool IsGoArrowActive()
    {
        // No arrow loaded yet counts as not moving.
        if (goSign != null) { return goSign.IsGoMoving(); }
        return false;
    }
    public static void SetGoArea(string areaId, bool checkOnCenter, string guideId = null, bool showFoever = false)
    {
        if (goSign == null)
        {
            // Four values are packed; LoadHUDGoSignAsyn uses the array length to pick SetGoArea.
            ObjectPool.LoadPrefab("HUDGoSign", LoadHUDGoSignAsyn, new object[] { areaId, checkOnCenter, guideId, showFoever }, false);
        }
        else
        {
            goSign.SetGoArea(areaId, checkOnCenter, guideId, showFoever);
        }
    }
    public static void SetGoRefreshRole(string refreshId)
    {
        if (goSign == null)
        {
            // One value is packed; the shared callback uses the length 1 to pick SetGoRefreshRole.
            ObjectPool.LoadPrefab("HUDGoSign", LoadHUDGoSignAsyn, new object[] { refreshId }, false);
        }
        else
        {
            goSign.SetGoRefreshRole(refreshId);
        }
    }
    private static void LoadHUDGoSignAsyn(GameObject go, object p)
    {
        if (go == null)
        {
            Debuger.LogError("HUDGoSign资源加载不到");
            return;
        }
        // If another load has already stored an arrow, that arrow is returned to the pool and the
        // newest load wins.
        if (goSign != null)
        {
            ObjectPool.Destroy(goSign.gameObject);
            goSign = null;
            Debuger.LogError("重复加载HUDGoSign，param:" + p.ToString());
        }
        AddHudRoot(go, HUDRoot.guide);
        goSign = go.GetComponent<HUDGoSign>();
        // 有不同的参数中断了一下
        object[] list = (object[])p;
        // Arrays of any other length leave the arrow loaded but unconfigured.
        if (list.Length == 4)
        {
            string areaId = (string)list[0];
            bool checkOnCenter = (bool)list[1];
            string guideId = (string)list[2];
            bool showFoever = (bool)list[3];
            goSign.SetGoArea(areaId,checkOnCenter,guideId, showFoever);
        }
        else if (list.Length == 1)
        {
            string refreshId = (string)list[0];
            goSign.SetGoRefreshRole(refreshId);
        }

    }
    public static void SetStopMove()
    {
        if (goSign != null)
        {
            goSign.SetStopMove();
        }
    }

    // 强攻
    public static void ShowForceAttack(string areaId, string guideId = null, int handType=0)
    {
        // Every call loads a new prefab; the callback deletes the previous attack guide.
        ObjectPool.LoadPrefab("HudAttack", ShowForceAttackAsyn, new object[] { areaId, guideId, handType }, false);
    }
    private static void ShowForceAttackAsyn(GameObject go, object p)
    {
        if (go == null) { Debuger.LogError("HudAttack资源加载不到"); return; }
        if (attack != null) { attack.Del(); }
        object[] list = (object[])p;
        string areaId = (string)list[0];
        string guideId = (string)list[1];
        int handType = (int)list[2];
        AddHudRoot(go, HUDRoot.guide);
        attack = go.GetComponent<HUDForceAttack>();
        attack.SetData(areaId, guideId, handType);
    }

    // 引导背景
    public static bool HasGuideMask()
    {
        // Reports a mask while a guide is playing or a module is opening, even when no mask object
        // exists.
        if (UIGuideMgr.IsGuidePlaying || GameModuleMgr.IsModuleOpenning)
        {
            return true;
        }
        if (guideMask != null && guideMask.gameObject != null && guideMask.gameObject.activeSelf)
        {
            return true;
        }
        return false;
    }
    // 判断一个游戏物体是否有某个名字的父物体
    private static bool IsInParent(Transform go, string parentName)
    {
        // Only ancestors are compared, never go itself. Example: for A/B/go with parentName "A",
        // the loop visits B, then A, and returns true.
        if (go.parent == null)
        {
            return false;
        }
        for (Transform tmpTran = go.parent; tmpTran != null; tmpTran = tmpTran.parent)
        {
            if (tmpTran.name.Equals(parentName))
            {
                return true;
            }
        }
        return false;
    }
    public static void ShowGuideMask(GameObject p_go, string talkID, float alpha, bool isForce = true, bool isHand = true, bool isPause = false, System.Action OnScreenClick = null)
    {
        // Pausing happens here and is checked again in the callback, so the game is paused both
        // before and after the mask loads.
        if (isPause && !MainTime.instance.IsGamePause())
        { 
            MainTime.instance.SetGamePauseButAni();
        }

        // If the target sits under the main city panel and more than one panel is open, the other
        // panels are closed so the target is visible.
        if (null != p_go && IsInParent(p_go.transform, UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_MAINCITY))
            && NGUIManager.instance.GetActivePanelCnt() > 1)
        {// 新手引导中 主城是从头顶显示出来的，所有必须让其它面板隐藏
            NGUIManager.instance.CloseAllPanelExceptMain(false);
        }

        // The screen mask opened here is closed first thing in ShowGuideMaskAsyn.
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);

        if (NGUIManager.instance.mainCityAgent != null &&
            NGUIManager.instance.mainCityAgent.lastPanel != null)
        {
            MainThread.instance.nguiManager.mainCityAgent.lastPanel.HideMissionHandTips();
        }

        // This reference is released in ShowGuideMaskAsyn before its null check, so a failed load
        // still balances AddRef and SubRef.
        Singleton<LoadingMgr>.Instance.AddRef();
        ObjectPool.LoadPrefab("HUDGuideMask", ShowGuideMaskAsyn, new object[] { p_go, talkID, isForce, isHand, isPause, OnScreenClick, alpha }, false);
    }
    private static void ShowGuideMaskAsyn(GameObject go, object p)
    {
        // Runs before the null check on go so the screen mask and loading reference are released
        // even when the load fails.
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
        Singleton<LoadingMgr>.Instance.SubRef();
        if (go == null) { Debuger.LogError("HUDGuideMask资源加载不到"); return; }
       
        // The previous mask is deleted before the new one replaces it in the static field.
        if (guideMask != null) { guideMask.Del(); }
        object[] list = (object[])p;
        GameObject p_go = (GameObject)list[0];
        string talkID = (string)list[1];
        bool isForce = (bool)list[2];
        bool isHand = (bool)list[3];
        bool isPause = (bool)list[4];
        System.Action OnScreenClick = (System.Action)list[5];
        float alpha = (float)list[6];

        if (isPause && !MainTime.instance.IsGamePause())
        {
            MainTime.instance.SetGamePauseButAni();
        }

        AddHudRoot(go, HUDRoot.guide);
        guideMask = go.GetComponent<HUDGuideMask>();
        guideMask.SetGuideGo(p_go, talkID, isForce, isHand, OnScreenClick, alpha);
    }
    public static void HideGuideMask()
    {
        if (guideMask != null) { guideMask.Del(); }
    }
    public static string GetGuideStepId()
    {
        return s_guideStepBattle.GetGuideStepId();
    }

    /**
     *显示新手引导步骤提示
     *@param guideId 引导id GuideId_1、GuideId_2、GuideId_3
     *@param step    引导步骤
     *@param type    1点击  2滑动  3按下
     *@param param   参数都为x_y
     *@return VOID
     */
    public static void ShowGuideMaskTips(string guideId, int step = 1, int type = -1, string param = "", System.Action endFun = null)
    {
        // Steps are looked up by guide id and step number; a missing entry is logged and nothing
        // starts.
        UIGuideStepPrototype guideStep = UIGuideConfig.GetGuideStep(guideId, step);
        if (guideStep == null)
        {
            Debuger.LogError("没有找到引导提示步骤，引导id:" + guideId);
            return;
        }
        // A step still playing is ended with FinishGuideWithError before the new step starts.
        if (s_guideStepBattle.m_isGuideStepPlaying)
        {
            s_guideStepBattle.FinishGuideWithError();
        }
        s_guideStepBattle.StartGuideStep(guideStep, type, param, endFun);
    }
    public static void CloseGuideMaskTips()
    {
        // Ends the current step the same way ClearHud does.
        s_guideStepBattle.FinishGuideWithError();
    }

    //释放技能后点击
    public static void ShowSkillGuid(Vector3 v3, System.Action p_action, string talkID)
    {
        // Closes the game screen mask before the skill guide loads.
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
        // Loaded through AssetsLoad rather than ObjectPool, and the callback treats the loaded
        // object as a template.
        AssetsLoad.LoadPrefab("HUDSkillGuide", ShowSkillGuideAsyn, new object[] { v3, p_action, talkID }, true);
    }

    private static void ShowSkillGuideAsyn(GameObject go, object p)
    {
        if (null == go)
        {
            Debuger.LogError("HUDSkillGuide资源加载不到");
            return;
        }
        object[] list = (object[])p;
        Vector3 guidePos = (Vector3)list[0];
        System.Action action_fun = (System.Action)list[1];
        string guide_talkId = (string)list[2];
        // NGUITools.AddChild creates a new child of the guide layer from go, so the component is
        // read from the created child, not from go.
        GameObject temp_obj = NGUITools.AddChild(HUDRoot.guide, go);
        HUDSkillGuide temp_guide = temp_obj.GetComponent<HUDSkillGuide>();
        temp_guide.SetGuide(guidePos, action_fun, guide_talkId);
    }

    public static void PlayDedgeSkill(Vector3 oriPos, Vector3 targetPos, System.Action actionFun)
    {
        ObjectPool.LoadPrefab("HUDHedge", ShowDedgeSkillAsyn, new object[] { oriPos, targetPos, actionFun }, false);
    }

    public static void ShowDedgeDoubleClick(Vector3 targetPos, System.Action actionFun)
    {
        // The method group resolves to the private ShowDedgeDoubleClick(GameObject, object)
        // overload, which matches the load callback signature.
        ObjectPool.LoadPrefab("HUDHedge", ShowDedgeDoubleClick, new object[] { targetPos, actionFun }, false);
    }
    private static void ShowDedgeSkillAsyn(GameObject go, object p)
    {
        if (null == go)
        {
            Debuger.LogError("HUDHedge资源加载不到");
            return;
        }
        object[] list = (object[])p;
        Vector3 oriPos = (Vector3)list[0];
        Vector3 targetPos = (Vector3)list[1];
        System.Action actionFun = (System.Action)list[2];
        AddHudRoot(go, HUDRoot.guide);
        HUDHedge temp_hedge = go.GetComponent<HUDHedge>();
        temp_hedge.SetDedgeSkill(oriPos, targetPos, actionFun);
        // Records the hedge object after setup; ShowDedgeDoubleClick records its object the same
        // way.
        SkillHedgeObject = go;
    }
    private static void ShowDedgeDoubleClick(GameObject go, object p)
    {
        if (null == go) { return; }
        object[] list = (object[])p;
        Vector3 targetPos = (Vector3)list[0];
        System.Action actionFun = (System.Action)list[1];
        AddHudRoot(go, HUDRoot.guide);
        HUDHedge temp_hedge = go.GetComponent<HUDHedge>();
        temp_hedge.SetHedgeDouble(targetPos,actionFun);
        SkillHedgeObject = go;
    }
    //-------------------------------片头说话栏------------------------

    // 片头说话，全屏说话
    public static void ShowMoviePlot(string talker, string content, float showTime = 2.0f)
    {
        // An existing plot bar published in HUDMoviePlot.s_curHudMoviePlot is reused; otherwise
        // the prefab is loaded.
        if (HUDMoviePlot.s_curHudMoviePlot == null)
            ObjectPool.LoadPrefab("HUDMoviePlot", ShowMoviePlotAsyn, new object[] { talker,content,showTime }, false);
        else HUDMoviePlot.s_curHudMoviePlot.ShowContent(talker,content,showTime);
    }

    private static void ShowMoviePlotAsyn(GameObject go, object p)
    {
        if (go == null) { Debuger.LogError("HUDMoviePlot资源加载不到"); return; }
        object[] list = (object[])p;
        // Movie plot bars go under HUDRoot.go, not under a guide or name layer.
        AddHudRoot(go, HUDRoot.go);
        HUDMoviePlot hudMoviePlot = go.GetComponent<HUDMoviePlot>();
        hudMoviePlot.ShowContent((string)list[0], (string)list[1], (float)list[2]);
    }

    public static void HideMoviePlot()
    {
        // Only hides the bar; the instance stays available for reuse by ShowMoviePlot.
        if (HUDMoviePlot.s_curHudMoviePlot != null) { HUDMoviePlot.s_curHudMoviePlot.Hide(); }
    }

    //-------------------------------------------------------

    public static void ClearHud()
    {
        // 还是需要隐藏，隐藏消失，因为还要展示，看些HUD物体一直存在 ，话说一半
        if (goSign != null) { goSign.HideGoArrow(); }

        // The attack guide is deleted and its field cleared, so the next ShowForceAttack starts
        // fresh.
        if (attack != null) { attack.Del();attack = null;}

        // Deletes the current big-spirit dialog if one is published.
        if (HUDBigSpirit.s_curHudBigSprite != null) { HUDBigSpirit.s_curHudBigSprite.Del(); }

        // Ends any guide step the shared runner is playing.
        s_guideStepBattle.FinishGuideWithError();

        // Deletes the mask without clearing guideMask; HasGuideMask then relies on activeSelf.
        HideGuideMask();

        // Clears the joystick direction guide in any state.
        UIGuideJoystick.CheckDel();//允许任何状态下清除虚拟摇杆的方向引导
    }

    public static void AddHudRoot(GameObject go, GameObject parent)
    {
        // The guard tests HUDRoot.name, not parent, so parent is expected to be set by every
        // caller.
        if (go != null && HUDRoot.name != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            // The local transform is reset so the element sits at its parent's origin with the
            // parent's scale.
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            // Only the root object's layer is changed; children keep the layers set in the prefab.
            go.layer = parent.layer;
        }
    }

    //动态加载特效，并赋予对应的层级
    public static void AddHudRoot(string objName, ObjectPool.OnPrefabLoadEnd fun, object paraList)
    {
        // Forwards to ObjectPool.LoadPrefab with the last flag false, whereas the damage-number
        // loads pass true.
        ObjectPool.LoadPrefab(objName, fun, paraList, false);
    }

    /// <summary>
    /// 预加载引导相关的特效
    /// </summary>
    /// <param name="levelInfo">关卡信息</param>
    /// <param name="preLoad">预加载对象</param>
    public static void PrestrainGuideHud(MapLevelInfo levelInfo,PreLoadPrefab preLoad)
    {
        // A missing loader or level info is logged and nothing is preloaded.
        if (preLoad == null || levelInfo == null)
        {
            Debuger.LogError("加载器不能为空！房间信息也不能为空");
            return;
        }

        string roomId = levelInfo.levelId;
        // Only Duplicate scenes are checked.
        if (levelInfo.sceneType == MapLevelInfo.SceneType.Duplicate)
        {//战斗场景才执行
            // Only rooms listed in PlotTable.openSkillList preload the skill-guide effect.
            if (System.Array.IndexOf(PlotTable.openSkillList, roomId) != -1)
            {//判断是否在引导技能释放的少量关卡中
                // Registered with null callback and parameters, so it is only preloaded, not
                // shown.
                preLoad.AddPrefab("Fx_Ui_jinengzhiyin", null, null, false);
            }
        }
    }

    public static bool WorldOnScreen(Vector3 v3)
    {
        // With no MainThread or no current camera, every point counts as on screen.
        if (MainThread.instance == null) { return true; }
        Camera cam = MainThread.instance.m_cameraCtrl.currentCamera;
        if (cam == null) { return true; }
        Vector3 viewV3 = cam.WorldToViewportPoint(v3);
        // Points behind the camera (z <= 0) and points on or beyond the viewport edges are off
        // screen. Example: viewport (0.5, 0.5, 10) is true, (1.2, 0.5, 10) and (0.5, 0.5, -3) are
        // false.
        bool isInView = viewV3.z > 0f && viewV3.x > 0f && viewV3.x < 1f && viewV3.y > 0f && viewV3.y < 1f;
        return isInView;
    }
}
