/*
 * Fills one server row from the text fields of a ServerData: the name and status labels, a signal
 * sprite chosen by the status text, and a tag sprite chosen by the hot text.
 */
using UnityEngine;

public class UIServerItem : MonoBehaviour
{
    public UISprite spr_signal;
    public UILabel lab_netstate;
    public UILabel lab_name;
    public UISprite spr_hot;
    public UIButton serverItemBtn;
    public UISprite roleFace;
    public UILabel roleName;
    public UILabel roleLV;
    private UILogonAgent tmpAgent;

    public void SetValue(object tempPanelLogon, UILogonAgent.ServerData itemData, UILogonAgent tempAgent)
    {
        tmpAgent = tempAgent;
        lab_name.text = itemData.serverName;
        lab_netstate.text = itemData.serverNetState;
        // The status texts 正常, 繁忙 and 爆满 each get their own signal sprite and a white name. 停机
        // hides the signal, greys the name and prefixes the status with an NGUI colour tag. Any
        // other text keeps the label but leaves the sprite and colour as they were.
        switch (itemData.serverNetState.ToString())
        {
            case "正常":
                spr_signal.GetComponent<UISprite>().enabled = true;
                spr_signal.GetComponent<UISprite>().spriteName = "ui_denglu_lianghao";
                this.lab_name.color = Color.white;
                break;
            case "繁忙":
                spr_signal.GetComponent<UISprite>().enabled = true;
                spr_signal.GetComponent<UISprite>().spriteName = "ui_denglu_fanman";
                this.lab_name.color = Color.white;
                break;
            case "爆满":
                spr_signal.GetComponent<UISprite>().enabled = true;
                spr_signal.GetComponent<UISprite>().spriteName = "ui_denglu_baoman";
                this.lab_name.color = Color.white;
                break;
            case "停机":
                spr_signal.GetComponent<UISprite>().enabled = false;
                this.lab_name.color = Color.grey;
                this.lab_netstate.text = "[ff4444]" + this.lab_netstate.text;
                break;
            default:
                break;
        }
        // An unknown hot text logs an error and keeps the previous tag sprite.
        switch (itemData.serverHot)
        {
            case "推荐":
                spr_hot.GetComponent<UISprite>().spriteName = "ui_denglu_tuijian";
                break;
            case "热服":
                spr_hot.GetComponent<UISprite>().spriteName = "ui_denglu_hot";
                break;
            case "新服":
                spr_hot.GetComponent<UISprite>().spriteName = "ui_denglu_xinfu";
                break;
            case "空":
                spr_hot.GetComponent<UISprite>().spriteName = "none";
                break;
            default:
                Debuger.LogError("Server hot is error!!!");
                break;
        }
    }
}
