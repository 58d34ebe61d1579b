/*
 * Tracks which system modules the player has opened and which UI guides are finished, keeps both
 * sets in step with the server, and answers which locked modules and unfinished guides match a
 * trigger. The constructor registers three packet handlers. The full record fills both id lists,
 * and each list is then subtracted from its static configuration table to rebuild the
 * unopened-module and unfinished-guide dictionaries that the condition queries read.
 * GetAllUnfinishFollowGuides must run after that rebuild, and GetGuideByCondition hands out its
 * queue once. Local changes go out as '|'-joined id strings, and the server's reply replaces the
 * local list.
 */
using UnityEngine;
using System.Collections.Generic;
using NetCore;

//UI引导分为：
//系统模块开启引导
//一次性引导（主线剧情引导、支线剧情引导和特殊引导）
//多次性引导
public class UIGuideAgent
{
    /// <summary>
    /// Set when GetAllUnfinishFollowGuides queues at least one follow-up guide;
    /// HasUnfinishFollowGuide reads it and clears it.
    /// </summary>
    private bool m_hasUnfinishFollowGuide = false;
    /// <summary>
    /// Becomes true only after a successful full record has been applied; Reset sets it back to
    /// false.
    /// </summary>
    public bool m_hasReceiveGuideData = false;
    private List<string> m_hasModuleOpenedList = new List<string>();  //记录已经开启的系统模块
    /// <summary>
    /// Ids are added here as soon as a guide is sent as finished, before the server answers, so
    /// this list can run ahead of the unfinished-guide dictionary until the reply arrives.
    /// </summary>
    private List<string> m_hasGuideFinishedList = new List<string>(); //记录已经完成的引导

    //未开启模块列表
    private Dictionary<string, ModulePrototype> m_unOpenModuleDict = new Dictionary<string, ModulePrototype>();
    //未完成引导列表
    private Dictionary<string, UIGuideInfo> m_unGuideDataDict = new Dictionary<string, UIGuideInfo>();
    //所有未完成的后续引导列表
    private List<UIGuideInfo> m_allUnfinishFollowGuides = new List<UIGuideInfo>();

    public UIGuideAgent()
    {
        // The full record of opened modules and finished guides is answered by ReceiveAllRecord;
        // the two setters below share the same server module id and differ only by op code.
        NetDispatcher.Instance.registerMessage((int)ITEM_OP.OPEN_SYS_STATE_LIST, (int)Utility.ServerModule.SYS_OPEN_STATE, ReceiveAllRecord);
        NetDispatcher.Instance.registerMessage((int)ITEM_OP.OPEN_SYS_STATE_SET, (int)Utility.ServerModule.SYS_OPEN_STATE, ReceiveModuleOpenedRecord);
        NetDispatcher.Instance.registerMessage((int)ITEM_OP.GUIDE_SET, (int)Utility.ServerModule.SYS_OPEN_STATE, ReceiveGuideFinishedRecord);
    }

    /// <summary>
    /// 是否有未完成的后续剧情引导
    /// </summary>
    public bool HasUnfinishFollowGuide()
    {
        // Read-and-clear: a second call returns false until GetAllUnfinishFollowGuides finds
        // follow-ups again.
        bool isFinish = m_hasUnfinishFollowGuide;
        m_hasUnfinishFollowGuide = false;
        return isFinish;
    }

    //判断模块是否没开启
    public bool IsUnopenModule(string moduleId)
    {
        // A module counts as unopened only if it is in the configuration and not in the opened
        // list, as rebuilt by CheckModuleOpened; ids unknown to the configuration return false.
        if (m_unOpenModuleDict.ContainsKey(moduleId))
        {
            return true;
        }

        return false;
    }

    public UIGuideInfo GetUnfinishGuideById(string guideNum)
    {
        UIGuideInfo guideInfo = null;
        if (m_unGuideDataDict.TryGetValue(guideNum, out guideInfo))
        {
            return guideInfo;
        }

        return null;
    }

    public bool IsHasSendFinishedGuide(string guideNum)
    {
        // This checks the locally sent list rather than the unfinished dictionary, so it turns
        // true right after SendGuideFinishedRecord, even before the server reply rebuilds that
        // dictionary.
        if (m_hasGuideFinishedList.Contains(guideNum))
        {
            return true;
        }

        return false;
    }
    
