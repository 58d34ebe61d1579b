/*
 * Client-side store for four friend lists: friends, found or recommended players, received gifts
 * and incoming requests, filled from server JSON by UIFriendAgent's handlers. Each list has at
 * most one UI callback. Set methods replace a list wholesale, Add methods merge by m_uuid and skip
 * duplicates, and each then hands the live list object to its callback. Friends are sorted by
 * online state, gifts and requests newest first, and requests are trimmed to
 * UIFriendAgent.MaxFriendRequestCount.
 */
using System;
using System.Collections.Generic;

public class UIFriendData {


	/// <summary>
	/// Public lists handed to callbacks by reference, so the UI sees every later change to them.
	/// </summary>
	public List<FriendDataMine> m_myFriendDatas = new List<FriendDataMine>();
	public List<FriendDataFound> m_foundFriendDatas = new List<FriendDataFound>();
	public List<FriendDataGift> m_friendGiftDatas = new List<FriendDataGift>();
	public List<FriendDataRequest> m_friendRequestDatas = new List<FriendDataRequest>();


	private Action<List<FriendDataMine>> ShowMyFriendListEvent;
	private Action<List<FriendDataFound>> ShowRecommendFriendListEvent;
	private Action<List<FriendDataFound>> ShowFoundFriendListEvent;
	private Action<List<FriendDataGift>> ShowFriendGiftListEvent;
	private Action<List<FriendDataRequest>> ShowFriendRequestListEvent;
	/// <summary>
	/// Public so UIFriendAgent can invoke it directly after a give-all reply.
	/// </summary>
	public Action SetAllGiftsHasGiveEvent;


	#region 操作函数

	/// <summary>
	/// 获取好友个数
	/// </summary>
	public int MyFriendCnt
	{
		get
		{
			return m_myFriendDatas.Count;
		}
	}





	/// <summary>
	/// 获取好友礼物个数
	/// </summary>
	public int FriendGiftCnt
	{
		get
		{
			return m_friendGiftDatas.Count;
		}
	}

	/// <summary>
	/// 获取好友请求个数
	/// </summary>
	public int FriendRequestCnt
	{
		get
		{
			return m_friendRequestDatas.Count;
		}
	}

