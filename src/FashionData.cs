/*
 * Tracks one hero's fashion state: the id of the fashion currently worn, the owned entries with
 * their expiry, and the configured FashionInfo for each owned id. InitHave rebuilds both owned
 * lists from a server JSON array and then asks the hero's attribute agent to recompute. For that
 * reason roleData must be set, through the constructor or SetRoleData, before InitHave runs. The
 * capacity and attribute getters sum over the FashionInfo list, while the expiry check works on
 * the owned-entry list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class FashionData 
{
    private bool isInit;
    //该fashion所属于的英雄，new FashionData时传入
    private RoleData roleData;
    //当前已激活的时装数据
    public string m_currentInfoID = "-1";
    // 已拥有
    private List<FashionHaveInfo> m_haveFashionList = new List<FashionHaveInfo>();
    // 已激活
    private List<FashionInfo> m_haveFashionInfo = new List<FashionInfo>();
    //fashion通过传入其所属的英雄，来初始化所属部分
    public FashionData(RoleData roleData)
    {
        this.roleData = roleData;
    }
    private UIFashionAgent m_fashionAgent;
    public bool IsHaveFashion
    {
        // "-1" is the value for no fashion worn; GetCurInfo and GetCurFashionMod test against the
        // same value.
        get { return m_currentInfoID != "-1"; }
    }
    //设置所属的英雄
    public void SetRoleData(RoleData roleData)
    {
        this.roleData = roleData;
    }
    //通过服务器数据，初始化信息
    public void Init(string data)
    {
        int one;
        // The value is kept only if it parses as an int, so "1203" is stored, while "abc" or ""
        // leaves the previous id in place.
        if (!int.TryParse(data, out one))
        {
          return;
        }
        this.m_currentInfoID = data;
    }
    public void InitHave(JSONArray objArray,bool isShowChage = false)
    {
        // Both lists are cleared first, so each call replaces the owned set rather than merging
        // into it. m_haveFashionList gets one entry per server record, and m_haveFashionInfo gets
        // only the ids with a FashionInfo config.
        m_haveFashionInfo.Clear();
        m_haveFashionList.Clear();
        for (int i = 0; i < objArray.Count() ; i++)
        {
            JSONObject beanJson = objArray.getJSONObject(i);
            FashionHaveInfo haveInfo = new FashionHaveInfo();
            haveInfo.id = beanJson.getString("id");
            // A null lookup still lets the owned entry be recorded; that id is only left out of
            // the FashionInfo list that the capacity and attribute sums read.
            FashionInfo info = FashionInfo.GetInfo(haveInfo.id);
            haveInfo.endTime = UIHelper.JavaTicks2DateTime(beanJson.getLong("endDate"));
            haveInfo.haveTimeLimit = beanJson.getBoolean("haveTimeLimit");
            if (!m_haveFashionList.Contains(haveInfo))
                m_haveFashionList.Add(haveInfo);
            if(info != null)
            {
                if (!m_haveFashionInfo.Contains(info))
                    m_haveFashionInfo.Add(info);
            }
        }
        // Runs once after the whole array is read, with isShowChage passed through unchanged.
        roleData.m_attriAgent.RefreshRoleAttribute(isShowChage);
    }
    public void ChangeFashion(string changeId)
    {
        m_currentInfoID = changeId;
    }
    public void ActivateFashion(string activateId)
    {
    }
    //通过数据移交，获取当前已激活的时装info数据
    public FashionInfo GetCurInfo()
    {
        if (m_currentInfoID == "-1")
        {
            return null;
        }
        // Returns null both for "-1" and for an id that has no FashionInfo entry.
        return FashionInfo.GetInfo(m_currentInfoID);
    }
    // 获取已激活的时装
    public List<FashionInfo> GeiCurListInfo()
    {
        if (m_haveFashionInfo != null)
        {
            // The live list itself is returned, so changes made by a caller reach this object.
            return m_haveFashionInfo;
        }
        return null;
    }

    // 获取到时间限制时装信息
    public List<FashionHaveInfo> GeiFashionLimitInfo()
    {
        if (m_haveFashionList != null)
        {
            return m_haveFashionList;
        }
        return null;
    }

    /// <summary>
    /// 获取英雄当前模型modelId，通过fashion数据
    /// </summary>
    public string GetCurFashionMod()
    {
        if (m_currentInfoID == "-1")
            return null;
        if (FashionInfo.GetInfo(m_currentInfoID) != null)
        {
            return FashionInfo.GetInfo(m_currentInfoID).m_fashion_modle;
        }
        else
        {
            // An id with no config logs an error and yields null, the same result as "-1".
            Debuger.LogError("找不到时装id=" + m_currentInfoID);
        }
        return null;
    }

    //判断该id的fashion是否已经拥有
    public bool IsHave(string id)
    {
        m_fashionAgent = MainThread.instance.nguiManager.fashionAgent;
        bool isHave = false;
        // Scans the whole list without stopping at the first match; the result is true if any
        // entry has the id.
        for (int i = 0; i < m_haveFashionList.Count; i++)
        {
            if (id == m_haveFashionList[i].id)
            {
                isHave = true;
            }
        }

        return isHave;
    }
    public bool IsNoBuy(string name)
    {
        List <FashionInfo> fashionList = new List<FashionInfo>(FashionInfo.GetInfoList(name));
        for (int i = 0; i < fashionList.Count; i++)
        {
            FashionInfo info = fashionList[i];
            // Returns true as soon as one fashion listed under name is unowned, has m_limitTime
            // below zero and has m_isFormer equal to 0.
            if ((!IsHave(info.m_prop_id)) && (info.m_limitTime < 0) && (info.m_isFormer == 0))
                return true;
        }
        return false;
    }


    public bool IsCanBuy(string id)
    {
        if (FashionInfo.GetWayId(id) != -1 && FashionInfo.GetWayId(id) != 1)
            return true;
        return false;
    }
    /// <summary>
    /// 获取是否有背景小红点
    /// </summary>
    public bool GetFashionSign()
    {
        return false;
    }

    public FashionHaveInfo GetHaveFashionInfo(string id)
    {
        // When no entry matches, this fresh instance is returned with a null id, DateTime.MinValue
        // as endTime and haveTimeLimit false. If several entries match, the last one wins.
        FashionHaveInfo haveInfo = new FashionHaveInfo();
        foreach (FashionHaveInfo fo in m_haveFashionList)
        {
            if (fo.id == id)
            {
                haveInfo = fo;
            }
        }

        return haveInfo;
    }

    /// <summary>
    /// 时装是否已经超过时间
    /// </summary>
    public void CheckIsPassTime()
    {
        List<FashionHaveInfo> fashionDataList = GeiFashionLimitInfo();
        // This list is the same object as m_haveFashionList, so walking it from the end keeps
        // Remove from shifting entries not yet visited.
        for (int i = fashionDataList.Count - 1; i >= 0; i--)
        {
            FashionHaveInfo info = fashionDataList[i];
            if (info.haveTimeLimit)
            {
                DateTime svTime = ServerTimeSynch.GetServerTime();
                // The test is strictly later than endTime, so an entry whose end equals the server
                // time is kept.
                if (svTime > info.endTime)
                {
                    m_haveFashionList.Remove(info);
                }
            }           
        }
        // Attributes are recomputed once after all removals, with the change display off.
        roleData.m_attriAgent.RefreshRoleAttribute(false);
    }

    // 获取战斗力加成
    public float GetCapacityRate()
    {
        List<FashionInfo> fashionList = GeiCurListInfo();
        float capacity = 0;
        if (fashionList != null)
        {
            for (int i = 0; i < fashionList.Count; i++)
            {
                capacity += fashionList[i].m_capacityRate;
            }
        }
        return capacity;
    }

    public float GetCapacityValue()
    {
        List<FashionInfo> fashionList = GeiCurListInfo();
        float capacity = 0;
        if (fashionList != null)
        {
            for (int i = 0; i < fashionList.Count; i++)
            {
                capacity += fashionList[i].m_capacityValue;
            }
        }
        return capacity;
    }
    // 获取加成属性
    public ComAttribute GetAttribute()
    {
        List<FashionInfo> fashionList = GeiCurListInfo();
        ComAttribute comAttribute = new ComAttribute();
        foreach (FashionInfo info in fashionList)
        {
            if (info != null)
            {
                ItemPrototype tempPrototype = MainThread.instance.itemManager.GetItemPrototype(info.m_prop_id);
                // Adds the copy returned by GetAttributeCopy rather than the prototype's own
                // attribute object, once for each activated fashion.
                comAttribute.AddAttribute(Config.instance.GetAttributeCopy(tempPrototype.attribute));
            }
        }
        return comAttribute;
    }

    /// <summary>
    /// This type is separate from UIFashionAgent.FashionHaveInfo despite having the same fields, so
    /// a value of one can't be passed as the other.
    /// </summary>
    public class FashionHaveInfo
    {
        public string id;
        public DateTime endTime;
        public bool haveTimeLimit;
    }
}
