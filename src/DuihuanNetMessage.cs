/*
 * A singleton that registers handlers for the shop exchange commands -1, 6, 7 and 8, sends
 * requests for commands 6, 7 and 8, and passes successful replies to the UIDuiHuanAgent set
 * through InitAgent. InitAgent must run before a reply to command 6, 7 or 8 arrives, because those
 * handlers use agent directly. After a successful exchange it updates the agent's counters, shows
 * a hint and plays a sound. If the item is a skin that a role can wear, it also offers a confirm
 * dialog. The role id is kept in roleId between GetShopDuiHuan and ShowFahionPanel, which the
 * dialog calls later.
 */
using System.Net.Sockets;
using UnityEngine;
using System.Collections.Generic;
using NetCore;

public class DuihuanNetMessage : Singleton<DuihuanNetMessage>
{
	#region 成员变量
	public UIDuiHuanAgent agent;
    private string roleId;//佩戴时装用到的
	#endregion
	#region 成员方法
	public DuihuanNetMessage()
	{
		// Commands 7 and 8 both go to GetOneShopData, so a plain fetch and a refresh update the
		// agent the same way.
		RegediterMessage(-1,GetShopData);//获取商店兑换数据

		RegediterMessage(6, GetShopDuiHuan);//兑换商品

        RegediterMessage(7, GetOneShopData);//发送指定商店兑换数据请求

        RegediterMessage(8, GetOneShopData);//请求刷新指定商店的兑换数据
    }

	public void InitAgent(UIDuiHuanAgent agent){
		this.agent = agent;
	}

	static void RegediterMessage(int cmdid,NetDispatcher.OnMessage fun)
	{
		// Every command is registered under the Hero_3 module id, and the Send methods below put
		// the same id in their packets.
		NetDispatcher.RegisterMessage (cmdid,(int)HeroType.Hero_3,fun);
	}

	public void GetShopData(Packet packet){
		JSONObject jsonObj = packet.jsonObj;
		int code = jsonObj.getInt("code");
		if(0 == code)
		{
			JSONObject content = jsonObj.getJSONObject("content");
			JSONObject temp = content.getJSONObject("shopConvertInfoMap");
		}
	}

    public void GetOneShopData(Packet packet)
    {
        JSONObject jsonObj = packet.jsonObj;
        int code = jsonObj.getInt("code");
        if (0 == code)
        {
            JSONObject content = jsonObj.getJSONObject("content");
            // Only replies with code 0 reach the agent, and any other code is dropped without
            // notice.
            agent.GetOneShopConvertInfo(content);
        }
    }

    public void GetShopDuiHuan(Packet packet)
	{
		JSONObject jsonObj = packet.jsonObj;
		int code = jsonObj.getInt("code");
		if(0 == code)
		{
            Debug.Log("本次兑换结果:" + jsonObj);
            JSONObject content = jsonObj.getJSONObject("content");
			agent.Refresh(content.getInt("goodId"), content.getInt("canConvertTimesForGoods"), 
			              content.getInt("convertLimitForGoods"), content.getInt("convertTimesForShop"), content.getInt("convertLimitForShop"));
			MainThread.instance.nguiManager.hintPanel.ShowHint (StrUtil.GetStr ("兑换成功"),0.0f);
			SndManage.PlayUISnd(SndManage.UISndType.ui_gear_lp);

            //当兑换了时装时，问是否要现在穿上
            string itemId = agent.nowInfo.shopInfoList[content.getInt("goodId")].goodsId;
            if (ItemPrototypeLoad.GetTypeByItemId(itemId) == (int)BagItemType.BagItemType_Skin)
            {
                // The role id is stored in the field so ShowFahionPanel, run later from the
                // dialog, knows which role to look for. A result of "-1" means no dialog is shown.
                roleId = MainThread.instance.nguiManager.fashionAgent.IsFightRole(itemId);
                if (roleId != "-1")
                {
                    string content1 = StrUtil.GetStr("要现在穿上时装吗？");
                    string btnStr=StrUtil.GetStr("穿上");
                    MainThread.instance.nguiManager.hintPanel.ShowComfirm(content1, UIPanelHint.ComfirmType.OKAndCancel, ShowFahionPanel, btnStr);
                }
            }

            //如果兑换到了符文，检查显示红点
            MainThread.instance.nguiManager.runeAgent.CheckShow();
        }
        else
        {
            // A failed exchange only plays the normal button sound.
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        }

	}

    private void ShowFahionPanel()
    {
        // index stays "-1" unless roleId is in the battle list. For a battle list [a, b, c] with
        // roleId b, index becomes "1" and the panel opens with {"0","1","1"}. If there is no
        // match, the other panels are still closed and nothing opens.
        string index = "-1";
        List<string> roleList = new List<string>(GameData.instance.summoner.GetBattleList());
        NGUIManager.instance.CloseAllPanelExceptMain();
        for(int i=0;i<roleList.Count;i++)
        {
            if (roleId == roleList[i])
            {
                index = i.ToString();
            }
        }
        if(index!="-1")
        NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), new string[] { "0", index, "1" });
    }

    /// <summary>
    /// num defaults to 1, and the reply comes back through GetShopDuiHuan.
    /// </summary>
    public void SendShopDuiHuanRequest(int id, int num = 1)
    {
        JSONObject requestContent = new JSONObject();
        requestContent.put("id", id);
        requestContent.put("num", num);
        MainThread.instance.net.SocketSend(new Packet(6, (int)HeroType.Hero_3, requestContent));
	}

    /// <summary>
    /// 发送获取指定商店商品兑换数据请求
    /// </summary>
    /// <param name="type"></param>
    public void SendShopDataRequest(int type)
    {
        JSONObject requestContent = new JSONObject();
        requestContent.put("shopId", type);
        // Command 7 with shopId, answered through GetOneShopData.
        MainThread.instance.net.SocketSend(new Packet(7, (int)HeroType.Hero_3, requestContent));
    }

    /// <summary>
    /// 请求刷新指定商店兑换数据
    /// </summary>
    /// <param name="type"></param>
    public void RefreshShopDataRequest(int type)
    {
        JSONObject requestContent = new JSONObject();
        requestContent.put("shopId", type);
        // Command 8 with shopId, and its reply is handled the same way as command 7.
        MainThread.instance.net.SocketSend(new Packet(8, (int)HeroType.Hero_3, requestContent));
    }



    #endregion
}
