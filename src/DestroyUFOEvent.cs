/*
 * Destroys the source's flying objects by id: every non-empty pipe-separated id is looked up
 * through UFOManage and each match is destroyed. The event succeeds only when at least one object
 * was found, so "a||b" checks a and b and fails if neither exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DestroyUFOEvent : BaseEvent
{
    public const string NAME = "销毁飞出物";

    public DestroyUFOEvent()
    {
    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        string[] array = param.Split(new char[]
        {
            '|'
        });
        if (array.Length < 1)
        {
            base.LogEventError(string.Format("参数不足", new object[0]));
            return false;
        }
        int destroyedCount = 0;
        for (int i = 0; i < array.Length; i++)
        {
            string ufoId = array[i];
            if (!string.IsNullOrEmpty(ufoId))
            {
                List<UFO> roleUFOsById = UFOManage.instance.GetRoleUFOsById(source, ufoId);
                destroyedCount += roleUFOsById.Count;
                for (int j = 0; j < roleUFOsById.Count; j++)
                {
                    roleUFOsById[j].DestroyUFO();
                }
            }
        }
        return destroyedCount != 0;
    }
}
