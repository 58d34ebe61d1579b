/*
 * Loads the VIP privilege table into vipPowerConfigDic keyed by VIP level, splitting each row's
 * third column into privilege lines whose leading marker sets a color state. A repeated level is
 * logged, and the first row for that level is kept.
 */
using System.Collections.Generic;
using System;
using Csv;

public class VipPowerConfigLoad {
    public static Dictionary<int, VipPowerConfig> vipPowerConfigDic = new Dictionary<int, VipPowerConfig>();

    public static void Init()
    {
        CsvReader csvReader = new CsvReader();
        csvReader.LoadURL("Data/Config/VipSpecial.csv", ',', false, true);
        vipPowerConfigDic.Clear();
        for (int i = 0; i < csvReader.getYCount(); i++)
        {
            int xIndex = 0;
            VipPowerConfig config = new VipPowerConfig();
            config.vipLevel = csvReader.getInt(i, xIndex++, -1);
            config.vipGiftPowerDes = csvReader.getStr(i, xIndex++);
            // Lines are split on '|': "#A|B|@C" gives A with state 1, and B and C with state 0. An
            // empty string still gives one empty line, since Split returns one element.
            string[] values = csvReader.getStr(i, xIndex++).Split('|');
            foreach(string str in values)
            {
                VipPowerConfig.PowerDes des = new VipPowerConfig.PowerDes(str);
                config.vipNormalPowerDes.Add(des);
            }
           
            if (!vipPowerConfigDic.ContainsKey(config.vipLevel))
            {
                vipPowerConfigDic.Add(config.vipLevel, config);
            }
            else
            {
                Debuger.LogError("VipSpecial.csv配表错误，vip等级列配置重复");
            }
        }
    }
}

public class VipPowerConfig
{
    public int vipLevel;
    public string vipGiftPowerDes;
    public List<PowerDes> vipNormalPowerDes = new List<PowerDes>();

    public struct PowerDes
    {
        /// <summary>
        /// 0表示颜色不变，1表示颜色设置为红色
        /// </summary>
        public int state;
        /// <summary>
        /// 描述文本
        /// </summary>
        public string powerDes;

        public PowerDes(string des)
        {
            if (des.StartsWith("#"))
            {
                state = 1;
                // Replace removes every '#', not only the leading one: "#A#B" becomes "AB"; '@'
                // lines are stripped the same way.
                powerDes = des.Replace("#", string.Empty);
            }
            else if (des.StartsWith("@"))
            {
                state = 0;
                powerDes = des.Replace("@", string.Empty);
            }
            else
            {
                state = 0;
                powerDes = des;
            }
        }
    }
}
