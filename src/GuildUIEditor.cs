/*
 * Fills the guild edit panel with the action buttons the viewer's post allows against another
 * member, then sizes the layout to the number of buttons. UpdatePanel takes a PosInfo and stores
 * it, and also stores the panel itself in the static instance. It picks one of three action arrays
 * from the pair of posts and passes each entry to a GuildUIEditorItem. That item reads
 * instance.m_posInfo back when clicked, so UpdatePanel must run before any button is pressed.
 */
using System;
using UnityEngine;

/// <summary>
/// 公会编辑管理面板
/// </summary>

public class GuildUIEditor : UIPanelBase
{
    public UIItemExGroup m_group;
    public UISprite m_sptBg;
    public PosInfo m_posInfo;

    // 通用，公会编辑对应Id
    int cmdID;
    // 网络传输
    JSONObject m_jsonSend;

    // 自己 编辑类型
    // 对其它成员 编辑类型
    int[] boss_manage = new int[] { 0, 1, 2, };
    /// <summary>
    /// Action codes as GuildUIEditorItem reads them: 0 clears the target's post, 1 passes
    /// leadership, 2 removes the member and 3 promotes to manager; each array is the button list
    /// for one viewer and target pair.
    /// </summary>
    int[] boss_member = new int[] { 3, 2, };
    int[] manage_member = new int[] { 2, };
    /// <summary>
    /// The argument UpdatePanel casts parms to; myPos and otherPos hold GuildPosType values that
    /// are compared against Chairman, Manage and Number.
    /// </summary>
    public class PosInfo
    {
        // 被操作人的Id
        public long otherID;
        public string otherName;

        // 职位信息
        public int myPos = 1;
        public int otherPos = 1;
    }
    // 显示类型
    public int m_ShowType;

    public static GuildUIEditor instance;

    protected override void InitImp(MainThread thread, System.Object parms)
    {
        mainThread = thread;
        shouldHideMainCam = false;
    }

    public override void UpdatePanel(System.Object parms)
    {
        instance = this;
        m_posInfo = (PosInfo)parms;

        m_jsonSend = new JSONObject();
        // Only chairman to manager, chairman to member and manager to member set the item count;
        // any other pair leaves m_ShowType and the group as the previous call left them.
        if (m_posInfo.myPos == (int)GuildPosType.GuildPosType_Chairman)
        {
            if (m_posInfo.otherPos == (int)GuildPosType.GuildPosType_Manage)
            {
                m_ShowType = 1;
                m_group.SetGroupItemCount(boss_manage.Length);
                for (int i = 0; i < boss_manage.Length; i++)
                {
                    m_group.GetItem<GuildUIEditorItem>(i).updateItem(boss_manage, i);
                }
            }
            else if (m_posInfo.otherPos == (int)GuildPosType.GuildPosType_Number)
            {
                m_ShowType = 2;
                m_group.SetGroupItemCount(boss_member.Length);
                for (int i = 0; i < boss_member.Length; i++)
                {
                    m_group.GetItem<GuildUIEditorItem>(i).updateItem(boss_member, i);
                }
            }
        }
        else if (m_posInfo.myPos == (int)GuildPosType.GuildPosType_Manage)
        {
            if (m_posInfo.otherPos == (int)GuildPosType.GuildPosType_Number)
            {
                m_ShowType = 3;
                m_group.SetGroupItemCount(manage_member.Length);
                for (int i = 0; i < manage_member.Length; i++)
                {
                    m_group.GetItem<GuildUIEditorItem>(i).updateItem(manage_member, i);
                }
            }
        }
        else if (m_posInfo.myPos != (int)GuildPosType.GuildPosType_Number)
        {
            Debug.LogError(StrUtil.GetStr("公会成员职位错误{0}", m_posInfo.myPos));
        }

		// The layout follows the resulting item count: 1 button puts the group at y 0 with the
		// background 0.3 high, 2 buttons give y 35 and 0.6, and 3 buttons give y 60 and 0.8; any
		// other count leaves both transforms unchanged.
		if (m_group.m_itemExList.Count == 1)
		{
			m_group.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            m_sptBg.gameObject.transform.localScale = new Vector3(1.0f, 0.3f, 1.0f);
		}
        else if (m_group.m_itemExList.Count == 2)
        {
            m_group.gameObject.transform.localPosition = new Vector3(0, 35, 0);
            m_sptBg.gameObject.transform.localScale = new Vector3(1.0f, 0.6f, 1.0f);
        }
        else if(m_group.m_itemExList.Count == 3)
		{
            m_group.gameObject.transform.localPosition = new Vector3(0, 60, 0);
            m_sptBg.gameObject.transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);
		}
    }
    protected override void OnDispose()
    {

    }
}
