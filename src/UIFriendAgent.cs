/*
 * Client-side controller for the friend feature. The constructor registers response handlers with
 * the network dispatcher. Each Send method builds a JSON packet and sends it over the main
 * thread's socket, and the matching private handler acts only when the reply has code 0 and a
 * non-empty body. Handlers update the shared UIFriendData, the claimed-gift counter, hints or the
 * player panel, and many then call SetRedFlag to refresh the social flag in the main city.
 * Claiming gifts runs as a loop: a claim reply stores the server's count, fires the count
 * callback, then asks for the gift list again.
 */
using System;
using System.Collections.Generic;

public class UIFriendAgent {
	
	/// <summary>
	/// Static limits start from these defaults and are overwritten by InitValue from config.
	/// Because they are static, every instance shares them, and UIFriendData.AddFriendRequestList
	/// reads MaxFriendRequestCount directly.
	/// </summary>
	public static int MaxFriendMineCount = 50;
	public static int MaxFriendRequestCount = 20;
	public static int MaxGetGiftCount = 20;
	/// <summary>
	/// Energy granted per claimed gift, used only to build the "+N" hints.
	/// </summary>
	public static int GiftEnergyCount = 1;

	/// <summary>
	/// Reset replaces this object, so callbacks registered on the old UIFriendData are dropped with
	/// it and must be registered again.
	/// </summary>
	public UIFriendData m_friendData = new UIFriendData();
	/// <summary>
	/// Count of gifts already claimed, taken from the server's giveGiftNums; it is only ever set
	/// from responses, never counted up locally.
	/// </summary>
	private int m_hasGetGiftCount;
	/// <summary>
	/// Holds a single callback; SetGetGiftCountCallback replaces any earlier one instead of adding
	/// to it.
	/// </summary>
	private Action SetGetGiftCountEvent;

