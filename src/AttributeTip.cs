using System.Collections.Generic;

/// <summary>
/// The lines of an attribute list on the screens (items, buffs, a role's base and detail
/// attributes): one Tip per attribute, in the order of the attribute table's sortid, with its
/// name (the table's uiValueText, or uiRateText for a rate) and its value as text (a rate, or an
/// attribute shown as a percentage (uiType 1), as "12.5%", others as whole numbers).
/// </summary>
public static class AttributeTip
{
    public class Tip
    {
        public int index = -1;
        public AttributeDefine attriDefine;
        public string uitext = string.Empty;
        public string uiValue = string.Empty;
        public float value;
        public bool isRate;
        public bool isActive;
        public bool isActiveShow = true;

        public bool IsRate()
        {
            return isRate || (attriDefine != null && attriDefine.uiType == 1);
        }

        /// <summary>
        /// A line of an attribute (not a plain text line such as a suit effect).
        /// </summary>
        public bool IsAttributeTip()
        {
            return attriDefine != null;
        }

        /// <summary>
        /// An equipment's extra rate line (its star-up bonus), shown in the highlight colour.
        /// </summary>
        public bool EquipIsColor()
        {
            return attriDefine != null && isRate;
        }
    }

    /// <summary>
    /// The text of value above baseValue: a percentage for a rate, else a whole number.
    /// </summary>
    public static string GetTextValue(float value, float baseValue, bool isRate)
    {
        float v = value - baseValue;
        if (isRate)
        {
            return (v * 100f).ToString("0.#") + "%";
        }
        return ((int)System.Math.Round(v)).ToString();
    }

    static Tip CreateTip(AttributeDefine define, float value, bool isRate)
    {
        Tip tip = new Tip();
        tip.index = define.id;
        tip.attriDefine = define;
        tip.isRate = isRate;
        tip.uitext = isRate && !string.IsNullOrEmpty(define.uiRateText) ? define.uiRateText : define.uiValueText;
        tip.value = value;
        tip.uiValue = GetTextValue(value, 0f, tip.IsRate());
        return tip;
    }

    public static int SortBy(Tip x, Tip y)
    {
        int sx = x.attriDefine == null ? int.MaxValue : x.attriDefine.sortid;
        int sy = y.attriDefine == null ? int.MaxValue : y.attriDefine.sortid;
        if (sx != sy)
            return sx.CompareTo(sy);
        return x.index.CompareTo(y.index);
    }

    /// <summary>
    /// Tips of the attributes that pass the filter (all with showZero, else those not 0).
    /// </summary>
    static List<Tip> GetTips(ComAttribute attribute, bool isRate, bool showZero, System.Func<AttributeDefine, bool> filter)
    {
        List<Tip> tips = new List<Tip>();
        if (attribute == null)
            return tips;
        for (int i = 0; i < ComAttribute.Count; i++)
        {
            float value = attribute.GetAttribute(i);
            if (value == 0 && !showZero)
                continue;
            AttributeDefine define = AttributeDefineLoad.Get(i);
            if (define == null || !filter(define))
                continue;
            tips.Add(CreateTip(define, value, isRate));
        }
        tips.Sort(SortBy);
        return tips;
    }

    /// <summary>
    /// An item's or buff's attributes: those that are not 0.
    /// </summary>
    public static List<Tip> GetItemAttri(ComAttribute attribute, bool isRate = false)
    {
        return GetTips(attribute, isRate, false, (d) => true);
    }

    /// <summary>
    /// A fashion's attributes: those that are not 0.
    /// </summary>
    public static List<Tip> GetFashionAttri(ComAttribute attribute)
    {
        return GetTips(attribute, false, false, (d) => true);
    }

    /// <summary>
    /// Every base attribute (type BaseType), 0 included.
    /// </summary>
    public static List<Tip> GetBaseAttri(ComAttribute attribute)
    {
        return GetTips(attribute, false, true, (d) => d.type == AttributeDefine.Type.BaseType);
    }

    /// <summary>
    /// Every detail attribute (type DetailType), 0 included.
    /// </summary>
    public static List<Tip> GetDetailAttri(ComAttribute attribute)
    {
        return GetTips(attribute, false, true, (d) => d.type == AttributeDefine.Type.DetailType);
    }

    /// <summary>
    /// Two tips of the same attribute and kind (value or rate).
    /// </summary>
    public static bool IsTipRight(Tip a, Tip b)
    {
        if (a == null || b == null)
            return false;
        return a.index == b.index && a.IsRate() == b.IsRate();
    }

    /// <summary>
    /// The change from oldTip to newTip (either may be null: a missing side counts 0), its text
    /// with a sign, e.g. "+5" or "-2.5%".
    /// </summary>
    public static Tip GetSubTip(Tip oldTip, Tip newTip)
    {
        Tip from = newTip ?? oldTip;
        Tip tip = new Tip();
        if (from == null)
            return tip;
        tip.index = from.index;
        tip.attriDefine = from.attriDefine;
        tip.isRate = from.isRate;
        tip.uitext = from.uitext;
        tip.value = (newTip == null ? 0f : newTip.value) - (oldTip == null ? 0f : oldTip.value);
        string text = GetTextValue(tip.value, 0f, tip.IsRate());
        tip.uiValue = tip.value > 0 ? "+" + text : text;
        return tip;
    }
}
