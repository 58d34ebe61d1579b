/*
 * Drives the in-battle bar of skill buttons. It is an array of UIJiNengItem slots indexed by slot
 * id: slots 0–2 hold the fixed skills, and constants name the team, HP, normal-attack, spread and
 * gather slots. SetSkillIcon sets up a slot and picks its state (lockable, enable, hide or
 * disable) from guide progress, the room type and, through IsSkillOpen, the player's skill levels.
 * It starts a cooldown only if the slot ends up enabled. PlayOpenEffect and OnFinishOpenEffect
 * form a two-step unlock sequence that shares newJinengSlotId and isBeEnd, and Update adjusts the
 * unlock effect between the two calls.
 */
using UnityEngine;
using System.Collections;

public class UIGameJiNeng : MonoBehaviour
{
    //技能数字	1-9  多重技能3，协同技能4，5血量护盾，6普通，7多散，8召集	  UI上不显示，代码计算
    public enum PanelType
    {
        GLPanel,
        GAPanel
    }
    /// <summary>
    /// These are slot indices into jineng, not skill ids. SetSkillIcon, SetSkillsActive and the two
    /// Set...Active helpers compare slots against them.
    /// </summary>
    public const int TEAM_SKILL = 4;
    public const int MOBA_HP_SKILL = 5;
    public const int NORMAL_ATTACK = 6;
    public const int DUOSAN_SKILL = 7;
    public const int ZHONGJI_SKILL = 8;
    public const int EX_SKILL_COUNT = 6;	//开始界面专属技能个数为6
    public const int TOTAL_COUNT = 9;	//角色技能总数量
    /// <summary>
    /// Set in the inspector. Its length bounds the ids that the guarded slot methods act on, and
    /// ids at or past the end are ignored without error.
    /// </summary>
    public UIJiNengItem[] jineng;
    private int openNum = 0;

    private MainThread mainthread;

    /// <summary>
    /// Static, so every instance shares it and the last Init call decides the value for all of
    /// them.
    /// </summary>
    public static PanelType panelType = PanelType.GLPanel;

    public bool isTeXiao = false;
    /// <summary>
    /// Starts true. InitSkillGuideOnLevel1 clears it only on an unstarred level "1" at summoner
    /// level 1, and HasGuideSkill sets it back. IsSkillOpen reads it to keep level-1 skills locked
    /// until the guide has run.
    /// </summary>
    bool m_hasPlaySkillGuide = true; //第一关引导技能

    private bool isNewJinengGuanQia = false;
    /// <summary>
    /// Zero-based slot of the skill being unlocked. PlayOpenEffect sets it, and OnFinishOpenEffect
    /// and Update read it.
    /// </summary>
    private int newJinengSlotId = 0;
    /// <summary>
    /// True while the unlock effect is playing, so Update polls the effect panel. Update clears it
    /// when the panel empties, and OnFinishOpenEffect also clears it.
    /// </summary>
    private bool isBeEnd = false;

    /// <summary>
    /// type is not read here. plType is cast straight to PanelType, so 0 gives GLPanel and 1 gives
    /// GAPanel; UpdatePanel in the level panel passes 0.
    /// </summary>
    public void Init(int type, int plType)
    {
        mainthread = MainThread.instance;

        panelType = (PanelType)plType;
    }

    /// <summary>
    /// Only the upper bound is checked here and in PlayMask and the effect methods below, so any id
    /// past the end of the array is dropped silently.
    /// </summary>
    public void PlayCD(int id, float time, float cd = 0)
    {
        if (id < jineng.Length)
        {
            jineng[id].PlayCD(time, cd);
        }
    }

    public void PlayMask(int id)
    {
        if (id < jineng.Length)
        {
            jineng[id].SetState(UIJiNengItem.State.disable);
        }
    }

    public void PlayEffect(int id, string fx)
    {
        if (id < jineng.Length)
        {
            jineng[id].PlayEffect(fx);
        }
    }

