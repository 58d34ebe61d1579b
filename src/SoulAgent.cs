/*
 * Holds the client side of the soul feature's network traffic and the checks that decide which
 * soul chains a hero can activate. The constructor registers four reply handlers with the shared
 * NetDispatcher. Each handler acts only on a successful reply. It then updates game data or open
 * panels and fires a single callback that the UI placed in its slot beforehand. Two static helpers
 * compare a hero's configured chains with its activated chains and with bag contents. The hero
 * info screen can use them to mark chains as ready, activated, locked or short of souls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetCore;

// 斗魂代理
public class SoulAgent
{
    /// <summary>
    /// Written by SoulPage.setActive each time a page is shown, so it holds the page shown most
    /// recently.
    /// </summary>
    public SoulPage currentGuildPage { get; set; }
    public delegate void ReceiveNetCallBack();

    //收到云斗魂激活消息
    private ReceiveNetCallBack receiveActivateCallBack;
    //收到合成斗魂消息
    private ReceiveNetCallBack receiveComposeSoulCallBack;
    //收到批量化魂消息
    private ReceiveNetCallBack receiveDisposeAllBack;
    //收到化魂消息
    private ReceiveNetCallBack receiveDisposeBack;

    /// <summary>
    /// All four handlers share 43 as the second argument and differ only by the first byte. The
    /// compose pair, 5 and 43, is the same pair SoulFragmentInformation puts on its compose request
    /// packet.
    /// </summary>
    public SoulAgent()
    {
        Singleton<NetDispatcher>.Instance.registerMessage((byte)3, 43, new NetDispatcher.OnMessage(onReceiveActivate));
        Singleton<NetDispatcher>.Instance.registerMessage((byte)5, 43, new NetDispatcher.OnMessage(onReceiveComposeSoul));
        Singleton<NetDispatcher>.Instance.registerMessage((byte)4, 43, new NetDispatcher.OnMessage(onReceiveDisposeAll));
        Singleton<NetDispatcher>.Instance.registerMessage((byte)2, 43, new NetDispatcher.OnMessage(onReceiveDispose));
    }

    /// <summary>
    /// Each setter fills one slot, so a later call replaces the earlier listener instead of adding
    /// to it. Passing null stops the matching handler from calling out.
    /// </summary>
    public void setReceiveActivateCallBack(ReceiveNetCallBack callback)
    {
        receiveActivateCallBack = callback;
    }
    public void setReceiveComposeSoulCallBack(ReceiveNetCallBack callback)
    {
        receiveComposeSoulCallBack = callback;
    }
    public void setReceiveDisposeAllCallBack(ReceiveNetCallBack callback)
    {
        receiveDisposeAllBack = callback;
    }
    public void setReceiveDisposeCallBack(ReceiveNetCallBack callback)
    {
        receiveDisposeBack = callback;
    }

    //判断当前hero是否可以激活新的斗魂链接
    public static bool hasSoulChainActivatable(string roleId, int roleCurrentLevel)
    {
        // Returns true as soon as one of two conditions holds; otherwise false. First, some chain
        // is unlocked for this level, not yet activated, and has every soul it needs. Second, some
        // fragment stack in the bag is large enough to compose a soul. A null activated list
        // counts as no chain activated yet.
        List<int> soulChainList = GameData.instance.summoner.soulChain.getSoulChainList(roleId);
        List<ConfigSoul.SoulToHero> soulToHeroList = ConfigSoul.instance.getSoulToHeros(roleId);
        int length = soulToHeroList.Count;
        for (int i = 0; i < length; i++)
        {
            ConfigSoul.SoulToHero soulToHero = soulToHeroList[i];
            ConfigSoul.SoulChain soulChain = ConfigSoul.instance.getSoulChain(soulToHero.soulChainId);
            // A chain is considered only once the hero's level reaches its openLevel. With
            // openLevel 3, a level-3 hero qualifies and a level-2 hero does not.
            if (soulToHero.openLevel <= roleCurrentLevel)
            {
                if (soulChainList == null || !soulChainList.Contains(soulToHero.soulChainId))
                {
                    if(canActive(soulChain))
                    {
                        return true;
                    }
                }
            }
        }

        // Second pass: if composeItemNum is 10 and the bag holds 12 of composeItemId, 12 >= 10 and
        // the method returns true. With no bag entry the count stays 0.
        var tipitor = ConfigSoul.instance.getSoulOddEnumerator();
        while (tipitor.MoveNext())
        {
            int index = 0;
            ConfigSoul.SoulOdd odd = tipitor.Current.Value;
            // Entries whose composeItemId is "-1" are skipped before any bag lookup.
            if (odd.composeItemId == "-1")
            {
                continue;
            }
            SummonerBag.BagInfo item = GameData.instance.summoner.bag.GetBagInfo(odd.composeItemId);
            if (item != null)
            {
                index = (int)item.count;
            }
            if (index >= odd.composeItemNum)
            {
                return true;
            }
        }
        return false;
    }

    //按照当前hero获取所有斗魂链接
    public static void getSoulChainStateList(out List<int> activateableList, out List<int> activatelessList, out List<int> activatelockList, out List<int> activatedList, string roleId, int roleCurrentLevel)
    {
        // Sorts the hero's configured chains into four lists. The lists hold positions in the
        // getSoulToHeros list, not chain ids, so callers must index that same list to get each
        // entry back. Every position lands in exactly one list.
        List<int> soulChainList = GameData.instance.summoner.soulChain.getSoulChainList(roleId);
        List<ConfigSoul.SoulToHero> soulToHeroList = ConfigSoul.instance.getSoulToHeros(roleId);
        int length = soulToHeroList.Count;

        activateableList = new List<int>();
        activatelessList = new List<int>();
        activatelockList = new List<int>();
        activatedList = new List<int>();

        for (int i = 0; i < length; i++)
        {
            ConfigSoul.SoulToHero soulToHero = soulToHeroList[i];
            ConfigSoul.SoulChain soulChain = ConfigSoul.instance.getSoulChain(soulToHero.soulChainId);
            // The order of checks sets priority. Locked wins over activated, and activated wins
            // over the ownership test. A chain above the hero's level is therefore reported as
            // locked even if it appears in the activated list.
            if (soulToHero.openLevel > roleCurrentLevel)
            {
                activatelockList.Add(i);
                continue;
            }
            if (soulChainList != null && soulChainList.Contains(soulToHero.soulChainId))
            {
                activatedList.Add(i);
                continue;
            }
            if(canActive(soulChain))
            {
                activateableList.Add(i);
            }
            else
            {
                activatelessList.Add(i);
            }

        }
    }

    //判断是否可以激活
    private static bool canActive(ConfigSoul.SoulChain soulChain)
    {
        // Each of the four soul slots that is not an empty string must have a bag count of at
        // least 1. Empty slots are ignored. For example, soul1 owned, soul2 empty and soul3 with
        // count 0 gives false. A chain with all four slots empty gives true.
        SummonerBag.BagInfo item;
        int ownedCount;
        if (soulChain.soul1 != string.Empty)
        {
            ownedCount = 0;
            item = GameData.instance.summoner.bag.GetBagInfo(soulChain.soul1);
            if (item != null)
            {
                ownedCount = (int)item.count;
            }
            if (ownedCount <= 0)
            {
                return false;
            }
        }
        if (soulChain.soul2 != string.Empty)
        {
            ownedCount = 0;
            item = GameData.instance.summoner.bag.GetBagInfo(soulChain.soul2);
            if (item != null)
            {
                ownedCount = (int)item.count;
            }
            if (ownedCount <= 0)
            {
                return false;
            }
        }
        if (soulChain.soul3 != string.Empty)
        {
            ownedCount = 0;
            item = GameData.instance.summoner.bag.GetBagInfo(soulChain.soul3);
            if (item != null)
            {
                ownedCount = (int)item.count;
            }
            if (ownedCount <= 0)
            {
                return false;
            }
        }
        if (soulChain.soul4 != string.Empty)
        {
            ownedCount = 0;
            item = GameData.instance.summoner.bag.GetBagInfo(soulChain.soul4);
            if (item != null)
            {
                ownedCount = (int)item.count;
            }
            if (ownedCount <= 0)
            {
                return false;
            }
        }
        return true;
    }

    //收到云斗魂激活
    private void onReceiveActivate(Packet packet)
    {
        // Each handler acts only when the reply object is non-empty and code is 0. Any other reply
        // is dropped without calling the callback.
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            JSONObject obj = packet.jsonObj.getJSONObject("content");
            // Game data is updated from content before the tab prompts are rechecked and before
            // the callback runs. Both of those then see the new activation.
            GameData.instance.summoner.soulChain.parse(obj);
            MainThread.instance.nguiManager.heroInfoAgent.CheckTabFlagPrompt();
            if (receiveActivateCallBack != null)
            {
                receiveActivateCallBack();
            }
        }
    }

    //收到合成斗魂
    private void onReceiveComposeSoul(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            // The sound plays for every successful reply, before the content flag is read. So it
            // plays even when content is false.
            SndManage.PlayUISnd(SndManage.UISndType.ui_gear_lp);
            bool operate = packet.jsonObj.getBoolean("content");
            if (operate)
            {
                // The illustrated panel's badge and the exchange shop are refreshed only when they
                // are active. Then the listener runs and the hero tab prompts are rechecked.
                if (SoulIllustrated.instance != null && SoulIllustrated.instance.gameObject.activeSelf)
                {
                    SoulIllustrated.UpdateTipNum();
                }
                UIDuiHuanPanel shopPanel = NGUIManager.instance.duihuanAgent.duihuanPanel;
                if (shopPanel != null && shopPanel.gameObject.activeSelf)
                {
                    NGUIManager.instance.duihuanAgent.composeSoulRefs();
                }
                if (receiveComposeSoulCallBack != null)
                {
                    receiveComposeSoulCallBack();
                }
                MainThread.instance.nguiManager.heroInfoAgent.CheckTabFlagPrompt();
            }
        }
    }

    //收到批量化魂
    private void onReceiveDisposeAll(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            // Batch dispose and single dispose only notify their listeners when content is true.
            // Nothing here changes game data for these replies.
            bool operate = packet.jsonObj.getBoolean("content");
            if (operate)
            {
                if (receiveDisposeAllBack != null)
                {
                    receiveDisposeAllBack();
                }
            }
        }
    }

    //收到化魂
    private void onReceiveDispose(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0)
        {
            bool operate = packet.jsonObj.getBoolean("content");
            if (operate)
            {
                if (receiveDisposeBack != null)
                {
                    receiveDisposeBack();
                }
            }
        }
    }

}
