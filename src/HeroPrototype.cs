/*
 * Holds one hero's configuration as plain data, with no behaviour; fields without an initializer
 * start as null, 0 or false.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroPrototype
{
    public int csvID;
    public string roleId;
    public string modelName;
    public string description;
    public string[] featureList;
    public string unLockType;
    public List<string> unLockMaterialList;
    public int fightSpritId;
    public bool isExtract = false;      //是否可抽取
    public string nameSpri;             //英雄名字的纹理
    /// <summary>
    /// Has room for four recommended equipment ids, each 0 until filled.
    /// </summary>
    public int[] recommendEquipId = new int[4];      //推荐装备
    public string lockDesc = string.Empty; //解锁描写
    public string ordersId; //主城模型自动走的路径
    public bool sex = false;//英雄性别
    public float hartMul = 1f;
    public string heroMiddleHead;//结算界面使用的半身头像
    public List<int> slaveGroups = new List<int>();
}