    public void PlayEffectBack(int id, string fx)
    {
        if (id < jineng.Length)
        {
            jineng[id].PlayEffectBack(fx);
        }
    }

    public void DestroyEffectBack(int id, string fx)
    {
        if (id < jineng.Length)
        {
            jineng[id].DestroyEffectBack(fx);
        }
    }

    /// <summary>
    /// cd defaults to 0, which means no cooldown is started. With isSwitchSkill set, slots 0–2 skip
    /// the unlock checks and fall through to the last branch. For example, slot 1 with an icon
    /// becomes enabled and with no icon becomes disabled.
    /// </summary>
    public void SetSkillIcon(int slotId, string iconName, float cdNeed = 0, float cd = 0, string skillId = "", bool isSwitchSkill = false)
    {
        if (slotId >= jineng.Length)
        {
            return;
        }
        UIJiNengItem skill = jineng[slotId];
        skill.Init(slotId, iconName, skillId);
        //引导上 没🔒的技能
        //X	前3个固定技能	0	说明：用于引导战斗中按钮
        //X	2	蓄力技能（场景上无X技能ID） 
        if (slotId < 3 && !isSwitchSkill && !MainThread.instance.roomManager.isYinDaoType)
        { 
            // A fixed slot locks if it has no icon or its skill is not open. For example, an icon
            // whose skill has skillLevel 0 gives lockable. In guide rooms this block is skipped
            // and the last branch applies instead.
            if (string.IsNullOrEmpty(iconName) || !IsSkillOpen(slotId, skillId)) {
                skill.SetState(UIJiNengItem.State.lockable);
            }
            else
            {
                skill.SetState(UIJiNengItem.State.enable);
            }
        }
        else if (slotId == TEAM_SKILL)
        {
            // The level node string is parsed as an integer. Non-numeric text becomes 0, which
            // falls under the node < 9 check below.
            string levelNode = GameData.instance.summoner.battleRecord.GetCurrentLevelNode(true);
            MapLevelInfo gameRoom = LevelLogicManage.instance.GetMapLevelInfo();
            int node = 0;
            if (!int.TryParse(levelNode, out node))
            {
                node = 0;
            }
            //team skill
            if (string.IsNullOrEmpty(iconName) || !gameRoom.IsValidTeamSkill) 
            {
                // Hidden when there is no icon or when the map level does not allow team skills.
                skill.SetState(UIJiNengItem.State.hide);
            }
            else
            {
                //4	3	协同技能的开启引导（主人身上的技能，2个技能一起出现）p9
                if (node < 9) //筑子关 101 1-9
                {
                    // Below node 9 the slot stays locked while guide "103" is unfinished. The
                    // level panel's OpenAssembleSkill records that guide as finished.
                    if (UIGuideCheckFinish.IsUnfinishGuide("103"))
                    {
                        skill.SetState(UIJiNengItem.State.lockable);
                    }
                    else
                    {
                        skill.SetState(UIJiNengItem.State.enable);
                    }
                }
                else
                {
                    skill.SetState(UIJiNengItem.State.enable);
                }
            }
        }
        else if (slotId == DUOSAN_SKILL)
        {
            // 多散技能隐藏并加锁，直到学会技能时解锁,让玩家感知解锁
            if (MainThread.instance.roomManager.isYinDaoType && !HUDHedge.HasPlayHedgeGuide)
            {
                // In a guide room the spread slot stays locked until the hedge guide has played.
                // SetDuosanSkillActive enables it later.
                skill.SetState(UIJiNengItem.State.lockable);
            }
            else
            {
                skill.SetState(UIJiNengItem.State.enable);
            }
        }
        else if (slotId == ZHONGJI_SKILL)
        {
            // 召集技能隐藏并加锁，直到学会技能时解锁,让玩家感知解锁
            if (MainThread.instance.roomManager.isYinDaoType || LevelLogicManage.instance.IsMobaLevel())
            {
                // The gather slot is hidden in guide rooms and MOBA levels. Elsewhere it stays
                // locked while guide "102" is unfinished.
                skill.SetState(UIJiNengItem.State.hide);
            }
            else
            {
                if (UIGuideCheckFinish.IsUnfinishGuide("102"))
                {
                    skill.SetState(UIJiNengItem.State.lockable);
                }
                else
                {
                    skill.SetState(UIJiNengItem.State.enable);
                }
            }
        }
        else
        {
            // All remaining slots are enabled if they have an icon and disabled otherwise. This
            // includes slots 0–2 in guide rooms or when switching skills.
            skill.SetState(string.IsNullOrEmpty(iconName) ? UIJiNengItem.State.disable : UIJiNengItem.State.enable);
        }
        // A cooldown runs only if the slot ended up enabled and cd is nonzero. For example, a
        // lockable slot given cd 5 shows no cooldown.
        if (skill.state == UIJiNengItem.State.enable && cd != 0)
        {
            skill.PlayCD(cdNeed, cd);
        }
    }

