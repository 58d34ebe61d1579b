/*
 * Loads drop definitions from a CSV table into a static dictionary keyed by id, and turns a
 * definition into an item drop instance. CopyItem copies the shared fields, works out the dropped
 * count from multipliers, and builds the colored text shown on drop and on pickup.
 */
using UnityEngine;
using System.Collections.Generic;
using Csv;

//角色掉落
public class RoleDropPrototype  {
	public enum DropType{
		NONE = -1,
		Life,
		Anger,
		Item,
	}
	public const string ITEM_INDEX = "item";
	public const string ITEM_INDEX_DEFAUlT = "itemDefault";
    public const string ITEM_MONEY_INDEX = "gold";

	public string id;
	public string colorName = string.Empty;
	public DropType type = DropType.Life;
	public int value;
	public string itemid;
	public string fxName;
	public string getFxName;
	public bool playWithPhysics = true;
	public float pickDelayTime;
	public bool hadPickUp = false;//是否已捡起
	public ItemPrototype itemPrototype;
	public int m_dropCount = 0;
	public string m_dropName = string.Empty;
	public string m_pickName = string.Empty;

	public static Dictionary<string, RoleDropPrototype> m_list = new Dictionary<string, RoleDropPrototype> ();
	/// <summary>
	/// A missing id is logged and falls back to the ITEM_INDEX_DEFAUlT entry, and null is returned
	/// only if that entry is absent too.
	/// </summary>
	public static RoleDropPrototype Get(string id) {
		RoleDropPrototype p;
		if (m_list.TryGetValue (id, out p))
			return p;
		
		Debuger.LogError("找不到角色掉落 id=" + id);
		
		if (m_list.TryGetValue (ITEM_INDEX_DEFAUlT, out p))
			return p;
		return null;
	}

    public static bool IsGoldPickUpType(int type)
    {
        return type == ItemPrototype.TypeEnum.TheaterGold || type == ItemPrototype.TypeEnum.RoleDropGolds;
    }

	public RoleDropPrototype CopyItem(ItemPrototype prototype,string item, int value){
		RoleDropPrototype ins = new RoleDropPrototype ();
		ins.type = this.type;
		ins.value = value;
		ins.itemid = item;
		ins.fxName = this.fxName;
		ins.getFxName = this.getFxName;
		ins.pickDelayTime = this.pickDelayTime;
		ins.playWithPhysics = this.playWithPhysics;
		ins.hadPickUp = false;
		// The quality's color data is put before the item name, and both drop and pickup text are
		// built from this.
		ins.colorName = ItemQualityLoad.Get (prototype.quality).colorData+prototype.name;
		ins.itemPrototype = prototype;
		// Dropped count example: value 3 with a gold rate of 2 gives 6, and a double-reward level
		// adds value again to give 9.
		ins.m_dropCount = value;	//掉落数量等于配置值*倍数
		if (prototype.type == ItemPrototype.TypeEnum.TheaterGold) {
			int goldRate = VipConfig.GetGoldActivityRewordRate();
			// A rate below 1 is logged and treated as 1, so the count is never lowered.
			if(goldRate < 1){
				Debuger.LogError("策划vip配表有问题，活动金币掉落翻倍数小于1, VipConfig.GetGoldActivityRewordRate=" + goldRate);
				goldRate = 1;
			}
			ins.m_dropCount = ins.m_dropCount * goldRate;
		}

		if (ActivityDoubleReward.IsDoubleRewardLevel (LevelLogicManage.instance.m_curlogic.mRoom.mMapLevelInfo)) {
			ins.m_dropCount += value;	
		}
		ins.m_dropName = ins.colorName;
		if(prototype.type == ItemPrototype.TypeEnum.TheaterGold){
			// Gold text puts the count first; other items get an "x" count only when more than one
			// drops.
			ins.m_dropName = ins.m_dropCount+ " " + ins.colorName;
		}else{
			if(ins.m_dropCount > 1){
				ins.m_dropName = ins.colorName + "[-] x" + ins.m_dropCount;
			}
		}
		if (IsGoldPickUpType(prototype.type)) {
			ins.m_pickName = StrUtil.GetStr("获得 {0}",ins.m_dropName);
		} else if (type == RoleDropPrototype.DropType.Item && prototype.type != ItemPrototype.TypeEnum.TheaterGold) {
			string color = string.Empty;
			ins.m_pickName = ins.colorName;
			// When the name starts with an eight-character prefix opened by '[' and closed by ']',
			// that prefix is reused to color the pickup text.
			if(ins.m_pickName.Length > 8 && ins.m_pickName[0] == '[' && ins.m_pickName[7] == ']'){
				color = ins.m_pickName.Substring(0,8);
			}
			string itemGetStr = StrUtil.GetStr("获得 {0} 【{1}{2}】[-]");
			ins.m_pickName = string.Format(itemGetStr,color,ins.colorName,color);
			if(ins.m_dropCount > 1){
				ins.m_pickName = ins.m_pickName + " x" + ins.m_dropCount ;
			}
		}
		return ins;
	}

	public static void Init(){
		m_list.Clear ();
		Csv.CsvReader data = new Csv.CsvReader ();
		data.LoadURL("Data/Config/role/roleDrop.csv", ',', false,true);
		// Columns are read in order: id, color name, type, value, fx, pickup fx, pick delay
		// (default -1) and physics flag (default 1). Rows with an empty id are skipped, and for
		// duplicate ids the first row wins.
		for(int i = 0; i < data.getYCount (); i++) {
			RoleDropPrototype obj = new RoleDropPrototype ();
			int k=0;
			obj.id = data.getStr (i, k++);
			if(string.IsNullOrEmpty(obj.id))
				continue;
			obj.colorName = data.getStr (i, k++);
			int iStr = 0;
			if (int.TryParse (data.getStr (i,k++), out iStr)) {
				obj.type = (DropType)iStr;
			}
			float evalue = 0;
			if (float.TryParse (data.getStr (i,k++), out evalue)) {
				// The value is stored scaled by 100, so 0.25 becomes 25.
				obj.value = (int)(evalue*100);
			}
			obj.fxName = data.getStr (i,k++);
			obj.getFxName = data.getStr (i,k++);

			obj.pickDelayTime = data.getFloat (i, k++, -1);

			iStr = data.getInt (i, k++, 1);
			if(iStr == 1){
				obj.playWithPhysics = true;
			}else{
				obj.playWithPhysics = false;
			}
			if (!m_list.ContainsKey (obj.id))
				m_list.Add (obj.id, obj);
		}
	}
}
