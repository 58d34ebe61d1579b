/*
 * One language's snapshot of a UISprite and its Transform. SaveData reads position, rotation,
 * scale, sprite name, colour, pivot, aspect settings, size and depth, and SetData writes them back
 * in the same two steps. Each step is skipped only when its own reference is null. Unlike the
 * label data, an empty sprite name does not stop anything from being applied.
 */
using UnityEngine;

/// <summary>
/// UI语言包
/// </summary>
[System.Serializable]
public class UISpriteLocalizeData
{
    public int m_type;

    [HideInInspector]
    public Transform m_uiObject;

    [HideInInspector]
    public UISprite m_spriteUI;

    public int m_depth;

    /// <summary>
    /// 本地化图片名
    /// </summary>
    public string m_spriteName = string.Empty;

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
    /// 图片颜色
    /// </summary>
    public Color m_colorTint = Color.white;

    //空间枢纽
    public UIWidget.Pivot m_pivot = UIWidget.Pivot.Center;
    //空间比例
    public float m_aspectRatio = 1f;

    public UIWidget.AspectRatioSource m_keepAspectRatio;
    //UIWidget 长
    public int m_width = 100;
    //UIWidget 宽
    public int m_height = 100;

    /// <summary>
    /// 初始化数据
    /// </summary>
    public void InitData(int type, Transform tranObj, UISprite spriteUI)
    {
        // References are set before SaveData because it reads the current state through them.
        m_uiObject = tranObj;

        m_spriteUI = spriteUI;

        SaveData();
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    public void SetData()
    {
        SetTransfrom();
        SetSpriteSetting();
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    public void SaveData()
    {
        SaveTransform();
        SaveSpriteSetting();
    }

    void SetTransfrom()
    {
        if (m_uiObject == null)
        {
            return;
        }

        m_uiObject.localPosition = m_localPosition;
        m_uiObject.localEulerAngles = m_localEuler;
        m_uiObject.localScale = m_localScale;
    }

    void SaveTransform()
    {
        if (m_uiObject == null)
        {
            return;
        }

        m_localPosition = m_uiObject.localPosition;
        m_localEuler = m_uiObject.localEulerAngles;
        m_localScale = m_uiObject.localScale;
    }

    void SetSpriteSetting()
    {
        if (m_spriteUI == null)
        {
            return;
        }

        // The stored name is assigned even when it is empty.
        m_spriteUI.spriteName = m_spriteName;

        m_spriteUI.color = m_colorTint;

        m_spriteUI.pivot = m_pivot;

        // Same ratio rule as the label data: a saved 0.5 is applied, but a saved 1 or a value of
        // 0.01 and below keeps the sprite's current ratio.
        if (m_aspectRatio > 0.01f && m_aspectRatio != 1f)
        {
            m_spriteUI.aspectRatio = m_aspectRatio;
        }

        m_spriteUI.keepAspectRatio = m_keepAspectRatio;

        // Dimensions are set after the ratio settings, then depth, and MarkAsChanged runs last
        // once every property is assigned.
        m_spriteUI.SetDimensions(m_width, m_height);

        m_spriteUI.depth = m_depth;

        m_spriteUI.MarkAsChanged();
    }

    void SaveSpriteSetting()
    {
        if (m_spriteUI == null)
        {
            return;
        }

        // Captures what the sprite shows now, including its width and height, so calling
        // SaveLocalizeLanuage after editing records the edited layout for that language.
        m_spriteName = m_spriteUI.spriteName;

        m_colorTint = m_spriteUI.color;

        m_pivot = m_spriteUI.pivot;

        m_depth = m_spriteUI.depth;

        m_aspectRatio = m_spriteUI.aspectRatio;

        m_keepAspectRatio = m_spriteUI.keepAspectRatio;

        m_width = m_spriteUI.width;

        m_height = m_spriteUI.height;
    }
}