    /// <summary>
    /// Slots 0–2 follow active. On non-touch input, the normal-attack slot stays shown, and when
    /// activating, the spread slot is set lockable without changing its GameObject. Every other
    /// slot is hidden even when active is true.
    /// </summary>
    public void SetSkillsActive(bool active)
    {
        for (int i = 0; i < jineng.Length; i++)
        {
            if (i >= 0 && i <= 2)
            {
                jineng[i].gameObject.SetActive(active);
                continue;
            }
            if ((!RoleInput.IsTouchInput) && i == NORMAL_ATTACK)
            {
                jineng[i].gameObject.SetActive(true);
                continue;
            }
            if ((!RoleInput.IsTouchInput) && i == DUOSAN_SKILL && active)
            {
                jineng[i].SetState(UIJiNengItem.State.lockable);
                continue;
            }
            //隐藏
            jineng[i].gameObject.SetActive(false);
        }
    }

    public void SetDuosanSkillActive()
    {
        if (jineng.Length > DUOSAN_SKILL)
        {
            //遥杆模式下一开始就显示多散技能及蓄力技能
            jineng[DUOSAN_SKILL].SetState(UIJiNengItem.State.enable);
        }
    }

    public void SetZhongjiActive()
    {
        if (jineng.Length > ZHONGJI_SKILL)
        {
            //遥杆模式下一开始就显示多散技能及蓄力技能
            jineng[ZHONGJI_SKILL].SetState(UIJiNengItem.State.enable);
        }
    }

    /// <summary>
    /// Resets the flag to true on each call, so only an unstarred level "1" at summoner level 1
    /// leaves the skill guide pending.
    /// </summary>
    public void InitSkillGuideOnLevel1()
    {
        m_hasPlaySkillGuide = true;
        int level = (int)GameData.instance.summoner.level;
        if (level == 1)
        {
            Room gameRoom = MainThread.instance.roomManager.GetCurrentRoom();
            // 新手第一关引导前3技能
            if (gameRoom.mMapLevelInfo.levelId == "1" &&
                gameRoom.mMapLevelInfo.GetRecordStar() <= 0)
            {
                m_hasPlaySkillGuide = false;
            }
        }
    }

    public void HasGuideSkill()
    {
        m_hasPlaySkillGuide = true;
    }