	public bool HasFriendFound()
	{
		if (m_foundFriendDatas.Count > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 是否有礼物
	/// </summary>
	public bool HasFriendGift()
	{
		if (m_friendGiftDatas.Count > 0)
		{
			return true;
		}

		return false;
	}

	public bool HasFriendRequest()
	{
		if (m_friendRequestDatas.Count > 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 设置赠送好友礼物后的回调
	/// </summary>
	public void SetAllGiftsHasGiveCallback(Action callback)
	{
		SetAllGiftsHasGiveEvent = callback;
	}


	#endregion












	/// <summary>
	/// 设置显示好友列表的回调
	/// </summary>
	public void SetShowMyFriendListCallback(Action<List<FriendDataMine>> callback)
	{
		ShowMyFriendListEvent = callback;
	}

	public List<long> GetAllCanGiveGiftFriendIds()
	{
		// Order follows the current, already sorted, friend list.
		List<long> ids = new List<long>();
		for (int i = 0; i < m_myFriendDatas.Count; i++)
		{
			if (m_myFriendDatas[i].m_hasGift)
			{
				ids.Add(m_myFriendDatas[i].m_uuid);
			}
		}
		return ids;
	}

	/// <summary>
	/// 设置我的好友信息
	/// </summary>
	public void SetMyFriendList(JSONObject jObj)
	{
		m_myFriendDatas.Clear();
		// The key "frientInfoList" is spelled as the server sends it and must match exactly.
		JSONArray jArray = jObj.getJSONArray("frientInfoList");
		for (int i = 0; i < jArray.length(); i++)
		{
			FriendDataMine fData = new FriendDataMine();
			fData.ParseJsonData(jArray.getJSONObject(i));
			m_myFriendDatas.Add(fData);
		}
		m_myFriendDatas.Sort(FriendMineCompare);
		if (ShowMyFriendListEvent != null)
		{
			ShowMyFriendListEvent(m_myFriendDatas);
		}
	}

	/// <summary>
	/// Friends who are not offline come first, because false compares below true. Among them,
	/// higher m_level comes first. Among offline friends, smaller m_offLineTime comes first.
	/// </summary>
	private int FriendMineCompare(FriendDataMine a, FriendDataMine b)
	{
		if (a.m_isOffLine == b.m_isOffLine)
		{
			if (a.m_isOffLine)
			{
				return a.m_offLineTime.CompareTo(b.m_offLineTime);
			}
			else
			{
				return b.m_level.CompareTo(a.m_level);
			}
		}
		return a.m_isOffLine.CompareTo(b.m_isOffLine);
	}


	/// <summary>
	/// 添加好友到我的好友列表
	/// </summary>
	public void AddMyFriendList(JSONObject jObj)
	{
		// Each incoming entry is compared with the growing list, so duplicates inside one message
		// are also skipped. The list is not re-sorted after adding.
		int addCount = 0;
		JSONArray jArray = jObj.getJSONArray("frientInfoList");
		for (int i = 0; i < jArray.length(); i++)
		{
			FriendDataMine fData = new FriendDataMine();
			fData.ParseJsonData(jArray.getJSONObject(i));
			if (m_myFriendDatas.Count == 0)
			{
				m_myFriendDatas.Add(fData);
				addCount += 1;
			}
			else
			{
				bool hasSame = false;
				foreach (FriendDataMine f in m_myFriendDatas)
				{
					if (f.m_uuid == fData.m_uuid)
					{
						hasSame = true;
						Debuger.LogError("添加到相同的好友，id:" + f.m_uuid);
						break;
					}
				}
				if (hasSame == false)
				{
					m_myFriendDatas.Add(fData);
					addCount += 1;
				}
			}
			
		}
		// The UI is notified only when at least one friend was actually added.
		if (addCount > 0 && ShowMyFriendListEvent != null)
		{
			ShowMyFriendListEvent(m_myFriendDatas);
		}
	}

	/// <summary>
	/// 删除我的好友
	/// </summary>
	public void RemoveFriend(long friendId)
	{
		// Removes the first match only, and breaks at once, because changing a List during foreach
		// throws on the next step.
		foreach (FriendDataMine f in m_myFriendDatas)
		{
			if (f.m_uuid == friendId)
			{
				m_myFriendDatas.Remove(f);
				if (ShowMyFriendListEvent != null)
				{
					ShowMyFriendListEvent(m_myFriendDatas);
				}
				break;
			}
		}
	}











	/// <summary>
	/// 设置显示搜索的好友（根据名字或者id）的回调
	/// </summary>
	public void SetShowFoundFriendListCallback(Action<List<FriendDataFound>> callback)
	{
		ShowFoundFriendListEvent = callback;
	}

	/// <summary>
	/// 设置推荐好友
	/// </summary>
	public void SetFoundFriendList(JSONObject jObj)
	{
		m_foundFriendDatas.Clear();
		JSONArray jArray = jObj.getJSONArray("frientInfoList");
		for (int i = 0; i < jArray.length(); i++)
		{
			FriendDataFound fData = new FriendDataFound();
			fData.ParseJsonData(jArray.getJSONObject(i));
			m_foundFriendDatas.Add(fData);
		}
		if (ShowFoundFriendListEvent != null)
		{
			ShowFoundFriendListEvent(m_foundFriendDatas);
		}
	}

	/// <summary>
	/// 根据id或者名字查找好友
	/// </summary>
	public void SetFindFriendByIdOrName(JSONObject jObj)
	{
		// A null argument clears the list and still notifies, so the UI shows an empty search.
		m_foundFriendDatas.Clear();
		if (jObj != null)
		{
			FriendDataFound fData = new FriendDataFound();
			fData.ParseJsonData(jObj);
			m_foundFriendDatas.Add(fData);
		}
		if (ShowFoundFriendListEvent != null)
		{
			ShowFoundFriendListEvent(m_foundFriendDatas);
		}
	}








	/// <summary>
	/// 设置显示接受礼物的回调
	/// </summary>
	public void SetShowFriendGiftListCallback(Action<List<FriendDataGift>> callback)
	{
		ShowFriendGiftListEvent = callback;
	}

	/// <summary>
	/// 设置朋友赠送的礼物
	/// </summary>
	public void SetFriendGiftList(JSONObject jObj)
	{
		m_friendGiftDatas.Clear();
		if (jObj != null)
		{
			JSONArray jArray = jObj.getJSONArray("list");
			for (int i = 0; i < jArray.length(); i++)
			{
				// One entry in "list" can expand into several gifts. A null or empty result adds
				// nothing.
				List<FriendDataGift> fDatas = FriendDataGift.ParseJsonList(jArray.getJSONObject(i));
				if (fDatas != null && fDatas.Count > 0)
				{
					foreach (FriendDataGift f in fDatas)
					{
						m_friendGiftDatas.Add(f);
					}
				}
			}
		}
		// The list is sorted and the callback fires even when it was cleared by null.
		m_friendGiftDatas.Sort(FriendGiftCompare);
		if (ShowFriendGiftListEvent != null)
		{
			ShowFriendGiftListEvent(m_friendGiftDatas);
		}
	}
	private int FriendGiftCompare(FriendDataGift a, FriendDataGift b)
	{
		// Descending m_giftTime puts the newest gift first.
		return b.m_giftTime.CompareTo(a.m_giftTime);
	}













	/// <summary>
	/// 设置显示接受加好友申请的回调
	/// </summary>
	public void SetShowFriendRequestListCallback(Action<List<FriendDataRequest>> callback)
	{
		ShowFriendRequestListEvent = callback;
	}

	/// <summary>
	/// Merges, sorts newest first, then trims. For example, 18 held, 5 new and a max of 20 gives 23
	/// sorted; RemoveRange(20, 3) drops the 3 oldest.
	/// </summary>
	public void AddFriendRequestList(JSONObject jObj)
	{
		int addCount = 0;
		JSONArray jArray = jObj.getJSONArray("frientInfoList");
		for (int i = 0; i < jArray.length(); i++)
		{
			FriendDataRequest fData = new FriendDataRequest();
			fData.ParseJsonData(jArray.getJSONObject(i));
			if (m_friendRequestDatas.Count == 0)
			{
				m_friendRequestDatas.Add(fData);
				addCount += 1;
			}
			else
			{
				bool hasSame = false;
				foreach (FriendDataRequest f in m_friendRequestDatas)
				{
					if (f.m_uuid == fData.m_uuid)
					{
						hasSame = true;
						Debuger.LogError("添加了相同的好友请求，id:" + f.m_uuid);
						break;
					}
				}
				if (hasSame == false)
				{
					m_friendRequestDatas.Add(fData);
					addCount += 1;
				}
			}
		}
		m_friendRequestDatas.Sort(FriendRequestTimeCompare);
		if (m_friendRequestDatas.Count > UIFriendAgent.MaxFriendRequestCount)
		{
			m_friendRequestDatas.RemoveRange(UIFriendAgent.MaxFriendRequestCount, m_friendRequestDatas.Count - UIFriendAgent.MaxFriendRequestCount);
		}
		// If nothing new was added, trimming alone does not notify the UI.
		if (addCount > 0 && ShowFriendRequestListEvent != null)
		{
			ShowFriendRequestListEvent(m_friendRequestDatas);
		}
	}

	private int FriendRequestTimeCompare(FriendDataRequest a, FriendDataRequest b)
	{
		return b.m_requestTime.CompareTo(a.m_requestTime);
	}

	/// <summary>
	/// 删除好友请求
	/// </summary>
	public void RemoveFriendRequest(FriendDataRequest data)
	{
		// An entry not in the list leaves it unchanged and fires no callback.
		if (m_friendRequestDatas.Contains(data))
		{
			m_friendRequestDatas.Remove(data);
			if (ShowFriendRequestListEvent != null)
			{
				ShowFriendRequestListEvent(m_friendRequestDatas);
			}
		}
	}







}
