/*
 * Builds one skill's level-tip record from a CSV row. The skill id and description come from the
 * first two columns, repeating three-column groups become Tip entries, and a simple description is
 * read from a fixed column afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillLevelTipPrototype
{
    public enum TipType
    {
        DAMAGE_RATE = 0,
        DAMAGE_VALUE = 1,
        ATTRIBUTE = 2,
        OTHER = 3
    }

    public string skillid = string.Empty;
    public string skilldesc = string.Empty;
    public string skillDescSimple = string.Empty;
    public List<Tip> tips = new List<Tip>();

    public class Tip
    {
        public string text;
        public TipType type;
        public string paraListId;
    }

    public SkillLevelTipPrototype(Csv.CsvReader reader, int i)
    {
        int n = 0;

        skillid = reader.getStr(i, n++);
        skilldesc = reader.getStr(i, n++);

        int j = n;
        // Groups are read from column 2 in steps of three while j stays below the getXCount(1)
        // count minus 2. With 11 columns, tips come from columns 2-4, 5-7 and 8-10.
        while (j < reader.getXCount(1) - 2)
        {
            Tip tip = new Tip();

            tip.text = reader.getStr(i, j++);

            switch (reader.getStr(i, j++))
            {
                case "伤害系数":
                    tip.type = TipType.DAMAGE_RATE;
                    break;
                case "附加伤害":
                    tip.type = TipType.DAMAGE_VALUE;
                    break;
                case "ATTRIBUTE":
                    tip.type = TipType.ATTRIBUTE;
                    break;
                default:
                    tip.type = TipType.OTHER;
                    break;
            }

            tip.paraListId = reader.getStr(i, j++);

            tips.Add(tip);
        }

        n++;
        n++;
        n++;
        n++;
        n++;
        n++;

        // n is 2 after the id and description, and the six increments make it 8 however many tips
        // were read.
        skillDescSimple = reader.getStr(i, n);
    }
}