    //根据条件获取未开启的系统模块
    public List<ModulePrototype> GetModuleByCondition(int condition, string param)
    {
        // Returns null rather than an empty list when nothing is locked, so callers must handle
        // both null and an empty result.
        if (m_unOpenModuleDict.Count == 0)
        {
            return null;
        }

        List<ModulePrototype> moduleList = new List<ModulePrototype>();
        foreach (ModulePrototype module in m_unOpenModuleDict.Values)
        {
            // A module is picked when its condition type equals the requested one and its own
            // IsGuideOpen accepts the parameter.
            if (condition == module.m_condition && module.IsGuideOpen(param))
            {
                moduleList.Add(module);
            }
        }

        return moduleList;
    }

    //根据条件获取未完成的引导
    public List<UIGuideInfo> GetGuideByCondition(int condition, string param)
    {
        // Returns null when every guide is finished, and in that case the queued follow-ups are
        // left in place.
        if (m_unGuideDataDict.Count == 0)
        {
            return null;
        }

        List<UIGuideInfo> guideList = new List<UIGuideInfo>();
        // Queued follow-up guides come first and are handed out only once, because the queue is
        // cleared here.
        if (m_allUnfinishFollowGuides.Count > 0)
        {
            guideList.AddRange(m_allUnfinishFollowGuides);
            m_allUnfinishFollowGuides.Clear();
        }

        foreach (UIGuideInfo guideInfo in m_unGuideDataDict.Values)
        {
            // The Contains check stops a guide from being added a second time when it was already
            // queued or already appended as part of an earlier chain.
            if (condition == guideInfo.m_triggerCondition &&
                guideInfo.IsCanTrigger(param) && !guideList.Contains(guideInfo))
            {
                //条件判断得出是否是后续引导
                guideList.Add(guideInfo);

                // For a matched guide, its whole remaining chain of unfinished next guides is
                // appended right after it; for example, A→B→C with all three unfinished yields A,
                // B, C.
                if (!string.IsNullOrEmpty(guideInfo.m_nextGuideId))
                {
                    List<UIGuideInfo> followGuideList = GetFollowGuideList(guideInfo.m_nextGuideId);
                    if (followGuideList != null && followGuideList.Count > 0)
                    {
                        guideList.AddRange(followGuideList);
                    }
                }
            }
        }

        return guideList;
    }

    /// <summary>
    /// Walks the next-guide links from nextGuideId and collects each guide that is still
    /// unfinished. The walk stops at an empty next id or at the first id not in the unfinished
    /// dictionary, so a finished guide in the middle cuts the chain. Returns null when nothing is
    /// unfinished, and an empty list with a logged error when the first id is not unfinished.
    /// </summary>
    private List<UIGuideInfo> GetFollowGuideList(string nextGuideId)
    {
        if (m_unGuideDataDict.Count == 0)
        {
            return null;
        }

        UIGuideInfo guideInfo = null;
        List<UIGuideInfo> guideList = new List<UIGuideInfo>();
        //从未完成的引导里往下遍历查询是否还有后续剧情
        if (m_unGuideDataDict.TryGetValue(nextGuideId, out guideInfo))
        {
            guideList.Add(guideInfo);
            while (!string.IsNullOrEmpty(guideInfo.m_nextGuideId))
            {
                // The lookup reassigns guideInfo, so each pass advances one link.
                if (m_unGuideDataDict.TryGetValue(guideInfo.m_nextGuideId, out guideInfo))
                {
                    guideList.Add(guideInfo);
                }
                else
                {
                    break;
                }
            }
        }
        else
        {
            Debuger.LogError("未完成引导表里没有找到后续剧情，guideID:" + nextGuideId);
        }

        return guideList;
    }

    /// <summary>
    /// Rebuilds the unopened dictionary as the configuration minus the opened list; for example,
    /// configured A, B, C with A opened gives B and C. It must run after the opened list changes
    /// before IsUnopenModule and GetModuleByCondition can see the change.
    /// </summary>
    private void CheckModuleOpened()
    {
        // Cleared first so that an empty configuration leaves no unopened modules.
        m_unOpenModuleDict.Clear();
        Dictionary<string, ModulePrototype> openModuleDict = GameModuleConfig.s_moduleOpenDict;

        if (openModuleDict.Count == 0)
        {
            return;
        }

        foreach (KeyValuePair<string, ModulePrototype> item in openModuleDict)
        {
            if (m_hasModuleOpenedList.Contains(item.Key))
            {
                continue;
            }

            m_unOpenModuleDict.Add(item.Key, item.Value);
        }
    }