    /// <summary>
    /// Reads the battle player's skill at the same slot index. Level 0 is locked and level above 1
    /// is open. At skill level 1, summoner level 1 is open only on level id "1" once starred or
    /// guided, and other level ids fall through to false. Above summoner level 1 the skill opens
    /// once the summoner level reaches GetLimitLevel; for example, summoner level 5 against a limit
    /// of 3 is open.
    /// </summary>
    private bool IsSkillOpen(int slotId, string skillId)
    {
        //单机版技能是全开的
        if (Config.instance.IsSingleMode()) {
            return true;
        }
        
        Skill skill = MainThread.instance.roleManager.battlePlayer.skillAgent.skillImpl.skills[slotId];
        if (skill.skillLevel == 0)
        {
            //技能未解锁，直接返回加锁状态
            return false;
        }
        if (skill.skillLevel == 1)
        {
            //客户端拍脑袋处理逻辑
            int level = (int)GameData.instance.summoner.level;
            if (level == 1)
            {
                Room gameRoom = MainThread.instance.roomManager.GetCurrentRoom();
                // 新手第一关引导前3技能
                if (gameRoom.mMapLevelInfo.levelId == "1")
                {
                    if (gameRoom.mMapLevelInfo.GetRecordStar() <= 0 &&
                        !m_hasPlaySkillGuide)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else
            {
                int limitLevel = SkillLevelEventPrototypeNew.GetLimitLevel(skillId, 1);
                if (level >= limitLevel)
                {
                    return true;
                }
            }
        }
        else if (skill.skillLevel > 1)
        {
            //建筑等级开放，表示已解锁过，直接返回开启状态
            return true;
        }
        return false;
    }

    /// <summary>
    /// 返回开启解锁的技能数量
    /// </summary>
    /// <returns></returns>
    public int GetActiveJinengNum()
    {
        int activeNum = 0;
        // Skips the last element and counts slots whose lock marker is inactive. For example, nine
        // slots with locks shown on two of the first eight gives 6.
        for (int i = 0; i < jineng.Length - 1; i++)//UI技能隐藏的合击按钮，索引值总是比真实的技能槽ID多1
        {
            if (!jineng[i].lockFlag.activeSelf)
                activeNum++;
        }
        return activeNum;
    }

    /// <summary>
    /// Marks the slot as playing an effect, shows the unlock effect, masks the screen and pauses
    /// the game while animations keep running. OnFinishOpenEffect must follow to remove the mask.
    /// </summary>
    public void PlayOpenEffect(int slotId)
    {
        isBeEnd = true;
        // slotId is one-based here, so 1 targets jineng[0]. A slotId of 0 gives index -1.
        newJinengSlotId = slotId - 1;
        UIJiNengItem skj = jineng[newJinengSlotId];
        skj.isTexiao = true;
        skj.SetState(UIJiNengItem.State.enable);
        skj.PlayEffect("fx_ui_jinengjiesuo");
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);
        if (!MainTime.instance.IsGamePause())
        {
            MainTime.instance.SetGamePauseButAni();
        }
    }

    public void OnFinishOpenEffect()
    {
        isBeEnd = false;
        UIJiNengItem skj = jineng[newJinengSlotId];

        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);

        //添加技能提示
        Skill skill = UISkillManage.MainBattleGetSkill(newJinengSlotId);
        // If no skill has been learned in that slot, it logs, resumes the game and returns. The
        // mask has already been removed at that point.
        if (skill == null)
        {
            Debug.LogError("技能还没有学会就引导了 index=" + newJinengSlotId);
            MainTime.instance.ResumeGamePause();
            return;
        }
        // Pauses only if not already paused, so a pause left by PlayOpenEffect is kept as it is.
        if (!MainTime.instance.IsGamePause())
        {
            MainTime.instance.SetGamePause();
        }
        // Both bars are told the guide has run, so IsSkillOpen stops locking level-1 skills on
        // either bar.
        if (NGUIManager.instance.battleAgent.GLPanel != null)
        {
            NGUIManager.instance.battleAgent.GLPanel.jinengTouch.HasGuideSkill();
            NGUIManager.instance.battleAgent.GLPanel.jinengJoystick.HasGuideSkill();
        }

        // A range tip with point type NONE selects the range-skill tips, and any other type
        // selects the anchor-skill tips. Each kind has a touch id and a non-touch id, and all four
        // chain to ShowSkillGuideTips.
        bool isFanWei = skill.skillPrototype.m_rangetip.pointType == SkillRangeTip.PointType.NONE;
        //范围技能教学tips
        if (isFanWei)
        {
            if (RoleInput.IsTouchInput)
            {
                HudManager.ShowGuideMaskTips("1400034", 1, -1, string.Empty, ShowSkillGuideTips);
            }
            else
            {
                HudManager.ShowGuideMaskTips("1490034", 1, -1, string.Empty, ShowSkillGuideTips);
            }
        }
        else
        {
            //锚点技能教学tips
            if (RoleInput.IsTouchInput)
            {
                HudManager.ShowGuideMaskTips("1400035", 1, -1, string.Empty, ShowSkillGuideTips);
            }
            else
            {
                HudManager.ShowGuideMaskTips("1490035", 1, -1, string.Empty, ShowSkillGuideTips);
            }
        }

        skj.PlayEffect("Fx_Ui_jinengzhiyin");
        skj.isTexiao = false;
        skj.SetState(UIJiNengItem.State.enable);
        skj.PlayEffect("fx_ui_jinengjiesuo");
        isTeXiao = true;
        isNewJinengGuanQia = true;
    }

