/*
 * Reads the awaken control table into a single static UIEquipAwakenConfigValue, one setting per
 * row. Each row is treated as a key/value pair, and a switch picks the field to fill by key. Parse
 * failures are logged and leave a zero in the target. Init replaces configValue with a fresh
 * object on each run, so keys missing from the file keep the new object's defaults.
 */
using UnityEngine;

public class UIEquipAwakenConfigValueLoad
{
    public static UIEquipAwakenConfigValue configValue;

    public static void Init()
    {
        Csv.CsvReader csvReader = new Csv.CsvReader();
        csvReader.LoadURL("Data/Config/ConfigWake.csv", ',', false);

        configValue = new UIEquipAwakenConfigValue();
        for (int i = 0; i < csvReader.getYCount(); i++)
        {
            // The first two columns are skipped: column 2 holds the key and column 3 holds the
            // value.
            int index = 2;

            string controlId = csvReader.getStr(i, index++);
            string controlValue = csvReader.getStr(i, index++);

            switch (controlId)
            {
                case "equip:quaLimitForWake":
                    if (!int.TryParse(controlValue, out configValue.AwakenQualityLimit))
                    {
                        Debuger.LogError("equip:quaLimitForWake字段配置有误");
                    }
                    break;
                case "equip:levelLimitForWake":
                    // Levels are colon-separated, so "10:20:30" becomes {10, 20, 30}. A part that
                    // fails to parse is logged and stored as 0 in its slot.
                    string[] tempLevel = controlValue.Split(':');
                    int[] tempLevelIntArr = new int[tempLevel.Length];
                    for (int j = 0; j < tempLevel.Length; j++)
                    {
                        if (!int.TryParse(tempLevel[j], out tempLevelIntArr[j]))
                        {
                            Debuger.LogError("equip:levelLimitForWake字段配置有误");
                        }
                    }
                    configValue.AwakenLevelLimit = tempLevelIntArr;
                    break;
                case "equip:wakeCost":
                    // The cost is written as itemId|count. The part before the bar is kept as the
                    // item id string, and the part after it is parsed as the count, which is
                    // logged and set to 0 if it is not a number.
                    string[] tempCost = controlValue.Split('|');
                    string tempItemId = tempCost[0];
                    int tempItemNum = 0;
                    if (!int.TryParse(tempCost[1], out tempItemNum))
                    {
                        Debuger.LogError("equip:wakeCost字段配置有误");
                    }
                    configValue.awakeCost = new UIEquipAwakenConfigValue.WakeCost(tempItemId, tempItemNum);
                    break;
                case "equip:tenTime":
                    if (!int.TryParse(controlValue, out configValue.continuousAwakenNum))
                    {
                        Debuger.LogError("equip:tenTime字段配置有误");
                    }
                    break;
                case "equip:quaEndForWake":
                    if (!int.TryParse(controlValue, out configValue.continuousAwakenEndQuality))
                    {
                        Debuger.LogError("equip:quaEndForWake字段配置有误");
                    }
                    break;
                case "equip:numLimitForWake":
                    if (!int.TryParse(controlValue, out configValue.qualityNumLimit))
                    {
                        Debuger.LogError("equip:numLimitForWake字段配置有误");
                    }
                    break;
                case "equip:ownerLimit":
                    if (!int.TryParse(controlValue, out configValue.summonerEquipNumMax))
                    {
                        Debuger.LogError("equip:ownerLimit字段配置有误");
                    }
                    break;
                // Rows with unknown keys are ignored.
                default:
                    break;
            }
        }
    }
}
