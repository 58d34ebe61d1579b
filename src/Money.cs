/*
 * Holds an amount for each of two currencies in an obscured-int array indexed by GOLD and RMB,
 * with arithmetic, affordability checks and display helpers. Static members look up item ids by
 * item type, give names for the currency indexes and format large gold counts. Sub checks IsEnough
 * first, so a payment changes every currency or none.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class Money 
{
    public const int GOLD = 0;
    public const int RMB = 1;
    public const int LENGTH = 2;

    public static string GoldItemId
    {
        get
        {
			// Returns an empty string when no prototype of that type is found; the RMB and spar
			// ids below behave the same way.
			ItemPrototype item =  ItemPrototypeLoad.GetItemPrototypeByType(ItemType.GOLD);
			return item == null ? string.Empty : item.id;
        }
    }
    
	public static string RmbItemId
	{
		get
        {
			ItemPrototype item =  ItemPrototypeLoad.GetItemPrototypeByType(ItemType.CASH);
			return item == null ? string.Empty : item.id;
        }
    }
    
	public static string SparItemId
	{
		get
        {
			ItemPrototype item =  ItemPrototypeLoad.GetItemPrototypeByType(ItemType.SPAR);
			return item == null ? string.Empty : item.id;
        }
    }
    
	ObscuredInt[] value = new ObscuredInt[LENGTH];

	public static string GetGoldShow(int gold,int carNum = 1000000)
	{
        // At or above the threshold (default 1,000,000), English shows thousands and other
        // languages show ten-thousands, using integer division: 1,500,000 becomes "1500K" or
        // "150万".
        if(gold >= carNum)
        {
            if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
            {
                return string.Format("{0}K", gold / 1000); 
            }
            else
            {
                return string.Format(StrUtil.GetStr("{0}万"), gold / 10000);
            }
        }
        else
        {
            return gold.ToString();
        }
    }

	public static string GetName(int index)
	{
		switch (index)
		{
			case GOLD:
				return StrUtil.GetStr("金币");
			case RMB:
				return StrUtil.GetStr("钻石");
		}
		return string.Empty;
    }

	public Money()
	{
        for (int i = 0; i < LENGTH; ++i)
            value[i] = 0;
	}

    /// <summary>
    /// If vals has fewer than LENGTH entries, nothing is copied and the amounts keep their
    /// defaults; entries past LENGTH are ignored.
    /// </summary>
    public Money(int[] vals)
    {
        if(vals.Length < LENGTH)
        {
            return;
        }
        for (int i = 0; i < LENGTH; ++i)
            value[i] = vals[i];
    }
    
	/// <summary>
	/// Here and in the other ById methods, the index must be 0 or 1 (GOLD or RMB).
	/// </summary>
	public int GetById(int id)
	{
        return value[id];
    }

	public void AddById(int index, int v)
	{
        value[index] += v;
    } 


	public void Add(Money money)
	{
        if (money == null)
		{
		    return;
		}
        for (int i = 0; i < LENGTH; ++i)
		{
            value[i] += money.value[i];
        }
    } 
    
    
    
	public void SubById(int index, int v)
	{
		// A shortfall only logs a warning; the subtraction still runs, so an amount can go below
		// zero.
		if (value[index] < v)
		{
		    Debuger.LogWarning("钱不够");
		}
        value[index] -= v;
    } 

	public bool Sub(Money money)
	{
        // Because every currency is checked before any is changed, a refused payment leaves this
        // object unchanged.
        if (money == null || !IsEnough(money))
        {
            return false;
        }
        for (int i = 0; i < LENGTH; ++i)
        {
            SubById(i, money.GetById(i));
        }
        return true;
    } 

	public bool IsEnoughById(int index, int v)
	{
		return  value[index] >=  v;
    }

	public bool IsEnough(Money money)
	{
		if (money == null)
		{
		    Debuger.LogError("金钱配表错误！");
            return false;
        }

        for (int i = 0; i < LENGTH; ++i)
		{
			if (!IsEnoughById(i, money.GetById(i)))
			{
                return false;
			}
        }
        return true;
    }

    /// <summary>
    /// 按顺序找一个有数的，如果发现两个以上也没办法
    /// </summary>
    public int GetMainValueForShow()
    {
        // Returns the first positive amount in index order; e.g. gold 0 and RMB 50 gives 50.
        foreach(var item in value)
        {
            if(item > 0)
            {
                return item;
            }
        }
        return 0;
    }

    public int GetMainIdForShow()
    {
        for (int i = 0; i < value.Length; i++)
        {
            if (value[i] > 0)
            {
                return i;
            }
        }
        // With no positive amount this returns 0, the same value as GOLD's index.
        return 0;
    }

    public bool CheckOnlyOneValue()
    {
        int count = 0;
        for (int i = 0; i < value.Length; i++)
        {
            if (value[i] > 0)
            {
                count++;
            }
        }
        // Also true when every amount is zero or below.
        return count <= 1;
    }
}
