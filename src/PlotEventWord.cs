/*
 * Shows a timed speech bubble above the battle player, above roles found by ID, or above the NPCs
 * of a refresh point. Init reads exactly five fields. PlayEvent calls HudManager.ShowGuideBubble
 * with isForce set for each chosen role, up to the role cap. When matching roles exist but none of
 * them is created yet, the step's state returns to Create.
 */
using Csv;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 头顶冒泡
/// </summary>
public class PlotEventWord : PlotEventBase
{
    public const string TYPE = "头顶冒泡";

    int m_type = 0;
    string m_typeParam = string.Empty;
    /// <summary>
    /// Upper bound on the number of roles given a bubble; -1 means no bound.
    /// </summary>
    int m_roleCnt = -1;

    string m_wordContent = string.Empty;
    float m_wordTimeLen = 3;
	
	public override bool Init()
	{
        //头顶冒泡|类别|参数|冒泡内容|持续时间
        //类别:0：角色ID，1：刷新点ID
        string[] texts = m_paraText.Split('|');
        // Fields are read in the order type, target, count, content, duration, with -1 and 3
        // passed as the parse defaults for count and duration. For example, "1|R1|2|hi|4" shows
        // "hi" for duration 4 above the first two created NPCs of refresh point R1.
        if (texts.Length == 5)
        {
            m_type = Util.IntParse(texts[0]);
            m_typeParam = texts[1];
            m_roleCnt = Util.IntParse(texts[2], -1);
            m_wordContent = texts[3];
            m_wordTimeLen = Util.FloatParse(texts[4], 3);
            m_state = EventState.Create;
            return true;
        }

        Debuger.LogError("剧情事件行为'头顶冒泡'参数个数不正确，参数：" + m_paraText + ", 剧情事件id:" + m_prototype.m_eventID);
        m_state = EventState.Finished;
		return false;
	}
	
	public override void PlayEvent()
	{
        base.PlayEvent();
        if(m_type == 0)
        {
            // "-1" targets the main character; existing bubbles are replaced because isForce
            // is set.
            if(m_typeParam == "-1")//播放主角头顶冒泡
            {
                BaseRole me = MainThread.instance.roleManager.battlePlayer;
                HudManager.ShowGuideBubble(me, m_wordContent, m_wordTimeLen, isForce:true);
            }
            else
            {
                int wordRoleCnt = 0;
                List<IObject> roles = MainThread.instance.roomManager.GetAllRolesByID(m_typeParam);
                if (roles != null && roles.Count > 0)
                {
                    int notCreateCnt = 0;
                    foreach (IObject role in roles)
                    {
                        // The cap counts only bubbles actually shown.
                        if (m_roleCnt != -1 && wordRoleCnt >= m_roleCnt)
                        {
                            break;
                        }

                        // Roles without a transform, or not of type BaseRole, are skipped and are
                        // counted neither as shown nor as not created.
                        if (role.transform != null && role is BaseRole)
                        {
                            if (role.isCreate == true)
                            {
                                var roleObj = role as BaseRole;
                                HudManager.ShowGuideBubble(roleObj, m_wordContent, m_wordTimeLen, isForce:true);
                                wordRoleCnt ++;
                            }
                            else
                            {
                                notCreateCnt++;
                            }
                        }
                    }
                    // No bubble was shown. If some match was not yet created, the state returns to
                    // Create; otherwise the step stays as base.PlayEvent left it.
                    if (wordRoleCnt == 0)
                    {
                        if (notCreateCnt > 0)
                        {
                            m_state = EventState.Create;
                        }
                        Debuger.LogWarning("剧情事件'头顶冒泡'找不到角色冒泡，角色ID:" + m_typeParam);
                    }
  
                }
                else
                {
                    Debuger.LogError("剧情事件'头顶冒泡'找不到角色，角色ID:" + m_typeParam);
                }
            }
        }
        else if (m_type == 1)
        {
            Room currentRoom = MainThread.instance.roomManager.GetCurrentRoom();
            if (currentRoom != null)
            {
                SceneLogic.Refresh refreshPoint = currentRoom.mSceneLogic.GetRefreshByID(m_typeParam);
                // Unlike the ID branch, an existing refresh point with an empty npcList is not
                // treated as missing. It reaches the warning below with both counts at 0, and the
                // state is left unchanged.
                if (refreshPoint != null)
                {
                    int wordRoleCnt = 0;
                    int notCreateCnt = 0;
                    foreach (IObject role in refreshPoint.npcList)
                    {
                        if (m_roleCnt != -1 && wordRoleCnt >= m_roleCnt)
                        {
                            break;
                        }

                        if (role.transform != null && role is BaseRole)
                        {
                            if (role.isCreate == true)
                            {
                                var roleObj = role as BaseRole;
                                HudManager.ShowGuideBubble(roleObj, m_wordContent, m_wordTimeLen, isForce:true);
                                wordRoleCnt++;
                            }
                            else
                            {
                                notCreateCnt++;
                            }
                        }
                    }
                    if(wordRoleCnt == 0)
                    {
                        if (notCreateCnt > 0)
                        {
                            m_state = EventState.Create;
                        }
                        Debuger.LogWarning("剧情事件'头顶冒泡'找不到刷新点角色冒泡，刷新点ID:" + m_typeParam);
                    }
                }
                else
                {
                    // Reached only when the current room has no refresh point with this ID. When
                    // there is no current room, the step is skipped without any log.
                    Debuger.LogError("剧情事件'头顶冒泡'找不到刷新点或没有角色，刷新点ID:" + m_typeParam);
                }
            }
        }
    }
}