    /// <summary>
    /// Runs after the previous tip closes. The role with prototype id "kuangzhanshi" gets one more
    /// tip chosen by input type, while other roles get a delayed tip on touch input only.
    /// </summary>
    private void ShowSkillGuideTips()
    {
        BaseRole role = MainThread.instance.roleManager.battlePlayer;
        //范围技能教学tips
        if (role.prototype.id == "kuangzhanshi")
        {
            if (RoleInput.IsTouchInput)
            {
                HudManager.ShowGuideMaskTips("1015", 1, -1, string.Empty, null);
            }
            else
            {
                HudManager.ShowGuideMaskTips("91015", 1, -1, string.Empty, null);
            }
        }
        else
        {
            //锚点技能教学tips
            if (RoleInput.IsTouchInput)
            {
                StartCoroutine(Show1016GuideTips());
            }
        }
    }

    /// <summary>
    /// Waits 0.5 s, then checks every frame until the game is no longer paused, then waits 0.1 s
    /// more before the tip.
    /// </summary>
    IEnumerator Show1016GuideTips()
    {
        yield return new WaitForSeconds(0.5f);
        while (MainTime.instance.IsGamePause())
        {
            yield return 0;
        }
        yield return new WaitForSeconds(0.1f);
        HudManager.ShowGuideMaskTips("1016", 1, -1, string.Empty, null);
    }

    /// <summary>
    /// While isBeEnd is set, forces the first child of the effect panel to a fixed offset and scale
    /// every frame. The flag clears once the panel has no children.
    /// </summary>
    void Update()
    {
        if (isBeEnd)
        {
            UIJiNengItem skj = jineng[newJinengSlotId];
            Transform jinengTeX = skj.uiEffectPanel.transform;//guangquan transform

            if (jinengTeX.childCount > 0)
            {
                jinengTeX.GetChild(0).localPosition = new Vector3(-2f, 0f, 0f);
                jinengTeX.GetChild(0).localScale = new Vector3(1.12f, 1.1f, 0f);
            }

            if (jinengTeX.childCount == 0)
            {
                isBeEnd = false;
            }
        }
    }

    /// <summary>
    /// Unlike the guarded methods above, slotId must be a valid index.
    /// </summary>
    public void SkillGuide(int slotId)
    {
        UIJiNengItem skj = jineng[slotId];
        skj.SetState(UIJiNengItem.State.zhiyin);
    }
}

/// <summary>
/// Adds no members, so it behaves exactly as UIGameJiNeng.
/// </summary>
public class UIGameJiNengJoyStick : UIGameJiNeng
{

}
