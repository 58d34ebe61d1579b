/*
 * Shows a tip for each event type flagged true, one after another. Open stores the flags and the
 * finish callback in static fields before showing the panel, so UpdatePanel and OnPress read
 * whatever the latest Open passed. UpdatePanel shows the first flagged type. Each later press
 * moves to the next flagged type, and a press on the last one closes the panel and invokes the
 * callback.
 */
using System;
using UnityEngine;

public class UIPanelQiyuTongguanTip : UIPanelBase
{
	public UILabel m_name;
	public UISprite m_icon;
	public UILabel m_tip;

	public UIPlayTweenEx aniStart;

	private Item[] m_items;
	private QIYU_TYPE m_curType;

	private static bool[] s_qiyuTypes;
	private static Action s_cb;

	private float m_showTime;
	private QiyuAgent m_agent;

	protected override void OnDispose()
	{
	}

	public static void Open(bool[] qiyuTypes, Action cb)
	{
		s_qiyuTypes = qiyuTypes;
		s_cb = cb;
		MainThread.instance.nguiManager.ShowPanel("qiyuTongguanTip");
	}

	protected override void InitImp(MainThread thread, object parms)
	{
		mainThread = thread;
		m_agent = MainThread.instance.nguiManager.qiyuAgent;
		shouldHideMainCam = false;
        
        // The three slots are indexed by QIYU_TYPE value, so any flagged index in s_qiyuTypes must
        // be below 3 to find an Item.
        m_items = new Item[3];
		m_items[(int)QIYU_TYPE.QIYU_HERO] = new Item(StrUtil.GetStr("英雄奇遇"), string.Empty, StrUtil.GetStr("现在已经没有这种类型的奇遇了!"));
		m_items[(int)QIYU_TYPE.QIYU_SHOP] = new Item(StrUtil.GetStr("神秘商店"), "ui_qiyu_renwu01", ClientCodeMessage.GetText("qiyu_shop"));
		m_items[(int)QIYU_TYPE.QIYU_COFFER] = new Item(StrUtil.GetStr("金库看守"), "ui_qiyu_renwu02", ClientCodeMessage.GetText("qiyu_coffer"));
	}

	public override void UpdatePanel(object parms)
	{
		// If no flag is true, nothing is shown and the callback is not invoked here.
		for(int i = 0; i < s_qiyuTypes.Length; i ++)
		{
			if(s_qiyuTypes[i])
			{
				ShowItem((QIYU_TYPE)i);
				return;
			}
		}
	}

	public void ShowItem(QIYU_TYPE type)
	{
		m_curType = type;
		PlayStartAni();
		m_showTime = MainTime.instance.logicTimePass;

        Item item = m_items[(int)type];
        m_name.text = item.name;
        m_icon.spriteName = item.icon;
        m_tip.text = item.tip;
	}

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public void OnPress(bool isDown)
	{
		if(isDown)
		{
			// Presses within two seconds of the current tip appearing are ignored. For example,
			// with a tip shown at 10.0, a press at 11.5 does nothing and a press at 12.0 advances.
			if (MainTime.instance.logicTimePass - m_showTime < 2f)
				return;
			for (int i = (int)m_curType + 1; i < s_qiyuTypes.Length; i++)
			{
				if (s_qiyuTypes[i])
				{
					ShowItem((QIYU_TYPE)i);
					return;
				}
			}
            ClosePanel();
			s_cb();
		}
		else
		{
		}
	}

    public void PlayStartAni()
    {
        if (!aniStart.gameObject.activeInHierarchy)
        {
            aniStart.gameObject.SetActive(true);
        }
        aniStart.ResetToBeginning();
        aniStart.Play(true);
    }

	public class Item
	{
		public string name;
		public string icon;
		public string tip;

		public Item(string name, string icon, string tip)
		{
			this.name = name;
			this.icon = icon;
			this.tip = tip;
		}
	}
}