    /// <summary>
    /// Applies the same subtraction to guides: configured guides whose id is not in the finished
    /// list form the unfinished dictionary that the guide lookups here read.
    /// </summary>
    private void CheckGuideFinished()
    {
        m_unGuideDataDict.Clear();
        Dictionary<string, UIGuideInfo> guideDataDict = UIGuideConfig.s_guideDataDict;

        if (guideDataDict.Count == 0)
        {
            return;
        }

        foreach (KeyValuePair<string, UIGuideInfo> item in guideDataDict)
        {
            if (m_hasGuideFinishedList.Contains(item.Key))
            {
                continue;
            }

            m_unGuideDataDict.Add(item.Key, item.Value);
        }
    }

    //找出所有未触发并且未完成的后续引导列表
    public void GetAllUnfinishFollowGuides()
    {
        // The flag and the queue are reset on every call, so a call that finds nothing also
        // cancels an earlier pending queue.
        m_hasUnfinishFollowGuide = false;
        m_allUnfinishFollowGuides.Clear();
        if (m_unGuideDataDict.Count == 0)
        {
            return;
        }

        foreach (UIGuideInfo guideInfo in m_unGuideDataDict.Values)
        {
            // Selects guides triggered by another guide (condition 2 in UIGuideInfo's comment)
            // whose preceding guide exists in the configuration but is no longer unfinished,
            // meaning the predecessor is done yet this follow-up never ran.
            if (guideInfo.m_triggerCondition == 2 && UIGuideConfig.IsHasGuide(guideInfo.m_conditionParam) &&
                !m_unGuideDataDict.ContainsKey(guideInfo.m_conditionParam) && !(m_allUnfinishFollowGuides.Contains(guideInfo)))
            {
                m_allUnfinishFollowGuides.Add(guideInfo);
            }
        }

        if (m_allUnfinishFollowGuides.Count > 0)
        {
            m_hasUnfinishFollowGuide = true;
        }
    }

    #region GM

    //GM作弊，全部模块开启和功能引导完成
    public void OpenAll()
    {
        // Modules first, then guides; each half interrupts its manager, marks everything, sends
        // its record and rebuilds its dictionary.
        OpenAllModule();
        FinishAllGuide();
    }

    //GM作弊，全部模块开启
    public void OpenAllModule()
    {
        //先停止模块正在开启中的数据
        GameModuleMgr.InterruptModuleOpenning();

        // If the configuration is empty the method returns right after clearing, so no record is
        // sent and the dictionary is not rebuilt.
        m_hasModuleOpenedList.Clear();
        Dictionary<string, ModulePrototype> openModuleDict = GameModuleConfig.s_moduleOpenDict;

        if (openModuleDict.Count == 0)
        {
            return;
        }

        foreach (KeyValuePair<string, ModulePrototype> item in openModuleDict)
        {
            m_hasModuleOpenedList.Add(item.Key);
        }

        // Sends the full list to the server. The local dictionary is rebuilt here without waiting
        // for the reply, and the main city then refreshes its opened systems.
        SendModuleOpenedRecord();

        CheckModuleOpened();

        MainThread.instance.nguiManager.mainCityAgent.UpdateAlreadyOpenSys();
    }

    //GM作弊，全部引导完成
    public void FinishAllGuide()
    {
        //先停止引导执行中的数据
        UIGuideMgr.InterruptGuide();

        m_hasGuideFinishedList.Clear();
        Dictionary<string, UIGuideInfo> guideDataDict = UIGuideConfig.s_guideDataDict;

        if (guideDataDict.Count == 0)
        {
            return;
        }

        foreach (KeyValuePair<string, UIGuideInfo> item in guideDataDict)
        {
            m_hasGuideFinishedList.Add(item.Key);
        }

        // The finished list is sent and the unfinished dictionary rebuilt at once; the follow-up
        // queue is left as it was.
        SendGuideFinishedRecord();

        CheckGuideFinished();
    }
    #endregion

