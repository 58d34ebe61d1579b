/*
 * Stores one language's local position, rotation, scale and active flag for a Transform. SaveData
 * reads them from the object and SetData writes them back; both do nothing while m_uiObject is
 * null.
 */
using UnityEngine;

/// <summary>
/// UI语言包
/// </summary>
[System.Serializable]
public class UIObjectLocalizeData
{
    public int m_type;

    public Transform m_uiObject;

    public bool m_objectActive = true;

    /// <summary>
    /// 本地坐标
    /// </summary>
    public Vector3 m_localPosition = Vector3.zero;

    /// <summary>
    /// 本地旋转
    /// </summary>
    public Vector3 m_localEuler = Vector3.zero;

    /// <summary>
    /// 本地缩放
    /// </summary>
    public Vector3 m_localScale = Vector3.one;

    /// <summary>
    /// 初始化数据
    /// </summary>
    public void InitData(int type, Transform tranObj)
    {
        m_uiObject = tranObj;

        // Defaults to active; SaveData then replaces it with the object's activeSelf when an
        // object was given.
        m_objectActive = true;

        SaveData();
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    public void SetData()
    {
        if (m_uiObject == null)
        {
            return;
        }

        m_uiObject.localPosition = m_localPosition;
        m_uiObject.localEulerAngles = m_localEuler;
        m_uiObject.localScale = m_localScale;
        // Activation is applied last, after the transform values, and can run the object's enable
        // or disable callbacks.
        m_uiObject.gameObject.SetActive(m_objectActive);
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    public void SaveData()
    {
        if (m_uiObject == null)
        {
            return;
        }

        m_localPosition = m_uiObject.localPosition;
        m_localEuler = m_uiObject.localEulerAngles;
        m_localScale = m_uiObject.localScale;

        // activeSelf records the object's own flag, not whether its parents are active.
        m_objectActive = m_uiObject.gameObject.activeSelf;
    }
}
