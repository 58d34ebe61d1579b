/*
 * Sets a label's text and removes every "@" from what is displayed. When the text holds an "@", it
 * also shows a sprite placed beside the text.
 */
using System;
using UnityEngine;

public class UiLableAndSprite : MonoBehaviour
{
    public UILabel m_lable;
    public Transform m_sprite;

    private  string m_str = string.Empty;
    /// <summary>
    /// 展示内容
    /// </summary>
    /// <param name="poor">fnotsize 2收窄的情况</param>
    public void SetLable(string text, float poor = 0.5f)
    {
        if (text.Contains("@"))
        {
            if (m_sprite != null)
            {
                m_sprite.gameObject.SetActive(true);
            }

            m_str = text.Replace("@", string.Empty);
            // Width is measured on the part up to and including the first "@", with NGUI symbols
            // removed.
            string textTotal = text.Substring(0, text.IndexOf("@") + 1);
            textTotal = NGUIText.StripSymbols(textTotal);

            if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
            {
                Vector3 pos = new Vector3((textTotal.Length - 1) * m_lable.fontSize , 0, 0);
                m_sprite.localPosition = pos;
            }
            else
            {
                float poorx = 0;
                if (textTotal.Length > 20)
                {
                    poorx = (textTotal.Length - 20) * (m_lable.fontSize / 3);
                }
                else if (textTotal.Length < 10)
                {
                    poorx = (textTotal.Length - 10) * (m_lable.fontSize / 4);
                }

                // Non-English text takes half a font size per character, using (len-1)/2 in
                // integer math. E.g. length 7 and font size 24 give 3*24=72 and poorx
                // (7-10)*6=-18, so x is 90.
                Vector3 pos = new Vector3((((textTotal.Length - 1) * 1 / 2) * m_lable.fontSize - poorx), 0, 0);
                m_sprite.localPosition = pos;
            }

        }
        else
        {
            m_sprite.gameObject.SetActive(false);
            m_str = text;
        }

        m_lable.text = m_str;
    }
}
