/*
 * Holds display logic shared by friend list rows. Subclasses bind their data by calling these
 * setters, which write to NGUI labels and sprites assigned in the inspector.
 */
using UnityEngine;

public abstract class UIFriendItemBase : MonoBehaviour
{
    public UILabel m_name;
    public UILabel m_level;
    public UILabel m_prower;
    public UISpriteEx m_faceIcon;
    public GameObject m_vipObject;
    public UISprite[] m_vipValue;
    public void SetName(string name)
    {
        m_name.text = name;
    }
    public void SetLevel(int level)
    {
        // The level gets a plain Lv prefix, so 12 is shown as Lv12.
        m_level.text = "Lv" + level;
    }
    public void SetPrower(int prower)
    {
        m_prower.text = prower.ToString();
    }
    public void SetFaceIcon(string iconId, bool offLine = false)
    {
        string iconName = SummonerHeadPictrue.GetHeadPictureName(iconId, 1);
        m_faceIcon.spriteName = iconName;

        // Offline heads are drawn with a gray shader, while passing false clears the replacement
        // so the sprite's default shader is used again.
        if (offLine == true)
        {
            Shader gray = UnityEngine.Shader.Find("Unlit/Transparent Colored Gray");
            m_faceIcon.ReplaceShader = gray;
        }
        else
        {
            m_faceIcon.ReplaceShader = null;
        }
    }

    public void SetVipLevel(int vipLevel)
    {
        // A zero or negative VIP level hides the whole badge.
        if (vipLevel <= 0)
        {
            m_vipObject.SetActive(false);
        }
        else
        {
            m_vipObject.SetActive(true);
            var vipStr = vipLevel.ToString();
            // Each decimal digit fills one sprite slot. For example, VIP 12 with three slots shows
            // ui_main_1 and ui_main_2 and hides the third slot. Digits beyond the slot count are
            // not shown.
            for (int i = 0; i < m_vipValue.Length; i++)
            {
                if (i < vipStr.Length)
                {
                    m_vipValue[i].gameObject.SetActive(true);
                    m_vipValue[i].spriteName = "ui_main_" + vipStr[i];
                }
                else
                {
                    m_vipValue[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
