/*
 * Base component for per-language UI adjustments: subclasses override OnLocalize,
 * SetLocalizeLanuage and SaveLocalizeLanuage, whose bodies here do nothing. UITranslation visits a
 * Transform and then all its descendants depth-first, calling OnLocalize on the
 * UILocalizeInfterface found on each node.
 */
using UnityEngine;


/// <summary>
/// UI语言包
/// </summary>
public abstract class UILocalizeInfterface : MonoBehaviour
{
    /// <summary>
    /// 设置语言
    /// </summary>
    public virtual void OnLocalize()
    {

    }
    /// <summary>
    /// 设置语言,包括位置尺寸等等
    /// </summary>
    public virtual void SetLocalizeLanuage(int language)
    {

    }

    public virtual void SaveLocalizeLanuage(int lanuage)
    {

    }

    /// <summary>
    /// 翻译界面中的所有有包的节点
    /// </summary>
    public static void UITranslation(Transform root)
    {
        LocalizeUI(root);
        LocalizeInHierarchy(root);
    }

    /// <summary>
    /// 搜索当前层次中的本地脚本
    /// </summary>
    static void LocalizeInHierarchy(Transform root)
    {
        foreach (Transform child in root)
        {
            LocalizeUI(child);
            if (child.childCount > 0)
            {
                LocalizeInHierarchy(child);
            }
        }
    }

    /// <summary>
    /// 翻译UI
    /// </summary>
    static void LocalizeUI(Transform obj)
    {
        // GetComponent returns a single component, so a node carrying several subclasses has only
        // one of them localized.
        UILocalizeInfterface inter = obj.GetComponent<UILocalizeInfterface>();
        if (inter != null)
        {
            inter.OnLocalize();
        }
    }
}
