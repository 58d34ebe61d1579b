/*
 * Spawns an effect prefab on the battle player, on roles found by ID, or on the NPCs of a refresh
 * point. Init parses the parameter text. PlayEvent requests one prefab load per chosen role
 * through ObjectPool.LoadPrefab, passing the role in an object array. OnPrefabLoadEnd receives
 * each instance, records it, and either attaches it to the role or a named bone, or places it once
 * at the role's position. ExitEvent destroys the recorded instances unless the destroy flag was
 * turned off.
 */
using UnityEngine;
using System.Collections.Generic;
using Csv;

/// <summary>
/// 播放特效
/// </summary>
public class PlotEventPlayFx : PlotEventBase
{
    public const string TYPE = "播放特效";

    int m_type = 0;
    bool m_follow = false;
    string m_typeParam = string.Empty;
    string m_effectName = string.Empty;
    /// <summary>
    /// Upper bound on the number of roles given a load request; -1 means no bound.
    /// </summary>
    int m_roleCnt = -1;
    string m_followBone = string.Empty;
    bool m_destoryOnExit = true;

    /// <summary>
    /// Instances delivered to OnPrefabLoadEnd. The list is rebuilt on every PlayEvent.
    /// </summary>
    List<GameObject> m_effectObjs;

    public override bool Init()
    {
        //播放特效|特效名字|是否跟随|类别|参数|作用数量|事件结束是否销毁特效|绑定挂接点
        //类别(0:角色ID,1:刷新点ID)
        string[] texts = m_paraText.Split('|');
        // Accepts 4 to 7 fields, in the order effect name, follow, type, target, count, destroy on
        // exit, bone. For example, "fx_a|1|1|R1|2" attaches fx_a to the first two created NPCs of
        // refresh point R1.
        if (texts.Length > 7 || texts.Length < 4)
        {
            Debuger.LogError("剧情事件'播放特效'参数个数不正确，参数" + m_paraText + ", 剧情事件id:" + m_prototype.m_eventID);
            m_state = EventState.Finished;
            return false;
        }
        if (texts.Length >= 4)
        {
            m_effectName = texts[0];

            if (string.IsNullOrEmpty(m_effectName))
            {
                Debuger.LogError("剧情事件'播放特效'动画名为空，参数" + m_paraText + ", 剧情事件id:" + m_prototype.m_eventID);
                m_state = EventState.Finished;
                return false;
            }

            m_follow = true;
            // Only "0" turns following off. The destroy flag in texts[5] works the same way.
            if(texts[1] == "0")
            {
                m_follow = false;
            }

            m_type = Util.IntParse(texts[2]);
            m_typeParam = texts[3];
        }

        m_roleCnt = -1;
        if (texts.Length >= 5)
        {
            m_roleCnt = Util.IntParse(texts[4], -1);
        }

        m_destoryOnExit = true;
        if (texts.Length >= 6)
        {
            if (texts[5] == "0")
                m_destoryOnExit = false;
        }

        m_followBone = string.Empty;
        if (texts.Length >= 7)
        {
            m_followBone = texts[6];
        }

        m_state = EventState.Create;
        return true;
    }
	
