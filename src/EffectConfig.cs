/*
 * Describes one effect entry read from a CSV row. The constructor walks the row's columns in a
 * fixed order with a running index: id, remarks, asset, bound bone, bind flag, facing and
 * explanation. Inserting a column therefore shifts every later field. GetRandAngle picks an angle
 * between minAngle and maxAngle.
 */
using UnityEngine;
using PackTool;

public class EffectConfig
{
#region Properties
    /// <summary>
    /// 方向类型：无、输出、接受、随机轴
    /// </summary>   
    public enum Direction
    {
        Null = 0,
        Self = 1,
        Target = 2,
        RandomX = 3,
        RandomY = 4,
        RandomZ = 5,
    }
    /// <summary>
    /// ID
    /// </summary>
    public string id;
    /// <summary>
    /// 备注
    /// </summary>
    public string remarks;
    /// <summary>
    /// 属性值
    /// </summary>
    public string name;
    /// <summary>
    /// 路径
    /// </summary>
    public string asset;
    /// <summary>
    /// 绑定骨骼点
    /// </summary>
    public string bindBone;
    /// <summary>
    /// 是否绑定
    /// </summary>
    public bool isBind;
    /// <summary>
    /// 方向类型
    /// </summary>
    public Direction dir;
    /// <summary>
    /// 开始角度
    /// </summary>
    public float minAngle;
    /// <summary>
    /// 结束角度
    /// </summary>
    public float maxAngle;
    /// <summary>
    /// 朝向
    /// </summary>
    public string toward;
    /// <summary>
    /// 说明
    /// </summary>
    public string explain;
    #endregion
    #region Public Methods
    public EffectConfig() { }

    public EffectConfig(Csv.CsvReader reader, int i)
    {

        int n = 0;
        id = reader.getStr(i, n++);
        remarks = reader.getStr(i, n++);

        // An empty cell leaves the field at its default (null for strings) rather than storing an
        // empty string.
        string tmpAsset = reader.getStr(i, n++);
        if (tmpAsset != string.Empty)
        {
            asset = tmpAsset;
        }
        string tmpBindBone = reader.getStr(i, n++);
        if (tmpBindBone != string.Empty)
        {
            bindBone = tmpBindBone;
        }

        string tmp = reader.getStr(i, n++);
        int tmpBind = -1;
        if (tmp != string.Empty)
        {
            // isBind is true only for the value 1. Any other number gives false, and non-numeric
            // text is logged and leaves it false.
            if (int.TryParse(tmp, out tmpBind))
                isBind = tmpBind == 1 ? true : false;
            else
                Debuger.LogError("effect.xlsx内特效表配置错误,绑定骨骼列,ID:" + id);
        }

        string tmpToward = reader.getStr(i, n++);
        if (tmpToward != string.Empty)
        {
            toward = tmpToward;
        }

        string tmpExplain = reader.getStr(i, n++);
        if (tmpExplain != string.Empty)
        {
            explain = tmpExplain;
        }
    }

    /// <summary>
    /// 获取角度
    /// </summary>
    public float GetRandAngle()
    {
        // LerpAngle takes the short way around the circle. For example, minAngle 350 and maxAngle
        // 10 with t 0.5 give 360, the same direction as 0.
        return Mathf.LerpAngle(minAngle, maxAngle, Random.Range(0, 1.0f));
    }

    #endregion
}
