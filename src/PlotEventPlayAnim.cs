/*
 * Plays one animation clip once on the battle player, on roles found by ID, or on the NPCs of a
 * refresh point, with an optional cap on the number of roles. Init parses and checks the parameter
 * text. PlayEvent collects into m_animRoles every role whose AniPlay call returned a state.
 * OnUpdate switches any of those roles whose current animation state is disabled back to its idle
 * loop, and ExitEvent returns them all to the idle loop when m_resetIdle is set. If no role played
 * only because matching roles were not created yet, the step's state is set back to Create.
 */
using Csv;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 角色播放动作
/// </summary>
public class PlotEventPlayAnim : PlotEventBase
{
    public const string TYPE = "播放动作";

    int m_type = 0;
    string m_typeParam = string.Empty;
    string m_animName = string.Empty;
    /// <summary>
    /// Upper bound on the number of roles that actually start the clip; -1 means no bound.
    /// </summary>
    int m_roleCnt = -1;
    int m_playMode = 0;
    bool m_resetIdle = true;
    bool m_useAnimEffect = true;

    /// <summary>
    /// Roles whose AniPlay call returned a state. The list is rebuilt on every PlayEvent.
    /// </summary>
    List<BaseRole> m_animRoles;

    public override bool Init()
    {
        //播放动作|类别|参数|动作名字|作用数量|动作模式|动作完成是否重置战斗待机动作|动作是否使用动作的默认特效设置
        //播放动作|0|-1|start1
        //播放动作|0|2001|start1
        //播放动作|0|2001|start1|1|1|1|1
        //类别(0:角色ID,1:刷新点ID)
        //动作模式(0：正常模式、1：环绕模式)
        string[] texts = m_paraText.Split('|');
        // Accepts 3 to 7 fields, in the order type, target, clip, count, mode, reset idle, use
        // effect. For example, "0|2001|start1|1|1|0|1" plays start1 on one role with ID 2001 and
        // skips the idle reset on exit.
        if (texts.Length > 7 || texts.Length < 3)
        {
            Debuger.LogError("剧情事件'播放动作'参数个数不正确，参数" + m_paraText + ", 剧情事件id:" + m_prototype.m_eventID);
            m_state = EventState.Finished;
            return false;
        }
        if (texts.Length >= 3)
        {
            m_type = Util.IntParse(texts[0]);
            m_typeParam = texts[1];
            m_animName = texts[2];

            if (string.IsNullOrEmpty(m_animName))
            {
                Debuger.LogError("剧情事件'播放动作'动画名为空，参数" + m_paraText + ", 剧情事件id:" + m_prototype.m_eventID);
                m_state = EventState.Finished;
                return false;
            }
        }

        m_roleCnt = -1;
        if (texts.Length >= 4)
        {
            m_roleCnt = Util.IntParse(texts[3], -1);
        }

        m_playMode = 0;
        if (texts.Length >= 5)
        {
            m_playMode = Util.IntParse(texts[4]);
        }

        //动作完成是否重新播放待机动作(默认先为true)  :暂时保持循环播放
        m_resetIdle = true;
        // Only a literal "0" turns these flags off; any other text, including empty text, keeps
        // them on.
        if (texts.Length >= 6)
        {
            if (texts[5] == "0")
                m_resetIdle = false;
        }

        //动作播放动作的默认特效设置
        m_useAnimEffect = true;
        if (texts.Length >= 7)
        {
            if (texts[6] == "0")
                m_useAnimEffect = false;
        }

        m_state = EventState.Create;
        return true;
    }