    #region 网络请求

    //清数据
    public void Reset()
    {
        // Clears the id lists and interrupts any module opening or guide in progress; the derived
        // dictionaries keep their contents until the next full record rebuilds them.
        m_hasReceiveGuideData = false;
        m_hasModuleOpenedList.Clear();
        m_hasGuideFinishedList.Clear();
        GameModuleMgr.InterruptModuleOpenning();
        UIGuideMgr.InterruptGuide();
    }

    /// <summary>
    /// Handles the full record. On code 0 it replaces both id lists from content, where "-1" marks
    /// every configured id and any other value is a '|'-joined id list, then rebuilds the derived
    /// state; any other code leaves everything unchanged.
    /// </summary>
    public void ReceiveAllRecord(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            m_hasModuleOpenedList.Clear();
            m_hasGuideFinishedList.Clear();

            JSONObject info = packet.jsonObj.getJSONObject("content");
            string sysOpenState = info.getString("sysOpenState");
            if (sysOpenState == "-1")
            {
                Dictionary<string, ModulePrototype> openModuleDict = GameModuleConfig.s_moduleOpenDict;
                if (openModuleDict.Count > 0)
                {
                    foreach (KeyValuePair<string, ModulePrototype> item in openModuleDict)
                    {
                        m_hasModuleOpenedList.Add(item.Key);
                    }
                }
            }
            else
            {
                // Empty pieces, such as those from a doubled or trailing '|' or from an empty
                // string, are skipped, so "A||B|" yields A and B.
                string[] sysOpenStateArray = sysOpenState.Split('|');
                if (sysOpenStateArray.Length > 0)
                {
                    for (int i = 0; i < sysOpenStateArray.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(sysOpenStateArray[i]))
                        {
                            m_hasModuleOpenedList.Add(sysOpenStateArray[i]);
                        }
                    }
                }
            }
            

