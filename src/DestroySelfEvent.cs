/*
 * Removes the source using the first field as a survival time: 0, or a missing or unreadable
 * value, destroys it at once, while any other value sets a survival timer without the death
 * animation.
 */
using System;
using UnityEngine;

public class DestroySelfEvent : BaseEvent
{
    public const string NAME = "销毁自己";

    public DestroySelfEvent()
    {
    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        string[] array = param.Split(new char[]
        {
            '|'
        });
        float survivalTime;
        if (array.Length < 1 || !float.TryParse(array[0], out survivalTime))
        {
            survivalTime = 0f;
        }
        if (survivalTime == 0f)
        {
            source.DestoryObject();
        }
        else
        {
            source.SetSurvivalTime(survivalTime, false);
        }
        return true;
    }
}
