using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// OptScrollView over a list the owner hands in through Set (the list is asked for each frame, so
/// a rebuilt list is seen at once).
/// </summary>
public class OptScrollCustom : OptScrollView
{
    Func<List<UIWidget>> mGetList;

    public void Set(Func<List<UIWidget>> getList)
    {
        mGetList = getList;
        Init();
    }

    protected override List<UIWidget> GetChildList()
    {
        if (mGetList == null)
            return null;
        return mGetList();
    }
}
