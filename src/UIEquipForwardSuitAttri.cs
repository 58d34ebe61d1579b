/*
 * Renders one suit-effect row: the required piece count and the explanation of a buff from its
 * list. An empty list logs an error and returns, leaving both labels as they were. SuitAttri pairs
 * the piece count with the buff id list.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEquipForwardSuitAttri : MonoBehaviour
{
    public UILabel attriSuitNumName;
    public UILabel attriSuitContent;
    public void Init(SuitAttri suitAttri)
    {
        List<string> buffIdList = suitAttri.suitAttriIdList;
        if (buffIdList.Count==0)
        {
            Debuger.LogError("配置的状态ID为空，策划检查下配表");
            return;
        }
        // Only the first buff id is shown. Any further ids in the list are not displayed.
        string buffId = buffIdList[0];
        BuffPrototype buffRe = MainThread.instance.buffManager.GetBuffPrototype(buffId);

        attriSuitNumName.text = StrUtil.GetStr("[{0}]套装:", suitAttri.suitNum);
        attriSuitContent.text = buffRe.explain;
    }

}

public class SuitAttri
{
    public int suitNum;
    public List<string> suitAttriIdList;

    public SuitAttri(int suitNum, List<string> suitAttriIdList)
    {
        this.suitNum = suitNum;
        this.suitAttriIdList = suitAttriIdList;
    }
}
