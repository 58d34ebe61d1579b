/*
 * Holds the client-side state for normal missions (main, branch and other types), daily missions
 * and achievements, and works out whether the main-city mission red dot should show. The Init
 * methods rebuild each collection from server JSON, look up every taskId through
 * UIMissionConfigLoad and drop ids that have no config. ChangeMissionData applies status pushes
 * and the Update methods apply claims; each of these ends by calling ShowOrHideFlag, which reads
 * all three collections. dailyData and achieveData stay null until their Init methods run, so
 * pushes and claims for those types need that init to have happened first.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIMissionAgent
{

	public UIMissionPanelNew missionPanel;
    public UIGetRewardTip getRewardPanel;

	/// <summary>
	/// Holds every mission whose type is neither Daily nor Achievement. A claimed entry is removed
	/// from this list by UpdateNormalData instead of being kept with a new status.
	/// </summary>
	private List<missionData> missionNormalDataList = new List<missionData>();    //任务列表数据

    private DailyData dailyData = null;     //每日任务数据
    private AchieveData achieveData = null; //成就任务数据

    /// <summary>
    /// Set together with isHaveMainTaskReward by ChangeMissionData on any non-new Main update, and
    /// consumed once by OpenMainTaskRewardPanel.
    /// </summary>
    private string nowMainTaskId;   //当前奖励跳转主线任务id
    private bool isHaveMainTaskReward; //是否有弹出跳转领取奖励

    public int normalTipNum;    //主界面主线任务红点提示数量
    public int dailyTipNum;     //主界面活跃度任务红点提示数量
    public int achieveTipNum;   //主界面成就任务红点提示数量
    public bool isDailyRefresh; //活跃度任务跨天刷新数据

	public List<missionData> m_missionNormalDataList {
		get{ return missionNormalDataList; }
		set{ missionNormalDataList = value; }
	}
	public DailyData m_dailyData {
		get{ return dailyData; }
		set { dailyData = value; }
	}
	public AchieveData m_achieveData {
		get{ return achieveData; }
		set { achieveData = value; }
	}
	public UIMissionAgent () {
		Singleton<missionNetMessage>.Instance.InitAgent(this);
	}

	public void InitPanel (UIMissionPanelNew panel) {
		missionPanel = panel;
	}
    public void InitRewardPanel(UIGetRewardTip panel)
    {
        getRewardPanel = panel;
    }

    //初始化主线任务数据
	public void InitMainTask (JSONArray jsonArray) {
		missionNormalDataList.Clear();
		for (int i=0;i<jsonArray.Count();i++) {
			missionData d = new missionData();
			JSONObject contentJson = jsonArray.getJSONObject(i);
			MissionConfig _configData = UIMissionConfigLoad.GetMissionConfigById(contentJson.getString("taskId"));
			int _status = contentJson.getInt("status");
			int _progress = contentJson.getInt("progress");
			d.configData = _configData;
			d.status = _status;
			d.progress = _progress;
			if(_configData != null)
			{
				missionNormalDataList.Add(d);
			}
		}
	}

    //初始化每日任务数据
	public void InitDailyTask (JSONArray jsonArray, int livelyNum, JSONArray livelyRewList) {
		dailyData = new DailyData();
		dailyData.livelyNum = livelyNum;
		for (int i=0;i<jsonArray.Count();i++) {
			missionDailyData d = new missionDailyData();
			JSONObject contentJson = jsonArray.getJSONObject(i);
			MissionConfig _configData = UIMissionConfigLoad.GetMissionConfigById(contentJson.getString("taskId"));
			int _status = contentJson.getInt("status");
			int _progress = contentJson.getInt("progress");
			d.configData = _configData;
			d.status = _status;
			d.progress = _progress;
			if(_configData != null)
			{
				dailyData.configDataList.Add(d);
			}
		}
		for(int i = 0;i < livelyRewList.Count();i++)
		{
			dailyData.livelyRewList.Add(livelyRewList.getInt(i));
		}
    }

    //初始化成就数据
	public void InitAchieveData (JSONArray jsonArray) {
		achieveData = new AchieveData();
		List<MissionAchieveData> dataList = new List<MissionAchieveData>();
		for (int i=0;i<jsonArray.Count();i++) {
			MissionAchieveData d = new MissionAchieveData();
			JSONObject contentJson = jsonArray.getJSONObject(i);
			MissionConfig _configData = UIMissionConfigLoad.GetMissionConfigById(contentJson.getString("taskId"));
			int _status = contentJson.getInt("status");
			int _progress = contentJson.getInt("progress");
			d.configData = _configData;
			d.status = _status;
			d.progress = _progress;
			if(_configData != null)
			{
				dataList.Add(d);
			}
		}
		achieveData.Init(dataList);
	}

    //根据服务端推送改变任务状态
	public void ChangeMissionData (string taskId, int status, bool isNew, int progress) {
		MissionConfig _configData = UIMissionConfigLoad.GetMissionConfigById(taskId);
		if(_configData.missionType == MissionConfig.MissionType.Daily)
		{
			if(isNew)
			{
				missionDailyData _dailyTaskData = new missionDailyData();
				_dailyTaskData.configData = _configData;
				_dailyTaskData.status = status;
				_dailyTaskData.progress = progress;
				dailyData.configDataList.Add(_dailyTaskData);
			}
			else
			{
				int index = 0;
				foreach(missionDailyData i in dailyData.configDataList)
				{
					if(i.configData.id == taskId)
					{
						i.status = status;
						i.progress = progress;
						break;
					}
					index++;
				}
			}
		}
		else if(_configData.missionType == MissionConfig.MissionType.Achievement)
		{
			if(isNew)
			{
				MissionAchieveData _achieveData = new MissionAchieveData();
				_achieveData.configData = _configData;
				_achieveData.status = status;
				_achieveData.progress = progress;
				// Unlike AchieveData.Init, a push never creates a bucket: a new achievement whose
				// type had no entries at init is logged and dropped.
				int _key = (int)_achieveData.configData.achieveType;
				if(achieveData.achieveDataDic.ContainsKey(_key))
				{
					achieveData.achieveDataDic[_key].Add(_achieveData);
				}
				else
				{
					Debuger.LogError("服务端推送数据有误，不存在成就类型值:" + _key);
				}
			}
			else
			{
				int index = 0;
				if(achieveData.achieveDataDic.ContainsKey((int)_configData.achieveType))
				{
					foreach(MissionAchieveData i in achieveData.achieveDataDic[(int)_configData.achieveType])
					{
						if(i.configData.id == taskId)
						{
							i.status = status;
							i.progress = progress;
							break;
						}
						index++;
					}
				}
				else
				{
					Debuger.LogError("服务端推送数据有误，不存在成就类型值:" + (int)_configData.achieveType);
				}
			}
		}
		else
		{
			if(isNew)
			{
				missionData _missionData = new missionData();
				_missionData.configData = _configData;
				_missionData.status = status;
				_missionData.progress = progress;
				missionNormalDataList.Add(_missionData);
			}
			else
			{
				int index = 0;
				foreach(missionData i in missionNormalDataList)
				{
					if(i.configData.id == taskId)
					{
						i.status = status;
						i.progress = progress;
						break;
					}
					index++;
				}
			}
		}

        
        // Any non-new update of a Main mission, whatever its status, arms the reward popup for
        // that id. A later update overwrites nowMainTaskId if the panel has not been opened yet.
        if (_configData.missionType == MissionConfig.MissionType.Main && !isNew)
        {
            nowMainTaskId = taskId;
            isHaveMainTaskReward = true;
        }

        ShowOrHideFlag();
    }

    //判断当前是否存在主线任务
    public bool IsHaveMainMissionGo()
    {
        bool isHave = false;

        foreach (missionData i in missionNormalDataList)
        {
            if (i.configData.missionType == MissionConfig.MissionType.Main && i.status == 1)
            {
                isHave = true;
            }
        }

        return isHave;
    }

    //更新完成且领取的任务数据
	public void UpdateNormalData (string taskId) {
		int index = -1;
		int i = 0;
		foreach(missionData data in missionNormalDataList)
		{
			if(data.configData.id == taskId)
			{
				index = i;
				break;
			}
			i++;
		}
		if(index != -1)
		{
			missionNormalDataList.RemoveAt(index);
		}

        ShowOrHideFlag();
	}

	//更新完成且领取的成就任务数据
	public void UpdateAchieveData (string taskId) {
		int key = -1;
		int index = -1;
		int j = 0;
		foreach(KeyValuePair<int, List<MissionAchieveData>> i in achieveData.achieveDataDic)
		{
			int k = 0;
			foreach(MissionAchieveData data in i.Value)
			{
				if(data.configData.id == taskId)
				{
					index = k;
					break;
				}
				k++;
			}
			if(index != -1)
			{
				key = i.Key;
				break;
			}
			j++;
		}
		if(key != -1 && index != -1)
		{
			achieveData.achieveDataDic[key].RemoveAt(index);
		}

        ShowOrHideFlag();
	}

	//更新完成且领取的每日任务数据
	public void UpdateDailyData (int livelyNum, string taskId) {
		dailyData.livelyNum += livelyNum;
		int index = -1;
		int i = 0;
		foreach(missionDailyData data in dailyData.configDataList)
		{
			if(data.configData.id == taskId)
			{
				index = i;
				if (data.configData.eventType == MissionConfig.EventType.WealMonth || data.configData.eventType == MissionConfig.EventType.WealWeek)
				{
					//礼包任务需要更新任务表
					MainThread.instance.nguiManager.shopInfoAgent.isGetNewRechargeData = false;
				}

				break;
			}
			i++;
		}
		if(index != -1)
		{
			dailyData.configDataList[index].status = 3;
		}

        ShowOrHideFlag();
	}

    //更新完成且领取的每日任务活跃度领取数据
	public void UpdateDailyRewardData (JSONArray livelyRewList) {
		List<int> _livelyList = new List<int>();
		for(int i = 0;i < livelyRewList.Count();i++)
		{
			_livelyList.Add(livelyRewList.getInt(i));
		}
		dailyData.livelyRewList.Clear();
		dailyData.livelyRewList.AddRange(_livelyList);

        ShowOrHideFlag();
	}

    //打开跳转主线任务领取奖励面板
    public void OpenMainTaskRewardPanel()
    {
        //显示完成主线任务获得的奖励
        if(isHaveMainTaskReward)
        {
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETMAINTASKREWARD_NEW), nowMainTaskId, false);
            isHaveMainTaskReward = false;
        }
    }

    //刷新主界面红点
    public void ShowOrHideFlag()
    {
        UIPanelMainCity.SetMissionGuideTipsActive(IsHaveMainMissionGo());

        foreach (missionData i in missionNormalDataList)
        {
            if(i.status == 2)
            {
                MainThread.instance.nguiManager.mainCityAgent.ShowFlag(SystemManager.SystemEnum.mission);
                return;
            }
        }
        // The daily checks run only for summoner level 1 or higher with daily data loaded. In the
        // else branch, logs fire only for missing data, so a low-level player who has data gets no
        // log.
        if(GameData.instance.summoner.level >= 1 && dailyData != null && dailyData.configDataList != null)
        {
            foreach (missionDailyData i in dailyData.configDataList)
            {
                if (i.status == 2)
                {
                    MainThread.instance.nguiManager.mainCityAgent.ShowFlag(SystemManager.SystemEnum.mission);
                    return;
                }
            }
            //活力奖励是否可领取
            List<int> rewList = new List<int>();
            rewList.AddRange(dailyData.livelyRewList);
            Dictionary<float, DailyConfig> canGetDic = new Dictionary<float, DailyConfig>(UIMissionConfigLoad.dailyConfigDic);
            foreach (int rewId in rewList) 
            {
                if (canGetDic.ContainsKey(rewId))
                {
                    canGetDic.Remove(rewId);
                }
            }
            // Only the first remaining entry the dictionary yields is tested. For example, with
            // thresholds 30, 60 and 90, 30 already claimed and 60 yielded first, a total of 45
            // reaches the break and shows nothing here, while a total of 65 shows the dot.
            foreach (var item in canGetDic) 
            {
                if (item.Key <= dailyData.livelyNum) 
                {
                    MainThread.instance.nguiManager.mainCityAgent.ShowFlag(SystemManager.SystemEnum.mission);
                    return;
                }
                else 
                {
                    break;
                }
            }
        }
        else
        {
            if (dailyData == null)
            {
                Debuger.LogError("没有初始化每日任务数据,服务端没有下发数据");
            }
            else if (dailyData.configDataList == null)
            {
                Debuger.LogError("服务端下发的任务ID在本地Csv表找不到");
            }
        }
        // Every achievement bucket is checked. A null achieveData is logged, and control then
        // falls through to HideFlag.
        if(achieveData != null && achieveData.achieveDataDic != null)
        {
            foreach (var kvp in achieveData.achieveDataDic)
            {
                foreach (var data in kvp.Value)
                {
                    if (data.status == 2)
                    {
                        MainThread.instance.nguiManager.mainCityAgent.ShowFlag(SystemManager.SystemEnum.mission);
                        return;
                    }
                }
            }
        }
        else
        {
            if (achieveData == null)
                Debuger.LogError("没有初始化成就数据,服务端没有下发数据");
        }

        MainThread.instance.nguiManager.mainCityAgent.HideFlag(SystemManager.SystemEnum.mission);
    }
}
