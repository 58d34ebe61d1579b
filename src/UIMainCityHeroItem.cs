/*
 * Shows one hero slot on the main city. SetFlag keeps the flag container holding a single instance
 * of the given prefab. A call with the same prefab name as the current first child returns early.
 * Any other prefab replaces every child, and null clears them.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMainCityHeroItem : MonoBehaviour
{
    public enum enState
    {
        normal,
        unlock,
        add,
        hide,
    }

    public UISprite icon;
    public UIButton btn;
    public Transform flag;
    public UILabel unlockLv;//待解锁，显示解锁的等级

    public void SetFlag(GameObject prefab)
    {
        Transform last = flag.childCount == 0 ? null : flag.GetChild(0);
        if (last != null && prefab != null && last.name == prefab.name)
        {
            return;
        }
        // Children are collected before destroying so the loop is not affected by removal changing
        // childCount.
        List<Transform> trans = new List<Transform>();
        for (int i = 0; i < flag.childCount; i++)
        {
            trans.Add(flag.GetChild(i));
        }
        foreach (var tran in trans)
        {
            AssetsUnLoadLite.Destroy(tran.gameObject);
        }
        if (prefab != null)
        {
            var child = NGUITools.AddChild(flag.gameObject, prefab);
            child.SetActive(true);
            // Renaming drops the clone suffix so the name check above matches on the next call.
            child.name = prefab.name;
        }
    }
}
