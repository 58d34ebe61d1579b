using UnityEngine;
using JALVIVO;

/// <summary>
/// The emoticon picker shared by the chat views: Open shows every emoticon (CartoonConfig) in a
/// symbol text; a click on one writes its code ("#" + name, which the views turn into the
/// emoticon) into mInput, the input of the view that opened it last, and closes the picker.
/// </summary>
public class UIChatExpression : MonoBehaviour
{
    public NGUISymbolText symbolText;
    public UIButton button_close;
    public UIInput mInput;

    bool m_filled;

    public void Open()
    {
        if (gameObject.activeSelf)
        {
            Close();
            return;
        }
        gameObject.SetActive(true);
        if (!m_filled)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (CartoonConfig config in CartoonConfig.All)
            {
                sb.Append("#a").Append(config.name).Append("#a");
            }
            symbolText.Text = sb.ToString();
            m_filled = true;
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    void OnSelect(string name)
    {
        if (mInput != null)
        {
            mInput.value += "#" + name;
        }
        Close();
    }

    void Awake()
    {
        symbolText.SetBqOnclickFunc(OnSelect);
        if (button_close != null)
            EventDelegate.Set(button_close.onClick, Close);
    }
}
