/*
 * Applies server push messages to the local summoner data: bag contents, item additions and
 * removals, equipment additions and removals, currency totals and item conversions. The
 * constructor registers each handler with the NetDispatcher singleton, so the handlers run only
 * after an ItemAgent has been built. Handlers write into GameData.instance.summoner and then
 * refresh dependent UI, such as the equipment red-dot check, the hall lock check and the
 * PLAYER_BAG_FRESH event. Conversion messages are queued and shown one panel at a time, with each
 * panel's close callback moving the queue forward.
 */
using System;
using System.Collections.Generic;
using CE;
using NetCore;
using UnityEngine;

//根据消息从服务器接收信息的类
public class ItemAgent
{
    /// <summary>
    /// Queue of pending conversion hints; index 0 is the one on screen, and ToNextHintType removes
    /// it when that panel closes.
    /// </summary>
    private List<UIPanelHintEffect.HintType> hintTypeList = new List<UIPanelHintEffect.HintType>();

    public ItemAgent()
    {
        Singleton<NetDispatcher>.Instance.registerMessage(-1, 6,
            InitSummonerBag);
        Singleton<NetDispatcher>.Instance.registerMessage(-2, 6,
            PushAddItem);
        Singleton<NetDispatcher>.Instance.registerMessage(-5, 6,
            PushEquipItem);
        Singleton<NetDispatcher>.Instance.registerMessage(-3, 6,
            PushDeleteItem);
        Singleton<NetDispatcher>.Instance.registerMessage(-6, 6,
            PushDeleteEquip);
        Singleton<NetDispatcher>.Instance.registerMessage(-7, 6,
            SpecialItemTranslate);
        Singleton<NetDispatcher>.Instance.registerMessage(6, 2,
            ReceiveEvolveEquipResult);


        Singleton<NetDispatcher>.Instance.registerMessage(-3, 2,
            PushUpdateCurrency);
    }

    void PushUpdateCurrency(Packet message)
    {
        // Only a zero code is applied; any other code leaves money unchanged and fires no refresh
        // event.
        int code = message.jsonObj.getInt("code");
        if (code == 0)
        {
            string str = message.jsonObj.getString("content");
            string[] values = str.Split(',');

            // The amount under id 1 is captured before replacement so a drop can be measured.
            // Example: 500 before and 300 after reports 200 to setConsumeCount; a rise or no
            // change reports nothing.
            int gold = GameData.instance.summoner.money.GetById(1);

            if (values.Length >= 2)
            {
                // Only the first two comma-separated values are used, the third slot is always 0,
                // and int.Parse throws on a non-numeric value. With fewer than two values the
                // money is kept but the refresh event still fires.
                GameData.instance.summoner.money = new Money(new int[] { int.Parse(values[0]), int.Parse(values[1]), 0 });

                if (gold > GameData.instance.summoner.money.GetById(1))
                {
                    int gold1 = gold - GameData.instance.summoner.money.GetById(1);
                    NGUIManager.instance.operatingActivitiesAgent.setConsumeCount(gold1);
                }
            }

            GlobalEventSet.FireEvent(eEventType.PLAYER_BAG_FRESH);
        }
    }

    //背包初始化
    void InitSummonerBag(Packet message)
    {
        // Builds the whole id-to-count map and hands it to SetBag in one call; a repeated id makes
        // Dictionary.Add throw before SetBag is reached.
        Dictionary<string, int> dic = new Dictionary<string, int>();
        JSONArray jsonArray = message.jsonObj.getJSONArray("content");
        for (int i = 0; i < jsonArray.length(); i++)
        {
            JSONObject item = jsonArray.getJSONObject(i);
            dic.Add(item.getString("id"), item.getInt("nums"));
        }
        GameData.instance.summoner.bag.SetBag(dic);
    }

    void ReceiveEvolveEquipResult(Packet message)
    {
    }

    void PushDeleteItem(Packet message)
    {
        JSONObject json = message.jsonObj.getJSONObject("content");
        // Ids arrive as integers and are converted to strings, the form the bag methods take.
        string id = json.getInt("id").ToString();
        int nums = json.getInt("nums");

        GameData.instance.summoner.bag.SubBagItem(id, nums);

        //检查装备红点
        MainThread.instance.nguiManager.equipInfoAgent.CheckMainCityFlagState();
    }

