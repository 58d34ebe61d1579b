/*
 * Declares a single-method ITest interface and four item tip kinds.
 */
using UnityEngine;

public interface ITest
{
    void Play();
}

public enum ItemTipsType
{
    ItemBigTips,               //大详情
    ItemSmallTips,         //小详情
    RuneItemTips,  //符文详情
    RuneItemHaveWayTips         //符文属性
}