	public override void PlayEvent ()
    {
        base.PlayEvent();
        m_effectObjs = new List<GameObject>();
        int effectRoleCnt = 0;
        if (m_type == 0)
        {
            if (m_typeParam == "-1")
            {
                BaseRole me = MainThread.instance.roleManager.battlePlayer;
                ObjectPool.LoadPrefab(m_effectName, OnPrefabLoadEnd, new object[] { me}, true);
                effectRoleCnt = 1;
            }
            else
            {
                List<IObject> roles = MainThread.instance.roomManager.GetAllRolesByID(m_typeParam);
                if (roles != null && roles.Count > 0)
                {
                    int notCreateCnt = 0;
                    foreach (IObject role in roles)
                    {
                        if (m_roleCnt != -1 && effectRoleCnt >= m_roleCnt)
                        {
                            break;
                        }

                        // Unlike the animation step, roles here need not be BaseRole. The cap
                        // counts load requests, not delivered instances.
                        if (role.transform != null)
                        {
                            if (role.isCreate == true)
                            {
                                ObjectPool.LoadPrefab(m_effectName, OnPrefabLoadEnd, new object[] { role }, true);
                                effectRoleCnt++;
                            }
                            else
                            {
                                notCreateCnt++;
                            }
                        }
                    }
                    // No request was made. If some match was not yet created, the state returns to
                    // Create; otherwise the step stays as base.PlayEvent left it.
                    if (effectRoleCnt == 0)
                    {
                        if (notCreateCnt > 0)
                        {
                            m_state = EventState.Create;
                        }
                        Debuger.LogWarning("剧情事件'播放特效'没有找到角色播放特效，角色ID:" + m_typeParam);
                    }
                    
                }
                else
                {
                    Debuger.LogError("剧情事件'播放特效'找不到角色，角色ID:" + m_typeParam);
                }
            }
        }
        else if (m_type == 1)
        {
            Room currentRoom = MainThread.instance.roomManager.GetCurrentRoom();
            if (currentRoom != null)
            {
                SceneLogic.Refresh refreshPoint = currentRoom.mSceneLogic.GetRefreshByID(m_typeParam);
                if (refreshPoint != null && refreshPoint.npcList.Count > 0)
                {
                    int notCreateCnt = 0;
                    foreach (IObject role in refreshPoint.npcList)
                    {
                        if (m_roleCnt != -1 && effectRoleCnt >= m_roleCnt)
                        {
                            break;
                        }

                        if (role.transform != null)
                        {
                            if (role.isCreate == true)
                            {
                                ObjectPool.LoadPrefab(m_effectName, OnPrefabLoadEnd, new object[] { role },true);
                                effectRoleCnt++;
                            }
                            else
                            {
                                notCreateCnt++;
                            }
                        }
                    }
                    if (effectRoleCnt == 0)
                    {
                        if (notCreateCnt > 0)
                        {
                            m_state = EventState.Create;
                        }
                        Debuger.LogWarning("剧情事件'播放特效'没有找到刷新点角色播放特效，刷新点ID:" + m_typeParam);
                    }
                }
                else
                {
                    Debuger.LogError("剧情事件'播放特效'找不到刷新点或没有角色，刷新点ID:" + m_typeParam);
                }
            }
        }
    }

    private void OnPrefabLoadEnd(GameObject go, object p)
    {
        object[] paramArray = p as object[];
        var obj = paramArray[0] as IObject;

        // An instance that arrives after the step is Finished, or for a role that has lost its
        // transform, is destroyed through ObjectPool and not recorded.
        if (m_state == EventState.Finished || obj.transform == null)
        {
            ObjectPool.Destroy(go);
            return;
        }

        m_effectObjs.Add(go);
        Transform transf = obj.transform;
        // The bone is looked up only on BaseRole targets. An empty bone name or a failed lookup
        // falls back to the role's own transform.
        if (!string.IsNullOrEmpty(m_followBone) && obj is BaseRole)
        {
            BaseRole role = (BaseRole)obj;
            transf = role.m_roleModel.FindBone(m_followBone);
            if (transf == null)
            {
                transf = obj.transform;
            }
        }
        // With following on, the instance is handed to EffectFollowBone. Otherwise it is placed
        // once at the target's current position and parented under EffectTriggerManage's effect
        // root instead of under the role.
        if(m_follow)
        {
            EffectFollowBone.AddFollow(go, transf, true);
        }
        else
        {
            go.transform.position = transf.position;
            go.transform.parent = EffectTriggerManage.GetEffectRoot();
        }
        
    }

    public override void ExitEvent()
    {
        base.ExitEvent();
        // Only instances already delivered are destroyed here. An instance delivered later is
        // handled by the Finished check in OnPrefabLoadEnd, if the state is Finished by then.
        if(m_destoryOnExit)
        {
            foreach (var go in m_effectObjs)
            {
                ObjectPool.Destroy(go);
            }
        }
    }
}
