/*
 * Finds groups of camera zones under an object named "CameraCustomRoot" and looks up CameraCustom
 * zones inside one group. The static helpers scan the root's direct children that carry
 * CameraCustoms, returning the first active one or the one with a given name, or switching them
 * all off. The instance methods scan the group's own direct children and count only those that
 * have both a CameraCustom and a BoxCollider.
 */
using UnityEngine;


public class CameraCustoms : MonoBehaviour
{
    public static CameraCustoms FindCustomsByActive()
    {
        GameObject root = GameObject.Find("CameraCustomRoot");
        // Falls back to a root under MapScene when the top-level root is missing or switched off.
        // That fallback is not checked for activeSelf.
        if (root == null || root.activeSelf == false)
        {
            root = GameObject.Find("MapScene/CameraCustomRoot");
            if (root == null)
                return null;
        }

        Transform t = root.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.GetComponent<CameraCustoms>() == null)
            {
                continue;
            }
            // activeInHierarchy needs the child and all its ancestors to be active, so the first
            // such group in child order wins.
            if (child.gameObject.activeInHierarchy)
            {
                return child.GetComponent<CameraCustoms>();
            }
        }
        return null;
    }
    public static CameraCustoms FindCustomByName(string name)
    {

        // Unlike FindCustomsByActive, this has no MapScene fallback. Names must match exactly, and
        // inactive children are considered too.
        GameObject root = GameObject.Find("CameraCustomRoot");
        if (root == null)
        {
            return null;
        }
        Transform t = root.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.GetComponent<CameraCustoms>() == null)
            {
                continue;
            }
            if (child.gameObject.name == name)
            {
                return child.GetComponent<CameraCustoms>();
            }
        }
        return null;
    }
    public static void HideAllCustoms()
    {
        GameObject root = GameObject.Find("CameraCustomRoot");

        if (root == null)
        {
            return;
        }
        Transform t = root.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.GetComponent<CameraCustoms>() == null)
            {
                continue;
            }
            // Only children that carry CameraCustoms are switched off; other children keep their
            // state.
            child.gameObject.SetActive(false);
        }

    }
    void Awake()
    {

    }
    void Start()
    {

    }


    /// <summary>
    /// Compares references, so a separate info with equal values gives false. Only direct children
    /// are searched.
    /// </summary>
    public bool IsChild(CameraCustomInfo info)
    {
        Transform t = transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            CameraCustom custom = child.GetComponent<CameraCustom>();
            BoxCollider bc = child.GetComponent<BoxCollider>();
            if (custom == null || bc == null)
            {
                continue;
            }
            if (custom.info == info)
            {
                return true;
            }
        }
        return false;
    }
    public CameraCustomInfo FindChildInfo(string name)
    {
        // Returns null when no qualifying child has that name.
        CameraCustom custom=  FindChild(name);
        if (custom == null)
        {
            return null;
        }
        return custom.info;
    }
    /// <summary>
    /// Returns the first direct child with that name that has both components, so a child with that
    /// name but no BoxCollider is skipped.
    /// </summary>
    public CameraCustom FindChild(string name)
    {
        Transform t = transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            CameraCustom custom = child.GetComponent<CameraCustom>();
            BoxCollider bc = child.GetComponent<BoxCollider>();
            if (custom == null || bc == null)
            {
                continue;
            }
            if (child.name == name)
            {
                return custom;
            }
        }
        return null;
    }
}
