/*
 * Keeps the client's mail list and the Mail model parsed from server JSON. Mail.Init applies any
 * MailConfig template, treating the server's content as the template parameter. UIMailAgent
 * registers a handler for each PTA_MAIL sub-code. It merges list pushes, re-parses a mail after a
 * gift claim and deletes it once every gift is taken. It also sends read and delete requests,
 * drops ids the server reports as removed, and gives the main city its new-mail flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NetCore;

public class Mail
{
    public int id;
    public int mailId;
    public string title;
    public string title_sec;
    public string content;
    public long date;
    public bool hasItem;
    public bool isRead;
    public List<ItemData> giftList = new List<ItemData>();

    public class ItemData
    {
        public int itemNum;
        public bool isGet;
        public string itemID;
        public int itemType = 0;

        public void Init(JSONObject jsonObj)
        {
            this.itemNum = jsonObj.getInt("itemNum");
            this.isGet = jsonObj.getBoolean("get");
            this.itemID = jsonObj.getString("itemId");
            this.itemType = jsonObj.getInt("itemType");
        }

    }

    /// <summary>
    /// Also true for an empty gift list, which is why the claim handler checks Count first.
    /// </summary>
    public bool IsGetAll
    {
        get 
        {
            foreach (var item in giftList)
            {
                if (!item.isGet)
                {
                    return false;
                }
            }

            return true;
        }
    }

    public bool HasGift
    {
        get
        {
            return giftList.Count > 0;
        }
    }

    /// <summary>
    /// Gifts are cleared first, so re-initialising an existing mail replaces its items instead of
    /// duplicating them.
    /// </summary>
    public void Init(JSONObject jsonObj)
    {
        giftList.Clear();
        this.id = jsonObj.getInt("id");
        //新加邮件id
        this.mailId = -1;
        if (jsonObj.has("cfgId"))
        {
            this.mailId = jsonObj.getInt("cfgId");
        }
        
        this.title = jsonObj.getString("title");
        this.title_sec = jsonObj.getString("slaveTitle");
        this.content = jsonObj.getString("content");
        this.date = jsonObj.getLong("date");
        this.hasItem = jsonObj.getBoolean("hasItem");
        this.isRead = jsonObj.getBoolean("read");

        //通过mailId去读配置
        MailConfig.MailPrototype proto = MailConfig.Get(mailId);
        // The server's title and subtitle are overridden by the template. Its content becomes the
        // parameter, e.g. type 1 with "You got {0}" and "Sword" gives "You got Sword".
        if (proto != null)
        {
            this.title = proto.m_title;
            this.title_sec = proto.m_titleSec;
            this.content = proto.GetFinalContent(content);

        }

        JSONArray array = jsonObj.getJSONArray("itemList");

        for (int idx = 0; idx < array.Count(); ++idx)
        {
            ItemData giftData = new ItemData();
            JSONObject obj = array.getJSONObject(idx);
            giftData.Init(obj);
            giftList.Add(giftData);
        }
    }
}

public class UIMailAgent
{
    public List<Mail> mailListData = new List<Mail>();

    /// <summary>
    /// 已读标记
    /// </summary>
    private Dictionary<string, object> readMark = new Dictionary<string, object>();

    public int mailCount{
        get{
            return mailListData.Count;
        }
    }

    public UIMailAgent()
    {
        // Sub-codes: -1 list push, 1 gift claim reply, 2 read acknowledgement, -2 removal push, 3
        // delete reply.
        Singleton<NetDispatcher>.Instance.registerMessage(-1, (int)ProtoIndexDefines.PTA_MAIL, ReceiveMailListData);
        Singleton<NetDispatcher>.Instance.registerMessage(1, (int)ProtoIndexDefines.PTA_MAIL, ReceiveGetGiftAllIsOK);
        Singleton<NetDispatcher>.Instance.registerMessage(2, (int)ProtoIndexDefines.PTA_MAIL, ReadedMark);
        Singleton<NetDispatcher>.Instance.registerMessage(-2, (int)ProtoIndexDefines.PTA_MAIL, DelOutList);
        Singleton<NetDispatcher>.Instance.registerMessage(3, (int)ProtoIndexDefines.PTA_MAIL, OnDelete);

        // HasUnRead is passed as the check the main city uses for the Mail system flag.
        MainThread.instance.nguiManager.mainCityAgent.SetCheckShowFlag(SystemManager.SystemEnum.Mail, HasUnRead);
    }

    /// <summary>
    /// Linear search on the server's mail id (id), not the template id.
    /// </summary>
    public Mail Get(int id)
    {
        foreach (Mail item in mailListData)
        {
            if (item.id == id)
            {
                return item;
            }
        }
        return null;
    }

    public void ReceiveMailListData(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");

        if (code != 0)
        {
            return;
        }

        // Known ids are re-parsed in place and unknown ones appended; mails absent from this push
        // stay in the list.
        JSONArray array = packet.jsonObj.getJSONObject("content").getJSONArray("mailList");
        for (int idx = 0; idx < array.Count(); ++idx)
        {
            JSONObject obj = array.getJSONObject(idx);
            int id = obj.getInt("id");
            Mail mail = Get(id);
            if (mail != null)
            {
                mail.Init(obj);
            }
            else
            {
                Mail data = new Mail();
                data.Init(obj);
                mailListData.Add(data);
            }
        }
    }


    public void ReceiveGetGiftAllIsOK(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");

        if (code != 0)
        {
            return;
        }

        //先更新数据
        JSONObject jsonObj = packet.jsonObj.getJSONObject("content");

        // A temporary Mail is parsed to read the id and gift state, then the stored entry is
        // re-parsed from the same JSON.
        Mail data = new Mail();
        data.Init(jsonObj);

        for (int i = 0; i < mailListData.Count; ++i)
        {
            if (mailListData[i].id == data.id)
            {
                mailListData[i].Init(jsonObj);
                break;
            }
        }

        //当可以领取，并且全都领取完的时候，直接给删除
        if (data.giftList.Count > 0 &&  data.IsGetAll)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("成功领取所有奖励，邮件自动删除"), 0f);
            SendDelete(data.id);
        }



        UIMail.FreshContext();
        
    }

    /// <summary>
    /// Sends only for mails in the list, and marks the mail read locally without waiting for the
    /// acknowledgement.
    /// </summary>
    public void SendRead(Mail m)
    {
        Mail item = Get(m.id);
        if (item == null)
        {
            return;
        }
        Dictionary<string, object> parms = new Dictionary<string, object>();
        parms.Add("mailId", m.id);
        Packet packet = new Packet(2, (byte)ProtoIndexDefines.PTA_MAIL, new JSONObject(parms));
        MainThread.instance.net.SocketSend(packet);
        item.isRead = true;
    }

    public void ReadedMark(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");

        if (code != 0)
        {
            return;
        }

        bool isOk = packet.jsonObj.getBoolean("content");
    }

    //内存删除只有两种情况
    //1可以获得有游戏内容的邮件删除
    //2正常邮件被删除
    public void DelOutList(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");

        if (code != 0)
        {
            return;
        }

        JSONArray array = packet.jsonObj.getJSONArray("content");

        for (int idx = 0; idx < array.Count();++idx )
        {
            for (int j = 0; j < mailListData.Count; j++)
            {
                if (array.getInt(idx) == mailListData[j].id)
                {
                    mailListData.RemoveAt(j);
                }
            }
        }
    }

    /// <summary>
    /// Counts a mail as new while it is unread or still has items, the same rule the list row uses
    /// for its icon.
    /// </summary>
    public bool HasUnRead(bool isFirst = false)
    {
        //从头开始循环，如果没有读取，则返回true,否则返回false
        for (int i = 0; i < mailListData.Count; i++)
        {
            if (!mailListData[i].isRead || mailListData[i].hasItem)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="mailId"></param>
    public void SendDelete(int mailId)
    {
        UIMail.DeleteMail(mailId);

        Mail item = Get(mailId);
        if (item == null)
        {
            return;
        }
        JSONObject sendJson = new JSONObject();
        sendJson.put("mailId", mailId);
        MainThread.instance.net.SocketSend(new Packet(3, (byte)ProtoIndexDefines.PTA_MAIL, sendJson));

    }

    private void OnDelete(Packet packet)
    {

    }

}
