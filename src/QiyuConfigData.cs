/*
 * Plain data rows filled by QiyuConfig.Init, one class per qiyu CSV table, with fields in the
 * column order the reader walks.
 */
using UnityEngine;
using System.Collections.Generic;

#region 行表型样例

public class QiyuRewardCfg
{
    public string id;
    public string vip;
    public int type;
    public string roleId;
    public string itemId;
    public string fujiangId;
    public int count;
    public string backItemId;
    public int backCount;
    public string price;
}

public class QiyuEventTrigger
{
    public string id;
    public int type;
    public int tili;
    public int percent;
    public int onceCount;
    public int downCount;
    public int cdTime;
    public int sameCount;
}

#endregion

#region 列表型样例

public class QiyuCofferDrop
{
    /// <summary>
    /// bloodLeft is not read from the file but copied from the previous row's bloodRight, so a band
    /// covers (bloodLeft, bloodRight].
    /// </summary>
    public int bloodLeft;
    public int bloodRight;
    public int percent;
    public float limitTime;
    public string effect;
    public string daiji;
    public string beiji;
    public string paobu;

    // 不在表中
    public int rewardIdx;
}

public class QiyuBossPropMatch
{
    public int levelStart;
    /// <summary>
    /// levelEnd comes from the next row's levelStart, and rewards holds one reward id per drop
    /// band.
    /// </summary>
    public int levelEnd;
    public string attId;
    public List<string> rewards = new List<string>();
}
#endregion