            string guiderInfo = info.getString("guiderInfo");
            if (guiderInfo == "-1")
            {
                Dictionary<string, UIGuideInfo> guideDataDict = UIGuideConfig.s_guideDataDict;
                if (guideDataDict.Count > 0)
                {
                    foreach (KeyValuePair<string, UIGuideInfo> item in guideDataDict)
                    {
                        m_hasGuideFinishedList.Add(item.Key);
                    }
                }
            }
            else
            {
                string[] guiderInfoArray = guiderInfo.Split('|');
                if (guiderInfoArray.Length > 0)
                {
                    for (int i = 0; i < guiderInfoArray.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(guiderInfoArray[i]))
                        {
                            m_hasGuideFinishedList.Add(guiderInfoArray[i]);
                        }
                    }
                }
            }

            // Order matters: the follow-up search reads the unfinished dictionary that
            // CheckGuideFinished has just rebuilt, and the received flag is set only once all
            // derived state is ready.
            CheckModuleOpened();
            CheckGuideFinished();
            GetAllUnfinishFollowGuides();
            m_hasReceiveGuideData = true;

            MainThread.instance.nguiManager.mainCityAgent.UpdateAlreadyOpenSys();
        }
    }

    #region 系统模块开启记录

    //每开启一个新模块后要赋值数据并自动发送到服务端保存
    public void SendModuleOpenedRecord(string openedModuleId = null)
    {
        // Adds the new id only if it is non-empty and not yet present, then sends the whole list
        // rather than just the new id; with no argument it resends the current list, as
        // OpenAllModule does.
        if(!string.IsNullOrEmpty(openedModuleId) && !m_hasModuleOpenedList.Contains(openedModuleId))
        {
            m_hasModuleOpenedList.Add(openedModuleId);
        }
        
        string data = null;
        if (m_hasModuleOpenedList.Count > 0)
        {
            // Joins with '|' in list order, so A, B, C becomes "A|B|C"; nothing is sent when the
            // list is empty.
            data = m_hasModuleOpenedList[0];
            for (int i = 1; i < m_hasModuleOpenedList.Count; i++)
            {
                if (string.IsNullOrEmpty(m_hasModuleOpenedList[i]))
                {
                    continue;
                }
                data += "|" + m_hasModuleOpenedList[i];
            }

            SendModuleOpenedData(data);
        }
    }

    /// <summary>
    /// Wraps the joined string under the key openState in a set packet; the server's answer comes
    /// back through ReceiveModuleOpenedRecord.
    /// </summary>
    public void SendModuleOpenedData(string data)
    {
        Dictionary<string, object> sendData = new Dictionary<string, object>();
        sendData.Add("openState", data);
        Packet packet = new Packet((int)ITEM_OP.OPEN_SYS_STATE_SET, (int)Utility.ServerModule.SYS_OPEN_STATE, new JSONObject(sendData));
        MainThread.instance.net.SocketSend(packet);
    }

    /// <summary>
    /// Replaces the opened list with the server's copy, where "-1" again means every configured
    /// module, and rebuilds the unopened dictionary. A non-zero code keeps the local list,
    /// including any id added before sending.
    /// </summary>
    public void ReceiveModuleOpenedRecord(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            m_hasModuleOpenedList.Clear();

            string recordData = packet.jsonObj.getString("content");
            if (recordData == "-1")
            {
                Dictionary<string, ModulePrototype> openModuleDict = GameModuleConfig.s_moduleOpenDict;
                if (openModuleDict.Count > 0)
                {
                    foreach (KeyValuePair<string, ModulePrototype> item in openModuleDict)
                    {
                        m_hasModuleOpenedList.Add(item.Key);
                    }
                }
            }
            else
            {
                string[] array = recordData.Split('|');
                if (array.Length > 0)
                {
                    for (int i = 0; i < array.Length; i++)
                    {
                        if (string.IsNullOrEmpty(array[i]))
                        {
                            continue;
                        }
                        m_hasModuleOpenedList.Add(array[i]);
                    }
                }
            }

            CheckModuleOpened();
        }
    }
    #endregion

    #region 系统引导已经完成记录

    /// <summary>
    /// Marks a guide finished locally at once, so IsHasSendFinishedGuide is true immediately, then
    /// sends the full '|'-joined finished list. The unfinished dictionary changes only when the
    /// reply reaches ReceiveGuideFinishedRecord.
    /// </summary>
    public void SendGuideFinishedRecord(string finishedGuideId = null)
    {
        if (!string.IsNullOrEmpty(finishedGuideId) && !m_hasGuideFinishedList.Contains(finishedGuideId))
        {
            m_hasGuideFinishedList.Add(finishedGuideId);
        }

        string data = null;
        if (m_hasGuideFinishedList.Count > 0)
        {
            data = m_hasGuideFinishedList[0];
            for (int i = 1; i < m_hasGuideFinishedList.Count; i++)
            {
                if (string.IsNullOrEmpty(m_hasGuideFinishedList[i]))
                {
                    continue;
                }
                data += "|" + m_hasGuideFinishedList[i];
            }

            SendGuideFinishedData(data);
        }
    }

    public void SendGuideFinishedData(string data)
    {
        Dictionary<string, object> sendData = new Dictionary<string, object>();
        // The key guiderInfo matches the field name read from the full record.
        sendData.Add("guiderInfo", data);
        Packet packet = new Packet((int)ITEM_OP.GUIDE_SET, (int)Utility.ServerModule.SYS_OPEN_STATE, new JSONObject(sendData));
        MainThread.instance.net.SocketSend(packet);
    }

    /// <summary>
    /// Same replace-and-rebuild as for modules; the follow-up queue is not recomputed here.
    /// </summary>
    public void ReceiveGuideFinishedRecord(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            m_hasGuideFinishedList.Clear();

            string recordData = packet.jsonObj.getString("content");
            if (recordData == "-1")
            {
                Dictionary<string, UIGuideInfo> guideDataDict = UIGuideConfig.s_guideDataDict;
                if (guideDataDict.Count > 0)
                {
                    foreach (KeyValuePair<string, UIGuideInfo> item in guideDataDict)
                    {
                        m_hasGuideFinishedList.Add(item.Key);
                    }
                }
            }
            else
            {
                string[] array = recordData.Split('|');
                if (array.Length > 0)
                {
                    for (int i = 0; i < array.Length; i++)
                    {
                        if (string.IsNullOrEmpty(array[i]))
                        {
                            continue;
                        }
                        m_hasGuideFinishedList.Add(array[i]);
                    }
                }
            }

            CheckGuideFinished();
        }
    }
    #endregion

    #endregion
}