    void PushAddItem(Packet message)
    {
        object obj = message.jsonObj.get("content");
        // The content may be a single object or an array of objects; anything that is not a
        // JSONObject is cast to JSONArray.
        if (obj is JSONObject)
        {
            JSONObject json = (JSONObject)obj;
            string id = json.getInt("id").ToString();
            int nums = json.getInt("nums");
            GameData.instance.summoner.bag.AddBagItem(id, nums);
        }
        else
        {
            JSONArray jsonArry = (JSONArray)obj;

            for (int i = 0; i < jsonArry.Count(); i++)
            {
                JSONObject json = jsonArry.getJSONObject(i);
                string id = json.getInt("id").ToString();
                int nums = json.getInt("nums");

                GameData.instance.summoner.bag.AddBagItem(id, nums);
            }
        }
        // Once the bag has changed, the equipment red dot, the hall lock check and the bag-refresh
        // event are all updated.
        MainThread.instance.nguiManager.equipInfoAgent.CheckMainCityFlagState();

        NGUIManager.instance.hallAgentNew.isCanLock();

        GlobalEventSet.FireEvent(eEventType.PLAYER_BAG_FRESH);
    }

    void PushEquipItem(Packet message)
    {
        object obj = message.jsonObj.get("content");
        // Each element is a full equipment object passed whole to AddEquip, unlike the delete
        // message, whose array holds plain integer ids.
        JSONArray jsonEquip = (JSONArray)obj;
        for (int i = 0; i < jsonEquip.Count(); i++)
        {
            JSONObject json = jsonEquip.getJSONObject(i);
            GameData.instance.summoner.equip.AddEquip(json);
        }

        MainThread.instance.nguiManager.equipInfoAgent.CheckMainCityFlagState();

        NGUIManager.instance.hallAgentNew.isCanLock();
    }

    void PushDeleteEquip(Packet message)
    {
        object obj = message.jsonObj.get("content");
        JSONArray jsonEquip = (JSONArray)obj;

        for (int i = 0; i < jsonEquip.Count(); i++)
        {
            int id = jsonEquip.getInt(i);
            GameData.instance.summoner.equip.RemoveEquip(id);
        }
        MainThread.instance.nguiManager.equipInfoAgent.CheckMainCityFlagState();
    }

    void SpecialItemTranslate(Packet message)
    {
        JSONObject jsonObject = message.jsonObj;
        int code = jsonObject.getInt("code");
        JSONArray array = jsonObject.getJSONArray("content");

        for (int i = 0; i < array.Count(); i++)
        {
            JSONObject obj = array.getJSONObject(i);
            UIPanelHintEffect.HintType hint = new UIPanelHintEffect.HintType();

            string id = obj.getInt("id").ToString();
            // The converted item's count uses the key num, while each entry of convertItems uses
            // nums.
            int nums = obj.getInt("num");

            hint.effectPanel = null;
            hint.effectType = UIPanelHintEffect.EffectType.GetItem;
            // Closing this panel calls ToNextHintType, which is what moves the queue forward.
            hint.onCloseCallback = ToNextHintType;
            hint.itemShowType = UIPanelHintEffect.ItemShowType.Translate;
            hint.WillTransItemIDAndCount = new KeyValuePair<string, int>(id, nums);

            hint.itemIDAndCount = new Dictionary<string, int>();

            JSONArray items = obj.getJSONArray("convertItems");

            for (int k = 0; k < items.Count(); k++)
            {
                JSONObject item = items.getJSONObject(k);
                string itemId = item.getInt("id").ToString();
                int itemNum = item.getInt("nums");

                hint.itemIDAndCount.Add(itemId, itemNum);
            }
            hintTypeList.Add(hint);
        }


        // Only the head of the queue is shown here; the rest wait until earlier panels close.
        if (hintTypeList.Count > 0)
        {
            UIPanelBase.Show<UIPanelHintEffect>(hintTypeList[0], false);
        }
    }

    void ToNextHintType()
    {
        // Returns early on an empty queue so RemoveAt(0) never runs on an empty list.
        if (hintTypeList.Count == 0)
        {
            return;
        }

        hintTypeList.RemoveAt(0);
        if (hintTypeList.Count > 0)
        {
            UIPanelBase.Show<UIPanelHintEffect>(hintTypeList[0], false);
        }
    }
}
