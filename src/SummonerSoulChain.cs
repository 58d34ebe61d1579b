/*
 * Stores, per hero id, the soul chain ids the summoner has activated, and the sum of their
 * capacity rates. Both are filled by parse from the "heroSoulMap" JSON object. Before parse runs,
 * the lookups return 0, null or an empty list. The other queries read chain details from
 * ConfigSoul by id.
 */
using System.Collections.Generic;
using UnityEngine;

//魂链系统-召唤师
public class SummonerSoulChain
{
    //激活的魂链
    // key (英雄id)  value  4个魂链id
    Dictionary<string, List<int>> soulInfo;


    public SummonerSoulChain()
    {
    }

    /// <summary>
    /// An unknown hero or a call before parse gives 0.
    /// </summary>
    public float getCapacityRate(string heroid)
    {
        float result = 0;
        if (soulChainCapacityRate != null && soulChainCapacityRate.TryGetValue(heroid, out result))
        {
            return result;
        }
        return 0;
    }

    //读取魂链套装配置加上的战力
    public float GetSuitCapacityValue(string heroid)
    {
        // Sums fightNum over the hero's chain ids, skipping ids missing from ConfigSoul, and
        // iterates a copy of the stored list. For example, chains worth 100 and 250 give 350.
        float ret = 0;
        if (soulInfo != null)
        {
            if (getSoulChainList(heroid) != null)
            {
                List<int> soulChainnList = new List<int>(getSoulChainList(heroid));

                for (int i = 0; i < soulChainnList.Count; i++)
                {
                    ConfigSoul.SoulChain soulChain = ConfigSoul.instance.getSoulChain(soulChainnList[i]);
                    if (soulChain != null)
                    {
                        ret += soulChain.fightNum;
                    }
                }
            }
        }
        return ret;
    }

    //获取魂链加成的buffs
    public List<string> getBuffInSoulChain(string heroid)
    {
        // Adds one attributeId per chain id in stored order, and a repeated chain id adds its buff
        // again.
        List<string> buff = new List<string>();
        List<int> soulList = getSoulChainList(heroid);
        if (soulList != null)
        {
            for (int i = 0; i < soulList.Count; i++)
            {
                ConfigSoul.SoulChain soulChain = ConfigSoul.instance.getSoulChain(soulList[i]);
                buff.Add(soulChain.attributeId);
            }
        }
        return buff;
    }

    public List<int> getSoulChainList(string heroid)
    {
        List<int> soulChainList;
        // Returns the stored list itself, not a copy, or null before parse or for an unknown hero.
        if (soulInfo != null && soulInfo.TryGetValue(heroid, out soulChainList))
        {
            return soulChainList;
        }
        return null;
    }

    /// <summary>
    /// Filled only in parse, at the same time as soulInfo, so both hold the same hero ids.
    /// </summary>
    private Dictionary<string, float> soulChainCapacityRate;

    public void parse(JSONObject jsonObject)
    {

        Debug.Log("11111");
        // Fresh dictionaries on each parse replace all earlier data instead of merging into it.
        soulInfo = new Dictionary<string, List<int>>();
        soulChainCapacityRate = new Dictionary<string, float>();
        JSONObject soulList = jsonObject.getJSONObject("heroSoulMap");
        Dictionary<string, object>.Enumerator e = soulList.GetEnumerator();
        while (e.MoveNext())
        {

            float rate = 0;
            List<int> chainList = new List<int>();
            // Each value under heroSoulMap is cast to JSONArray and holds one hero's chain ids.
            JSONArray array = (JSONArray)e.Current.Value;
            for (int i = 0; i < array.Count(); i++)
            {
                int chainType = array.getInt(i);
                // Every id is stored even when ConfigSoul has no entry for it, but such ids add
                // nothing to the rate. For example, known chains with capacityRate 0.02 and 0.03
                // give 0.05.
                chainList.Add(chainType);
                {
                    ConfigSoul.SoulChain soulChain = ConfigSoul.instance.getSoulChain(chainType);
                    if (soulChain != null)
                    {
                        rate += soulChain.capacityRate;
                    }
                }
            }
            string heroid = e.Current.Key;
            // The keys come from a Dictionary<string, object> enumerator, so they are unique and
            // Add cannot see a duplicate within one parse.
            soulInfo.Add(heroid, chainList);
            soulChainCapacityRate.Add(heroid, rate);
        }
    }
}
