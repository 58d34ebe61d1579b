/*
 * Moves the source role onto a named layer.
 */
using UnityEngine;
using System;
using Csv;

/// <summary>
/// 设置对象层
/// </summary>
public class AIActionSetLayer : AIActionBase
{
    public const string TYPE = "设置对象层";
    private string layerName = string.Empty;

    public AIActionSetLayer()
    {
    }

    public override bool Init(string para)
    {
        // The whole parameter is the layer name; an empty name makes Action do nothing.
        layerName = para;
        return true;
    }

    public override bool Action(BaseRole source, BaseRole target)
    {
        if (!string.IsNullOrEmpty(layerName))
        {
            // This uses source, not target.
            ComLayer.SetRoleLayerSimple(source, layerName);
        }
        return true;
    }
}
