/*
 * Loads the equipment awaken attribute table from a CSV file into a static dictionary keyed by
 * awaken type, quality and level, and answers lookups against it. Init must run before any lookup,
 * because every query reads the same shared dictionary. The name and description helpers call
 * GetAwakenAttriId, resolve the stored buff id through the buff manager, and prefix the quality
 * colour when asked. GetHeroAwakenBuffList walks a role's slotted equipment and collects one buff
 * id per awaken entry.
 */
using System.Collections.Generic;

using UnityEngine;

public class UIEquipAwakenAttriConfigLoad
{
    public static Dictionary<string, UIEquipAwakenAttriConfig> attriConfigArrri = new Dictionary<string, UIEquipAwakenAttriConfig>();

    public static void Init()
    {
        // Clearing first lets Init run again as a reload without raising duplicate-key errors.
        attriConfigArrri.Clear();
        Csv.CsvReader csvReader = new Csv.CsvReader();
        csvReader.LoadURL("Data/Config/ItemWakeAttriConfig.csv", ',', false);

        // Columns are read by position, so the CSV order must stay: id, type, quality, level, buff
        // id, capacity value, capacity rate.
        for (int i = 0; i < csvReader.getYCount(); i++)
        {
            int index = 0;

            UIEquipAwakenAttriConfig tempConfig = new UIEquipAwakenAttriConfig();

            tempConfig.id = csvReader.getInt(i, index++);

            tempConfig.AwakenTypeId = csvReader.getInt(i, index++);
            tempConfig.quality = csvReader.getInt(i, index++);
            tempConfig.AwakenLevel = csvReader.getInt(i, index++);
            tempConfig.stateAttriId = csvReader.getStr(i, index++);
            tempConfig.capacityValue = csvReader.getFloat(i, index++, 0);

            string tempCapacityRateStr = csvReader.getStr(i, index++);
            // An empty capacity-rate cell means a rate of 0. A cell that fails to parse is logged
            // and also ends up 0, because TryParse writes 0 on failure.
            if (string.IsNullOrEmpty(tempCapacityRateStr))
            {
                tempConfig.capacityRate = 0f;
            }
            else
            {
                float tempRate = 0f;
                if (!float.TryParse(tempCapacityRateStr, out tempRate))
                {
                    Debuger.LogError("ItemWakeAttriConfig.csv表内配置有误，战斗力系数列配置格式有误");
                }
                tempConfig.capacityRate = tempRate;
            }

            // The key format is type,quality,level, so type 3, quality 4 and level 2 give "3,4,2".
            // Get and GetAwakenAttriId build the same string.
            string tempKey = tempConfig.AwakenTypeId + "," + tempConfig.quality + "," + tempConfig.AwakenLevel;
            // When two rows share a key, the first row is kept and the later one is only logged.
            if (!attriConfigArrri.ContainsKey(tempKey))
            {
                attriConfigArrri.Add(tempKey, tempConfig);
            }
            else
            {
                Debuger.LogError("ItemWakeAttriConfig.csv表内配置有误，属性id，品质,等级列不可以有任意2行完全相同");
            }
        }
    }

    /// <summary>
    /// Returns null when no row matches the combination.
    /// </summary>
    public static UIEquipAwakenAttriConfig Get(int typeId, int quality, int level)
    {
        string tempKey = typeId + "," + quality + "," + level;
        UIEquipAwakenAttriConfig temp = null;
        if (attriConfigArrri.TryGetValue(tempKey, out temp))
        {
            return temp;
        }
        return null;
    }

    public static string GetAwakenAttriId(int typeId, int quality, int level)
    {
        string tempKey = typeId + "," + quality + "," + level;
        UIEquipAwakenAttriConfig tempConfig = null;
        if (attriConfigArrri.TryGetValue(tempKey, out tempConfig))
        {
            return tempConfig.stateAttriId;
        }
        return null;
    }

    public static string GetAwakenAttriDes(int typeId, int quality, int level, bool isColor = true)
    {
        string tempBuffId = GetAwakenAttriId(typeId, quality, level);
        string tempDes = MainThread.instance.buffManager.GetBuffPrototype(tempBuffId).explain;
        if (isColor)
        {
            // The quality's colour tag is prepended so the text renders in that quality's colour.
            return ItemQualityLoad.Get(quality).colorData + tempDes;
        }
        return tempDes;
    }

    public static string GetAwakenAttriName(int typeId, int quality, int level, bool isColor = true)
    {
        string tempBuffId = GetAwakenAttriId(typeId, quality, level);
        string tempName = MainThread.instance.buffManager.GetBuffPrototype(tempBuffId).name;
        if (isColor)
        {
            return ItemQualityLoad.Get(quality).colorData + tempName;
        }
        return tempName;
    }

    public static List<string> GetHeroAwakenBuffList(EquipRoleAgent equipRoleAgent)
    {
        Dictionary<int, Equip> equipDic = equipRoleAgent.GetSlotEquips();

        List<string> buffList = new List<string>();
        foreach (var equip in equipDic.Values)
        {
            Dictionary<int, AwakenData>.ValueCollection valueCollections = equip.equipAwakenDataDic.Values;
            foreach (var awakenData in valueCollections)
            {
                // Each awaken entry adds one element, and a combination with no table row adds
                // null, so the list is as long as the number of awaken entries.
                buffList.Add(UIEquipAwakenAttriConfigLoad.GetAwakenAttriId(awakenData.type, awakenData.quality, awakenData.level));
            }
        }
        return buffList;
    }
}

public class UIEquipAwakenAttriConfig
{
    public int id;
    public int AwakenTypeId;
    public int quality;
    public int AwakenLevel;
    public string stateAttriId;
    public float capacityValue;
    public float capacityRate;
}
