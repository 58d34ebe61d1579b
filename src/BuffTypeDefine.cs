/*
 * Describes one buff type row from a CSV reader. The row gives the name, effect kind, add mode,
 * seven restriction flags and the role categories the buff cannot affect. IsCanTriger checks a
 * role prototype against that list.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Csv;

public class BuffTypeDefine
{
    /// <summary>
    /// 状态类型定义表
    /// </summary>
    public enum Type{
        Independent = 0,
        Replace = 1
    }
    /// <summary>
    /// 状态效果
    /// </summary>
    public enum Effect
    {
        Add = 0,
        Sub = 1,
        Sign = 2
    }
    public string id;
    public string name;
    public string stateExplain;

    /// <summary>
    /// The flags are ObscuredBool from the anti-cheat library, which keeps the values encrypted in
    /// memory.
    /// </summary>
    public ObscuredBool stopSkill = false;
    public ObscuredBool stopAttack = false;
    public ObscuredBool noMove = false;
    public ObscuredBool noAttack = false;
    public ObscuredBool noSkill = false;
    public ObscuredBool noSlave = false;
    public ObscuredBool noDoubleSkill = false;

    public Type m_addtype;
    public Effect m_effecttype;
    public List<RoleManager.RoleCategory> noEffectType = new List<RoleManager.RoleCategory>();

    public BuffTypeDefine() { }
    public BuffTypeDefine(CsvReader reader,int i)
    {
        int n = 0;
        id = reader.getStr(i, n++);
        name = reader.getStr(i, n++);
        stateExplain = reader.getStr(i, n++);

        string tmp = reader.getStr(i, n++);
        // Unmatched text leaves the enum at its default, which is Add here and Independent below,
        // since both are 0.
        switch (tmp)
        {
            case "增益":
                m_effecttype = Effect.Add;
                break;
            case "减益":
                m_effecttype = Effect.Sub;
                break;
            case "自主判定":
                m_effecttype = Effect.Sign;
                break;
        }

        tmp = reader.getStr(i, n++);
        switch (tmp)
        {
            case "替换":
                m_addtype = Type.Replace;
                break;
            case "独立":
                m_addtype = Type.Independent;
                break;
        }

        // The columns are read in this fixed order, and only the exact text "1" sets a flag.
        noMove = reader.getStr(i, n++) == "1";
        noAttack = reader.getStr(i, n++) == "1";
        noSkill = reader.getStr(i, n++) == "1";
        noDoubleSkill = reader.getStr(i, n++) == "1";
        noSlave = reader.getStr(i, n++) == "1";
        stopAttack = reader.getStr(i, n++) == "1";
        stopSkill = reader.getStr(i, n++) == "1";

        // E.g. "1,3" bars categories 1 and 3; parts that are not integers are skipped.
        string[] strResult = reader.getStr(i, n++).Split(','); //是否效果影响所有类型
        foreach (string item in strResult)
        {
            int ir;
            if (int.TryParse(item, out ir))
            {
                noEffectType.Add((RoleManager.RoleCategory)ir);
            }
        }
    }
    /// <summary>
    /// Returns false when the prototype's category is listed in noEffectType.
    /// </summary>
    public bool IsCanTriger(RolePrototype type)
    {
        return !noEffectType.Contains(type.category);
    }
}