    public override void PlayEvent()
    {
        base.PlayEvent();

        m_animRoles = new List<BaseRole>();
        // Any type other than 0 or 1 leaves m_animRoles empty.
        if (m_type == 0)
        {
            if (m_typeParam == "-1")//让主角播动作
            {
                BaseRole me = MainThread.instance.roleManager.battlePlayer;
                // The player is added only if AniPlay returned a state.
                var aniState = me.baseController.AniPlay(m_animName, WrapMode.Once, m_useAnimEffect);
                if (aniState != null)
                {
                    m_animRoles.Add(me);
                }
                else
                {
                    Debuger.LogError("剧情事件'播放动作'主角没播放动作：" + m_animName);
                }
            }
            else
            {
                List<IObject> roles = MainThread.instance.roomManager.GetAllRolesByID(m_typeParam);
                if (roles != null && roles.Count > 0)
                {
                    int notCreateCnt = 0;
                    foreach (IObject role in roles)
                    {
                        // The cap counts only roles that started the clip, so a failed AniPlay
                        // does not use up a slot. With a cap of 2 and three created roles, the
                        // third role is never tried.
                        if (m_roleCnt != -1 && m_animRoles.Count >= m_roleCnt)
                        {
                            break;
                        }

                        // Roles without a transform, or not of type BaseRole, are skipped and are
                        // counted neither as played nor as not created.
                        if (role.transform != null && role is BaseRole)
                        {
                            if (role.isCreate == true)
                            {
                                var roleObj = role as BaseRole;
                                var aniState = roleObj.baseController.AniPlay(m_animName, WrapMode.Once, m_useAnimEffect);
                                if (aniState != null)
                                {
                                    m_animRoles.Add(roleObj);
                                }
                                else
                                {
                                    Debuger.LogError("剧情事件'播放动作'角色:" + m_typeParam + "没播放动作：" + m_animName);
                                }
                            }
                            else
                            {
                                notCreateCnt++;
                            }
                        }
                    }
                    // Nothing played. If at least one match was not yet created, the state returns
                    // to Create; otherwise the step stays as base.PlayEvent left it.
                    if (m_animRoles.Count == 0) 
                    { 
                        if (notCreateCnt > 0)
                        {
                            m_state = EventState.Create;
                        }
                       Debuger.LogWarning("剧情事件'播放动作'没有找到任何角色播放动作！"); 
                    }
                }
                else
                {
                    Debuger.LogError("剧情事件'播放动作'找不到角色，角色ID:" + m_typeParam);
                }
            }
        }
        else if (m_type == 1)
        {
            Room currentRoom = MainThread.instance.roomManager.GetCurrentRoom();
            if (currentRoom != null)
            {
                SceneLogic.Refresh refreshPoint = currentRoom.mSceneLogic.GetRefreshByID(m_typeParam);
                // The refresh-point branch applies the same cap, the same filtering and the same
                // return to Create to its npcList.
                if (refreshPoint != null && refreshPoint.npcList.Count > 0)
                {
                    int notCreateCnt = 0;
                    foreach (IObject role in refreshPoint.npcList)
                    {
                        if (m_roleCnt != -1 && m_animRoles.Count >= m_roleCnt)
                        {
                            break;
                        }

                        if (role.transform != null && role is BaseRole)
                        {
                            if (role.isCreate == true)
                            {
                                var roleObj = role as BaseRole;
                                var aniState = roleObj.baseController.AniPlay(m_animName, WrapMode.Once, m_useAnimEffect);
                                if (aniState != null)
                                {
                                    m_animRoles.Add(roleObj);
                                }
                                else
                                {
                                    Debuger.LogError("剧情事件'播放动作'角色刷新点:" + m_typeParam + "没播放动作：" + m_animName);
                                }
                            }
                            else
                            {
                                notCreateCnt++;
                            }
                        }
                    }
                    if (m_animRoles.Count == 0)
                    {
                        if (notCreateCnt > 0)
                        {
                            m_state = EventState.Create;
                        }
                        Debuger.LogWarning("剧情事件'播放动作'没有找到任何角色播放动作！");
                    }
                }
                else
                {
                    Debuger.LogError("剧情事件'播放动作'找不到刷新点或没有角色，刷新点ID:" + m_typeParam);
                }
            }
        }
    }

    public override void OnUpdate(bool useRealTime)
    {
        base.OnUpdate(useRealTime);
        if (m_animRoles == null || m_animRoles.Count == 0)
        {
            return;
        }

        foreach (var role in m_animRoles)
        {
            RoleAnimationControl aniCtrl = role.baseController.GetAniCtrl();
            if (aniCtrl != null)
            {
                var aniState = aniCtrl.GetCurState();
                // When a role's current animation state is disabled, the role is sent back to its
                // idle loop. This check repeats on every update while the step runs.
                if (aniState != null && !aniState.enabled)
                {
                    role.baseController.AniPlayDaijiLoop();
                }
            }
        }
    }

    public override void ExitEvent()
    {
        base.ExitEvent();
        // m_resetIdle controls only this reset on exit; the idle switch in OnUpdate happens either
        // way.
        if (m_resetIdle == true)
        {
            foreach (var role in m_animRoles)
            {
                role.baseController.AniPlayDaijiLoop();
            }
        }
    }
}