	public UIFriendAgent()
	{
		//获取我的好友列表
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)MSG_OPCODE.FRIENDS_GETINFO, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, ReceiveGetMyFriendList);
		//赠送好友友情礼物
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)MSG_OPCODE.FRIENDS_GIVEEGIFT, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, ReceiveGiveFriendGiftResult);
		//根据召唤师id，获取召唤师信息
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)MSG_OPCODE.PVP_GETINFO, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, ReceivePlayerInfo);
		// Lookup by id and lookup by name share ReceivePlayerInfo, so the handler cannot tell
		// which request a reply answers.
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)MSG_OPCODE.PVP_GETINFO_BY_NAME, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, ReceivePlayerInfo);
		//一键赠送所有好友礼物
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)MSG_OPCODE.FRIENDS_GIVEALLEGIFT, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, ReceiveGiveAllFriendsGiftResult);
		//获取推荐好友列表
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)MSG_OPCODE.FRIENDS_GETRECOMMEND, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, ReceiveGetRecommendFriendList);
		//申请删除好友
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)MSG_OPCODE.FRIENDS_REQUSTDEL, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, ReceiveRequestDeleteFriend);
		//查找好友（根据玩家id或者名字）
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)MSG_OPCODE.FRIENDS_FINDFRIENDBYID, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, ReceiveFriendFoundResult);
		// As with player info, both find requests land in one handler that treats their replies
		// the same way.
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)MSG_OPCODE.FRIENDS_FINDFRIENDBYNAME, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, ReceiveFriendFoundResult);
		//获取好友请求列表
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)MSG_OPCODE.FRIENDS_GETREQUESTLIST, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, ReceiveGetFriendRequestList);
		//好友请求添加成功或者拒绝后，发送给请求方
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)MSG_OPCODE.PUSH_FRIENDS_ADD_SUCCESS, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, ReceiveAddFriendResult);
		//同意或者拒绝加好友
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)MSG_OPCODE.FRIENDS_AGREE_ADD, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, ReceiveAgreeAddFriendResult);
		//请求好友赠送的礼物列表
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)MSG_OPCODE.FRIENDS_GETALLGIFT, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, ReceiveGetFriendGiftList);
		//领取礼物
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)MSG_OPCODE.FRIENDS_GETGIFT_AND_GIVEGIFT, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, ReceiveGetFriendGiftResult);
		//一键领取所有礼物
		Singleton<NetCore.NetDispatcher>.Instance.registerMessage((int)MSG_OPCODE.FRIENDS_GETGIFT_AND_GIVEGIFT_ALL, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, ReceiveOneKeyGetAllGiftResult);
	}

	/// <summary>
	/// The fallbacks passed to TryGetIntValue match the field defaults, so a missing key leaves
	/// behaviour unchanged.
	/// </summary>
	public void InitValue()
	{
		Config.instance.TryGetIntValue("Friends:maxFriend", out MaxFriendMineCount, 50);
		Config.instance.TryGetIntValue("Friends:maxRequest", out MaxFriendRequestCount, 20);
		Config.instance.TryGetIntValue("Friends:receiveGiftNums", out MaxGetGiftCount, 20);
		string partnerLoveId = Config.instance.GetValue("Friends:rewardId");
		// The gift energy is the item count of the first item in the reward named by config. With
		// no such reward or an empty item list it falls back to 1.
		RewardData.Reward loveGift = RewardData.GetRewardByID(partnerLoveId);
		if (loveGift != null && loveGift.itemsList.Count > 0)
		{
			GiftEnergyCount = loveGift.itemsList[0].itemCnt;
		}
		else
		{
			GiftEnergyCount = 1;
		}
	}

	public void Reset()
	{
		// Limits are reloaded before the data is replaced, and the count callback is cleared, so
		// the UI must register it again after a reset.
		InitValue();
		m_friendData = new UIFriendData();
		m_hasGetGiftCount = 0;
		SetGetGiftCountEvent = null;
	}

	/// <summary>
	/// Gifts still claimable, clamped at zero. For example, a max of 20 with 23 already claimed
	/// gives -3, which is returned as 0.
	/// </summary>
	public int CanGetGiftCount
	{
		get
		{
			int count = MaxGetGiftCount - m_hasGetGiftCount;
			if (count < 0)
			{
				count = 0;
			}

			return count;
		}
	}

	public bool CanAddFriend()
	{
		// Strict less-than: with 50 friends and a max of 50, no more can be added.
		if (m_friendData.MyFriendCnt < MaxFriendMineCount)
		{
			return true;
		}
		return false;
	}

	public void SetGetGiftCountCallback(Action ev)
	{
		SetGetGiftCountEvent = ev;
	}

	//点击赠送体力按钮时的判断
	public bool CanGiveGift()
	{
		// Checks no limit, so every press of the give button is allowed.
		return true;
	}



	/// <summary>
	/// 请求获取我的好友列表
	/// </summary>
	public void SendGetMyFriendListReq()
	{
		// The request carries no arguments.
		Packet temp = new Packet((int)MSG_OPCODE.FRIENDS_GETINFO, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, null);
		MainThread.instance.net.SocketSend(temp);
	}
	private void ReceiveGetMyFriendList(Packet packet)
	{
		int res = packet.jsonObj.getInt("code");
		// Replies with a non-zero code or an empty body are dropped silently, and the current list
		// is kept.
		if (res == 0 && packet.jsonObj.Count() > 0)
		{
			JSONObject jo = packet.jsonObj.getJSONObject("content");
			// Replaces the whole friend list rather than merging into it.
			m_friendData.SetMyFriendList(jo);
			SetRedFlag();
		}
	}





	/// <summary>
	/// 赠送给好友友情礼物
	/// </summary>
	public void SendGiveFriendGiftReq(long friendId)
	{
		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("owner", GameData.instance.summoner.id.dbid);
		args.Add("friendId", friendId);
		Packet temp = new Packet((int)MSG_OPCODE.FRIENDS_GIVEEGIFT, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, new JSONObject(args));
		MainThread.instance.net.SocketSend(temp);
	}
	private void ReceiveGiveFriendGiftResult(Packet packet)
	{
		int res = packet.jsonObj.getInt("code");
		// Nothing local changes on either success or failure.
		if (res == 0 && packet.jsonObj.Count() > 0)
		{
			
		}
	}


	/// <summary>
	/// 一键赠送所有好友礼物
	/// </summary>
	public void SendGiveAllFriendsGiftReq()
	{
		// Only friends whose m_hasGift is set are included. An empty result shows a hint and sends
		// nothing.
		List<long> ids = m_friendData.GetAllCanGiveGiftFriendIds();
		if (ids.Count == 0)
		{
			ClientCodeMessage.DefaultHint("friend_noFriendToGiveGift");
			return;
		}

		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("owner", GameData.instance.summoner.id.dbid);
		JSONArray friendIds = JSONArray.Create<long>(ids);
		args.Add("friendIds", friendIds);
		Packet temp = new Packet((int)MSG_OPCODE.FRIENDS_GIVEALLEGIFT, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, new JSONObject(args));
		MainThread.instance.net.SocketSend(temp);
	}
	private void ReceiveGiveAllFriendsGiftResult(Packet packet)
	{
		int res = packet.jsonObj.getInt("code");
		if (res == 0 && packet.jsonObj.Count() > 0)
		{
			JSONObject jo = packet.jsonObj.getJSONObject("content");
			bool success = jo.getBoolean("success");
			if (success)
			{
				// On success it only fires the data object's callback; the m_hasGift flags on
				// friend entries are not cleared here.
				if (m_friendData.SetAllGiftsHasGiveEvent != null)
				{
					m_friendData.SetAllGiftsHasGiveEvent();
				}
			}
		}
	}


	/// <summary>
	/// 根据召唤师id，获取召唤师信息
	/// </summary>
	public void SendGetPlayInfoById(long playerId)
	{
		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("friendId", playerId);
		Packet temp = new Packet((int)MSG_OPCODE.PVP_GETINFO, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, new JSONObject(args));
		MainThread.instance.net.SocketSend(temp);
	}
	public void SendGetPlayInfoByName(string playerName)
	{
		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("name", playerName);
		Packet temp = new Packet((int)MSG_OPCODE.PVP_GETINFO_BY_NAME, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, new JSONObject(args));
		MainThread.instance.net.SocketSend(temp);
	}
	/// <summary>
	/// Each successful reply, whether to an id or a name lookup, builds a fresh SummonerData and
	/// opens the player info panel with it.
	/// </summary>
	private void ReceivePlayerInfo(Packet packet)
	{
		int res = packet.jsonObj.getInt("code");
		if (res == 0 && packet.jsonObj.Count() > 0)
		{
			JSONObject jo = packet.jsonObj.getJSONObject("content");
			SummonerData sData = new SummonerData();
			SummonerDataParse.ParseSummonerNormal(jo, sData, false);
			sData.InitRoleAttribute(false);
			UIPlayerInfoPanel.Open(sData, false);
		}
	}

	/// <summary>
	/// 请求推荐好友列表
	/// </summary>
	public void SendGetRecommendFriendListReq()
	{
		Packet temp = new Packet((int)MSG_OPCODE.FRIENDS_GETRECOMMEND, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, null);
		MainThread.instance.net.SocketSend(temp);
	}
	private void ReceiveGetRecommendFriendList(Packet packet)
	{
		int res = packet.jsonObj.getInt("code");
		if (res == 0 && packet.jsonObj.Count() > 0)
		{
			// An empty result and an error reply show the same hint. An error reply leaves the
			// previous found list in place, while an empty result clears it.
			JSONObject jo = packet.jsonObj.getJSONObject("content");
			m_friendData.SetFoundFriendList(jo);
			if (m_friendData.HasFriendFound() == false)
			{
				ClientCodeMessage.DefaultHint("friend_recommend_error");
			}
		}
		else
		{
			ClientCodeMessage.DefaultHint("friend_recommend_error");
		}
	}

	/// <summary>
	/// 申请添加好友
	/// </summary>
	public bool RequestAddFriend(long friendId)
	{
		// Checks only the local friend count. Returns false without sending when the list is full;
		// true means the request was sent, not that it was accepted.
		if (CanAddFriend() == false)
		{
			ClientCodeMessage.DefaultHint("friend_add_fail");
			return false;
		}
		List<long> addList = new List<long>();
		addList.Add(friendId);
		SendRequestAddFriend(addList);
		return true;
	}
	public void SendRequestAddFriend(List<long> addList)
	{
		Dictionary<string, object> args = new Dictionary<string, object>();
		JSONArray jsonArray = new JSONArray();
		// Ids are sent as a JSON array under friendIdList, so one packet can cover several
		// players.
		for (int i = 0; i < addList.Count; i++)
		{
			jsonArray.put(addList[i]);
		}
		args.Add("friendIdList", jsonArray);
		Packet temp = new Packet((int)MSG_OPCODE.FRIENDS_REQUESTADD, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, new JSONObject(args));
		MainThread.instance.net.SocketSend(temp);
	}

	/// <summary>
	/// 申请删除好友
	/// </summary>
	public void SendRequestDeleteFriend(long friendId)
	{
		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("friendId", friendId);
		Packet temp = new Packet((int)MSG_OPCODE.FRIENDS_REQUSTDEL, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, new JSONObject(args));
		MainThread.instance.net.SocketSend(temp);
	}
	public void ReceiveRequestDeleteFriend(Packet packet)
	{
		int res = packet.jsonObj.getInt("code");
		if (res == 0 && packet.jsonObj.Count() > 0)
		{
			// The reply body is the removed friend's id. An id not in the local list changes
			// nothing but still refreshes the flag.
			long friendId = packet.jsonObj.getLong("content");
			m_friendData.RemoveFriend(friendId);
			SetRedFlag();
		}
	}


	/// <summary>
	/// 查找好友（根据玩家id或者名字）
	/// </summary>
	public void SendFindFriendById(long friendId)
	{
		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("friendId", friendId);
		Packet temp = new Packet((int)MSG_OPCODE.FRIENDS_FINDFRIENDBYID, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, new JSONObject(args));
		MainThread.instance.net.SocketSend(temp);
	}
	public void SendFindFriendByName(string friendName)
	{
		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("name", friendName);
		Packet temp = new Packet((int)MSG_OPCODE.FRIENDS_FINDFRIENDBYNAME, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, new JSONObject(args));
		MainThread.instance.net.SocketSend(temp);
	}
	private void ReceiveFriendFoundResult(Packet packet)
	{
		int res = packet.jsonObj.getInt("code");
		if (res == 0 && packet.jsonObj.Count() > 0)
		{
			JSONObject jo = packet.jsonObj.getJSONObject("content");
			m_friendData.SetFindFriendByIdOrName(jo);
		}
		else
		{
			// On failure, null clears the found list and still notifies the UI, so an empty result
			// is shown.
			m_friendData.SetFindFriendByIdOrName(null);
		}
	}


	/// <summary>
	/// 是否可以领取礼物
	/// </summary>
	public bool CanGetGift()
	{
		// Claims are allowed while the server-reported count is below MaxGetGiftCount.
		if (CanGetGiftCount <= 0)
		{
			return false;
		}

		return true;
	}





	/// <summary>
	/// 请求好友赠送的礼物列表
	/// </summary>
	public void SendGetFriendGiftListReq()
	{
		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("owner", GameData.instance.summoner.id.dbid);
		Packet temp = new Packet((int)MSG_OPCODE.FRIENDS_GETALLGIFT, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, new JSONObject(args));
		MainThread.instance.net.SocketSend(temp);
	}
	private void ReceiveGetFriendGiftList(Packet packet)
	{
		int res = packet.jsonObj.getInt("code");
		if (res == 0 && packet.jsonObj.Count() > 0)
		{
			JSONObject jo = packet.jsonObj.getJSONObject("content");
			// The count is stored before the list is rebuilt and the callback fires, so both the
			// callback and SetRedFlag see the new value.
			m_hasGetGiftCount = jo.getInt("giveGiftNums");
			m_friendData.SetFriendGiftList(jo);
			if (SetGetGiftCountEvent != null)
			{
				SetGetGiftCountEvent();
			}

			SetRedFlag();
		}

		else
		{
			// On failure the list is cleared and its callback fires, but the flag is not
			// refreshed.
			m_friendData.SetFriendGiftList(null);
		}
	}

	/// <summary>
	/// 领取好友礼物
	/// </summary>
	public void SendGetFriendGiftReq(long friendId, long time)
	{
		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("owner", GameData.instance.summoner.id.dbid);
		args.Add("friendId", friendId);
		args.Add("time", time);
		Packet temp = new Packet((int)MSG_OPCODE.FRIENDS_GETGIFT_AND_GIVEGIFT, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, new JSONObject(args));
		MainThread.instance.net.SocketSend(temp);
	}
	private void ReceiveGetFriendGiftResult(Packet packet)
	{
		int res = packet.jsonObj.getInt("code");
		if (res == 0 && packet.jsonObj.Count() > 0)
		{
			JSONObject jo = packet.jsonObj.getJSONObject("content");
			bool success = jo.getBoolean("success");
			// The count and callback update even when success is false. Only success shows the
			// hint and asks for the list again.
			m_hasGetGiftCount = jo.getInt("giveGiftNums");
			if (SetGetGiftCountEvent != null)
			{
				SetGetGiftCountEvent();
			}
			if (success)
			{
				// Shows a single gift's worth of energy, for example "+1" with the default
				// GiftEnergyCount.
				NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("体力") + " +" + GiftEnergyCount);
				SendGetFriendGiftListReq();
			}
		}
	}


	/// <summary>
	/// 一键领取所有好友礼物
	/// </summary>
	public void SendOneKeyGetAllGiftReq()
	{
		Dictionary<string, object> args = new Dictionary<string, object>();
		args.Add("owner", GameData.instance.summoner.id.dbid);
		Packet temp = new Packet((int)MSG_OPCODE.FRIENDS_GETGIFT_AND_GIVEGIFT_ALL, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, new JSONObject(args));
		MainThread.instance.net.SocketSend(temp);
		// Clears the local gift list, and notifies the UI, as soon as the request is sent, before
		// any reply arrives.
		m_friendData.SetFriendGiftList(null);
	}
	private void ReceiveOneKeyGetAllGiftResult(Packet packet)
	{
		int res = packet.jsonObj.getInt("code");
		if (res == 0 && packet.jsonObj.Count() > 0)
		{
			JSONObject jo = packet.jsonObj.getJSONObject("content");
			// An empty inner content object skips both the count update and the list refresh.
			if (jo.Count() > 0)
			{
				bool success = jo.optBoolean("success", false);
				int newCount = jo.getInt("giveGiftNums");
				// The hint comes from the change in the server count. For example, 5 claimed
				// before, 8 now and GiftEnergyCount 2 gives (8-5)*2 = 6, shown as "+6". A lower
				// count is stored with no hint.
				if (newCount != m_hasGetGiftCount)
				{
					if (newCount > m_hasGetGiftCount)
					{
						int hasGetGiftCount = (newCount - m_hasGetGiftCount) * GiftEnergyCount;
						NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("体力") + " +" + hasGetGiftCount);
					}
					m_hasGetGiftCount = jo.getInt("giveGiftNums");
				}
				// The callback and the list request run whether or not the count changed.
				if (SetGetGiftCountEvent != null)
				{
					SetGetGiftCountEvent();
				}
				SendGetFriendGiftListReq();
			}
		}
	}



	/// <summary>
	/// 请求对方添加自己的好友的请求列表
	/// </summary>
	private void ReceiveGetFriendRequestList(Packet packet)
	{
		int res = packet.jsonObj.getInt("code");
		if (res == 0 && packet.jsonObj.Count() > 0)
		{
			JSONObject jo = packet.jsonObj.getJSONObject("content");
			m_friendData.AddFriendRequestList(jo);
			SetRedFlag();
		}
	}

	/// <summary>
	/// 同意或者拒绝加好友
	/// </summary>
	public void SendAgreeAddFriendRequest(List<long> addList, bool isAgree)
	{
		Dictionary<string, object> args = new Dictionary<string, object>();
		JSONArray jsonArray = new JSONArray();
		// The same agree or reject flag applies to every id in the list.
		for (int i = 0; i < addList.Count; i++)
		{
			jsonArray.put(addList[i]);
		}
		args.Add("agree", isAgree);
		args.Add("friendIdList", jsonArray);
		Packet temp = new Packet((int)MSG_OPCODE.FRIENDS_AGREE_ADD, (int)MSG_TYPE.NET_CLIENT_REQUEST_SERVER, new JSONObject(args));
		MainThread.instance.net.SocketSend(temp);
	}
	private void ReceiveAgreeAddFriendResult(Packet packet)
	{
		int res = packet.jsonObj.getInt("code");
		if (res == 0 && packet.jsonObj.Count() > 0)
		{
			// A content value of -1 shows the full-list hint; any other value is ignored.
			int resCode = packet.jsonObj.getInt("content");
			if (resCode == -1)
			{
				ClientCodeMessage.DefaultHint("friend_otherFriendListHasFull");
			}
		}
	}

	/// <summary>
	/// 推送添加好友成功（用于接收完别人的好友请求后，相对于添加到好友列表）
	/// </summary>
	private void ReceiveAddFriendResult(Packet packet)
	{
		int res = packet.jsonObj.getInt("code");
		if (res == 0 && packet.jsonObj.Count() > 0)
		{
			JSONObject jo = packet.jsonObj.getJSONObject("content");
			m_friendData.AddMyFriendList(jo);
			SetRedFlag();
			ClientCodeMessage.DefaultHint("friend_add_success");
		}
	}

	private void SetRedFlag()
	{
		// The flag shows when there are gifts and claims left, or pending requests and room for
		// friends. For example, 50 of 50 friends, 3 requests and no gifts hides it.
		if ((m_friendData.HasFriendGift() && this.CanGetGift()) || (m_friendData.HasFriendRequest() && this.CanAddFriend()))
		{
			MainThread.instance.nguiManager.mainCityAgent.ShowFlag(SystemManager.SystemEnum.social);
		}
		else
		{
			MainThread.instance.nguiManager.mainCityAgent.HideFlag(SystemManager.SystemEnum.social);
		}
	}

}
