/*
 * Drives one action button of the guild edit panel. updateItem stores an action code and labels
 * the button. A click builds a request body and command id for that code and asks for
 * confirmation, and only OK sends the packet and closes GuildEditor. The target is read from
 * GuildUIEditor.instance at click time, and cmdID and m_jsonSend carry the request from onClick to
 * onEditor.
 */
using UnityEngine;

public class GuildUIEditorItem : MonoBehaviour
{
    // 按钮
    public const int BtnDescLen = 4;
    public UILabel m_lbBtnDesc;
    public UIButton m_btnItem;

    GuildUIEditor.PosInfo m_posInfo;
    // 网络请求
    JSONObject m_jsonSend;

    // 通用，公会编辑对应Id
    int cmdID;

    // 编辑类型
    int m_type;

    bool bInit = false;
    /// <summary>
    /// bInit keeps the click handler from being attached more than once, even though updateItem
    /// calls this on every refresh.
    /// </summary>
    public void init()
    {
        if (bInit) { return; }

        EventDelegate.Add(m_btnItem.onClick, onClick);
        bInit = true;
    }

    // 点击到任意一个button
    public void onClick()
    {
        m_posInfo = GuildUIEditor.instance.m_posInfo;
        m_jsonSend = new JSONObject();

        // Each code puts the target id under its own key and sets its own command id (0 gives 14,
        // 1 gives 15, 2 gives 10, 3 gives 13); an unknown code leaves an empty body and shows no
        // dialog.
        switch (m_type)
        {
            case 0:
                m_jsonSend.put("firerId", m_posInfo.otherID);
                cmdID = 14;

                NGUIManager.instance.hintPanel.ShowComfirm(StrUtil.GetStr("你确定要删除【{0}】的职位吗？", m_posInfo.otherName),
                    UIPanelHint.ComfirmType.OKAndCancel, onEditor, delegate { }, string.Empty, string.Empty);
                break;

            case 1:
                m_jsonSend.put("tranerId", m_posInfo.otherID);
                cmdID = 15;

                NGUIManager.instance.hintPanel.ShowComfirm(StrUtil.GetStr("你确定要传职给【{0}】吗？", m_posInfo.otherName),
                    UIPanelHint.ComfirmType.OKAndCancel, onEditor, delegate { }, string.Empty, string.Empty);
                break;

            case 2:
                m_jsonSend = new JSONObject();
                m_jsonSend.put("beDeleteId", m_posInfo.otherID);
                cmdID = 10;

                NGUIManager.instance.hintPanel.ShowComfirm(StrUtil.GetStr("你确定要移除成员【{0}】吗？", m_posInfo.otherName),
                    UIPanelHint.ComfirmType.OKAndCancel, onEditor, delegate { }, string.Empty, string.Empty);
                break;

            case 3:
                m_jsonSend.put("uperId", m_posInfo.otherID);
                cmdID = 13;

                NGUIManager.instance.hintPanel.ShowComfirm(StrUtil.GetStr("你确定要提升【{0}】为管理吗？", m_posInfo.otherName),
                    UIPanelHint.ComfirmType.OKAndCancel, onEditor, delegate { }, string.Empty, string.Empty);
                break;

            default:
                break;
        }
    }

    void onEditor()
    {
        // Uses the cmdID and body from this item's latest onClick; the panel closes even when
        // there is no MainThread to send through.
        Packet sendPacket = new Packet(cmdID, 41, m_jsonSend);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(sendPacket);
        }

        NGUIManager.instance.ClosePanel("GuildEditor");
    }

    public void updateItem(int[] posType, int idx)
    {
        init();

        // An index past the array, or a code of BtnDescLen (4) or more, returns early and keeps
        // the previous code or label, so the default branch below is reached only by negative
        // codes.
        if (idx >= posType.Length){ return; }
        m_type = posType[idx];

        if (m_type >= BtnDescLen) { return; }
        switch (m_type)
        {
            case 0:
                m_lbBtnDesc.text = StrUtil.GetStr("设为会员");
                break;

            case 1:
                m_lbBtnDesc.text = StrUtil.GetStr("继任会长");
                break;

            case 2:
                m_lbBtnDesc.text = StrUtil.GetStr("踢出公会");
                break;

            case 3:
                m_lbBtnDesc.text = StrUtil.GetStr("设为管理");
                break;

            default:
                m_lbBtnDesc.text = string.Empty;
                break;
        }
    }
}
