/*
 * Loads the equipment slot table into an array indexed by slot id. Each ItemSlot lists the item
 * types it accepts and its default item ids. GetSlotIdByItemType scans that array for slots
 * accepting a type. Load must run before the lookup, because slots is null until then and the scan
 * would throw.
 */
using System.Collections.Generic;

public class ItemSlot
{
    public int slotId;
    public List<int> equipType = new List<int>();
    public List<string> equipdefault = new List<string>();
}

public class ItemSlotLoad
{
    static ItemSlot[] slots = null;

    /// <summary>
    /// Starts at 1, so slot id 0 is never searched; slot ids that were not loaded are skipped.
    /// </summary>
    public static List<int> GetSlotIdByItemType(int type)
    {
        List<int> slotid = new List<int>();
        for (int i = 1; i < slots.Length; i++)
        {
            if (slots[i] != null && slots[i].equipType.Contains(type))
            {
                slotid.Add(slots[i].slotId);
            }
        }
        return slotid;
    }

    public static void Load()
    {
        Csv.CsvReader rd = new Csv.CsvReader();
        rd.LoadURL("Data/Config/itemEquipSlot.csv", ',');
        // Sized to the row count plus one, with slotId used directly as the index, so a slot id
        // above the row count makes Load throw.
        slots = new ItemSlot[rd.getYCount() + 1];
        for (int i = 0; i < rd.getYCount(); i++)
        {
            ItemSlot slot = new ItemSlot();
            int index = 0;
            // A row whose id does not parse is skipped entirely.
            if (!int.TryParse(rd.getStr(i, index++), out slot.slotId))
            {
                Debuger.LogError("item.xls内装备位表配置出错,索引:" + slot.slotId);
                continue;
            }
            // Columns 1 and 2 are skipped. Column 3 holds the comma-separated accepted types and
            // column 4 holds the defaults. A types cell of "2,,5" gives [2, 5].
            index += 2;
            string[] types = rd.getStr(i, index++).Split(',');
            for (int n = 0; n < types.Length; n++)
            {
                if (types[n].Length > 0)
                {
                    int tmp = 0;
                    if (int.TryParse(types[n], out tmp))
                    {
                        slot.equipType.Add(tmp);
                    }
                    else
                    {
                        Debuger.LogError("item.xls内装备位表配置出错,道具类型含有:" + tmp);
                    }
                }
            }

            string[] defaults = rd.getStr(i, index++).Split(',');
            for (int n = 0; n < defaults.Length; n++)
            {
                if (defaults[n].Length > 0)
                {
                    slot.equipdefault.Add(defaults[n]);
                }
            }


            // The first row for a slot id is kept and later duplicates are only logged.
            if (slots[slot.slotId] == null)
            {
                slots[slot.slotId] = slot;
            }
            else
            {
                Debuger.LogError("装备孔 id重复 " + slot.slotId);
            }
        }
    }
}
