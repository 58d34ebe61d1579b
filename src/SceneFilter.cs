/*
 * Keeps only the direct children of a root whose names appear in a comma-separated list,
 * destroying the rest, and reports whether anything was destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneFilter
{
    /// <summary>
    /// 场景显示过滤器,默认节点
    /// </summary>
    public static bool Default(Transform buildRoot, string filters)
    {
        // Names must match exactly, and spaces after commas are kept.
        string[] nodeNames = filters.Split(',');
        //快速查找构建
        HashSet<string> nodeSet = new HashSet<string>();
        //填充根节点
        foreach (string node in nodeNames)
        {
            if (!nodeSet.Contains(node))
            {
                nodeSet.Add(node);
            }
            else
            {
                // A duplicate is only logged; the set already holds it.
                Debuger.LogError("场景模型节点过滤有相同名字：" + node);
            }
        }

        bool bDestroy = false;

        // The children are copied into an array before anything is destroyed.
        Transform[] nodes = new Transform[buildRoot.childCount];
        for (int i = 0; i < buildRoot.childCount; ++i)
        {
            nodes[i] = buildRoot.GetChild(i);
        }

        for (int i = 0; i < nodes.Length; ++i)
        {
            // Only direct children are checked, not deeper descendants.
            if (!nodeSet.Contains(nodes[i].name))
            {
                GameObject.Destroy(nodes[i].gameObject);
                bDestroy = true;
            }
            else
            {
                // Kept nodes are activated even if they were inactive.
                nodes[i].gameObject.SetActive(true);
            }
        }

        return bDestroy;
    }
}
