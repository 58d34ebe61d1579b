/*
 * Shows a ranking panel with one tab and list per ranking type. InitImp binds the agent's refresh
 * callback and initializes eight UIRankingInfo entries; any type without config hides its tab.
 * UpdatePanel picks the requested type (default SUM), resets every list when the agent reports a
 * reset, and hides all list objects. OnOpenAniEnd then activates only the chosen entry and fills
 * the header and "my rank" labels. Tab clicks run a Display method that swaps m_curRanking the
 * same way, and the agent's callback refreshes whichever list is current.
 */
using UnityEngine;

public class UIRankingPanel : UIPanelBase
{
	private ArenaRankingAgent m_rankingAgent;

	private string m_playerID;

	public UILabel m_rankNameLabel;

	public UILabel m_rankContentLabel;

	public UILabel m_rankInfoLabel;

	public UILabel m_myRankLabel;

	public UILabel m_myRankNum;

	public UILabel m_myRankContent;

	public UILabel m_myRankValue;

	public UIGrid m_rankToggleGrid;

	public UIRankingInfo m_arenaRanking;

	public UIRankingInfo m_prowerRanking;

	public UIRankingInfo m_mapStarsRanking;

	public UIRankingInfo m_levelRanking;

	public UIRankingInfo m_mobaRanking;

	public UIRankingInfo m_ringRanking;

	public UIRankingInfo m_crosspvpRanking;

	public UIRankingInfo m_unionRanking;

	private UIRankingInfo m_curRanking;

	private ArenaRankingAgent.RankingType m_curRankingType;

	/// <summary>
	/// State for one tab. m_hasInit becomes true only when config exists for the type, and Reset,
	/// SetObjectActive and SetActive do nothing otherwise.
	/// </summary>
	[System.Serializable]
	public class UIRankingInfo
	{
		public UIButton m_rankingBtn;

		public UIToggle m_rankingToggle;

		public UISprite m_rankingIcon;

		public Transform m_rankingListObj;

		public UIRankingList m_uiRankingList;

		public ArenaRankingAgent.RankingType m_thisType;

		private GameRankingConfig.RankingType m_typeData;

		private bool m_hasInit;

		/// <summary>
		/// Unlike the GetMyRank methods, this reads m_typeData without a null check, so it needs a
		/// type that had config.
		/// </summary>
		public string GetContentName()
		{
			return m_typeData.m_rankContent;
		}

		public void SetRankLabel(UILabel name, UILabel content, UILabel info)
		{
			if (m_typeData == null)
			{
				return;
			}
			name.text = m_typeData.m_rankNameLabel;
			content.text = m_typeData.m_rankContent;
			info.text = m_typeData.m_rankInfoLabel;
		}

		public string GetMyRankContentName()
		{
			return m_typeData != null ? m_typeData.m_myRankContent : string.Empty;
		}

		public string GetMyRankLabel()
		{
			return m_typeData != null ? m_typeData.m_myRankLabel : string.Empty;
		}

		/// <summary>
		/// With no config, the toggle and list are hidden and m_uiRankingList stays unassigned.
		/// </summary>
		public void Init(ArenaRankingAgent.RankingType type, ArenaRankingAgent rankingAgent, EventDelegate.Callback cb)
		{
			m_thisType = type;
			m_hasInit = false;
			m_typeData = GameRankingConfig.GetRankingData((int)type);
			if (m_typeData == null)
			{
				m_rankingToggle.gameObject.SetActive(false);
				m_rankingListObj.gameObject.SetActive(false);
			}
			else
			{
				m_hasInit = true;
				if (!string.IsNullOrEmpty(m_typeData.m_rankingIcon))
				{
					UIHelper.SetUISpriteTexture(m_rankingIcon, m_typeData.m_rankingIcon, true);
				}
				// Naming the toggle "Toggle" plus its configured position drives the alphabetic
				// grid order. For example, positions 1 and 2 give "Toggle1" and "Toggle2"; as
				// text, "Toggle10" sorts before "Toggle2".
				m_rankingToggle.gameObject.name = "Toggle" + m_typeData.m_rankingPos;
				UILabel[] componentsInChildren = m_rankingToggle.GetComponentsInChildren<UILabel>(true);
				for (int i = 0; i < componentsInChildren.Length; i++)
				{
					componentsInChildren[i].text = m_typeData.m_rankingName;
				}
				// Add appends cb to the button's onClick list, so each Init call registers another
				// copy.
				EventDelegate.Add(m_rankingBtn.onClick, cb);
				m_uiRankingList = new UIRankingList(m_rankingListObj, rankingAgent, type, m_typeData.m_maxRankPageCnt);
			}
		}

		public void Reset()
		{
			if (m_hasInit)
			{
				m_uiRankingList.Init();
			}
		}

		public void SetObjectActive(bool active)
		{
			if (m_hasInit)
			{
				m_rankingListObj.gameObject.SetActive(active);
			}
		}

		/// <summary>
		/// Switches the list's active state and the toggle's checked value together, keeping the
		/// highlighted tab in step with the visible list.
		/// </summary>
		public void SetActive(bool active)
		{
			if (m_hasInit)
			{
				m_uiRankingList.SetActive(active);
				m_rankingToggle.value = active;
			}
		}
	}

	/// <summary>
	/// Each Display method deactivates the current entry before switching to its own, so
	/// m_curRanking must already be set, which OnOpenAniEnd does. It then refreshes the header and
	/// the "my rank" labels.
	/// </summary>
	public void DisplaySumRankingList()
	{
		m_curRanking.SetActive(false);
		m_curRanking = m_arenaRanking;
		m_curRanking.SetRankLabel(m_rankNameLabel, m_rankContentLabel, m_rankInfoLabel);
		m_curRanking.SetActive(true);
		SetMyRankingInfo();
	}

	public void DisplayProwerRankingList()
	{
		m_curRanking.SetActive(false);
		m_curRanking = m_prowerRanking;
		m_curRanking.SetRankLabel(m_rankNameLabel, m_rankContentLabel, m_rankInfoLabel);
		m_curRanking.SetActive(true);
		SetMyRankingInfo();
	}

	public void DisplayMapStarsRankingList()
	{
		m_curRanking.SetActive(false);
		m_curRanking = m_mapStarsRanking;
		m_curRanking.SetRankLabel(m_rankNameLabel, m_rankContentLabel, m_rankInfoLabel);
		m_curRanking.SetActive(true);
		SetMyRankingInfo();
	}

	public void DisplayLevelRankingList()
	{
		m_curRanking.SetActive(false);
		m_curRanking = m_levelRanking;
		m_curRanking.SetRankLabel(m_rankNameLabel, m_rankContentLabel, m_rankInfoLabel);
		m_curRanking.SetActive(true);
		SetMyRankingInfo();
	}

	public void DisplayMobaRankingList()
	{
		m_curRanking.SetActive(false);
		m_curRanking = m_mobaRanking;
		m_curRanking.SetRankLabel(m_rankNameLabel, m_rankContentLabel, m_rankInfoLabel);
		m_curRanking.SetActive(true);
		SetMyRankingInfo();
	}

	public void DisplayRingRankingList()
	{
		m_curRanking.SetActive(false);
		m_curRanking = m_ringRanking;
		m_curRanking.SetRankLabel(m_rankNameLabel, m_rankContentLabel, m_rankInfoLabel);
		m_curRanking.SetActive(true);
		SetMyRankingInfo();
	}

	public void DisplayCrossPVPRankingList()
	{
		m_curRanking.SetActive(false);
		m_curRanking = m_crosspvpRanking;
		m_curRanking.SetRankLabel(m_rankNameLabel, m_rankContentLabel, m_rankInfoLabel);
		m_curRanking.SetActive(true);
		SetMyRankingInfo();
	}

	public void DisplayUnionRankingList()
	{
		m_curRanking.SetActive(false);
		m_curRanking = m_unionRanking;
		m_curRanking.SetRankLabel(m_rankNameLabel, m_rankContentLabel, m_rankInfoLabel);
		m_curRanking.SetActive(true);
		SetMyRankingInfo();
	}

	private void SetMyRankingInfo()
	{
		m_myRankLabel.text = m_curRanking.GetMyRankLabel();
		m_myRankNum.text = m_rankingAgent.CurMyRankNumText;
		m_myRankValue.text = m_rankingAgent.CurMyRankValueText;
		m_myRankContent.text = m_curRanking.GetMyRankContentName();
	}

	/// <summary>
	/// Called by the agent through displayRankingListCallback. A type other than the one on screen
	/// is only logged. With needRefresh, updateBuffIndex and samePage go to RefleshItemsList;
	/// otherwise only DetectShowTips runs. The "my rank" labels are updated in both cases.
	/// </summary>
	private void ResetRankingList(ArenaRankingAgent.RankingType type, int updateBuffIndex, bool samePage, bool needRefresh)
	{
		if (type != m_curRanking.m_thisType)
		{
			Debuger.LogError("ResetRankingList排行榜请求刷新的列表类型不匹配，当前界面的列表类型：" + m_curRanking.m_thisType);
		}
		else
		{
			if (needRefresh)
			{
				m_curRanking.m_uiRankingList.RefleshItemsList(updateBuffIndex, samePage);
			}
			else
			{
				m_curRanking.m_uiRankingList.DetectShowTips();
			}
			SetMyRankingInfo();
		}
	}

	public static void OpenRankingPanel(ArenaRankingAgent.RankingType rankingType)
	{
		// rankingType becomes the panel parameter that UpdatePanel later unboxes.
		NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_RANKING_QUALIFYING), rankingType, false);
	}

	protected override void InitImp(MainThread thread, object parms)
	{
		mainThread = thread;
		m_rankingAgent = NGUIManager.instance.rankingAgent;
		// The callback is bound before any list exists, so ResetRankingList can fire as soon as
		// the agent has data.
		m_rankingAgent.displayRankingListCallback = ResetRankingList;
		EventDelegate.Add(backButton.onClick, BackPanel);
		m_curRankingType = ArenaRankingAgent.RankingType.SUM;
		m_arenaRanking.Init(ArenaRankingAgent.RankingType.SUM, m_rankingAgent, DisplaySumRankingList);
		m_prowerRanking.Init(ArenaRankingAgent.RankingType.Prower, m_rankingAgent, DisplayProwerRankingList);
		m_mapStarsRanking.Init(ArenaRankingAgent.RankingType.MapStars, m_rankingAgent, DisplayMapStarsRankingList);
		m_levelRanking.Init(ArenaRankingAgent.RankingType.Level, m_rankingAgent, DisplayLevelRankingList);
		m_mobaRanking.Init(ArenaRankingAgent.RankingType.Moba, m_rankingAgent, DisplayMobaRankingList);
		m_ringRanking.Init(ArenaRankingAgent.RankingType.Ring, m_rankingAgent, DisplayRingRankingList);
		m_crosspvpRanking.Init(ArenaRankingAgent.RankingType.CrossPVP, m_rankingAgent, DisplayCrossPVPRankingList);
		m_unionRanking.Init(ArenaRankingAgent.RankingType.Union, m_rankingAgent, DisplayUnionRankingList);
		// hideInactive leaves out the tabs of types without config, and Reposition lays out the
		// rest by toggle name.
		m_rankToggleGrid.sorting = UIGrid.Sorting.Alphabetic;
		m_rankToggleGrid.hideInactive = true;
		m_rankToggleGrid.Reposition();
	}

	public override void UpdatePanel(object parms)
	{
		m_curRankingType = ArenaRankingAgent.RankingType.SUM;
		if (parms != null)
		{
			// The parameter is unboxed through int, which accepts a boxed int or a boxed
			// RankingType.
			m_curRankingType = (ArenaRankingAgent.RankingType)(int)parms;
		}
		// The lists are reset only when the agent's ResetRankingAgent returns true for the
		// requested type.
		if (m_rankingAgent.ResetRankingAgent(m_curRankingType))
		{
			m_arenaRanking.Reset();
			m_prowerRanking.Reset();
			m_mapStarsRanking.Reset();
			m_levelRanking.Reset();
			m_mobaRanking.Reset();
			m_ringRanking.Reset();
			m_crosspvpRanking.Reset();
			m_unionRanking.Reset();
		}
		// All list objects stay hidden until the open animation ends and OnOpenAniEnd shows the
		// chosen one.
		m_arenaRanking.SetObjectActive(false);
		m_prowerRanking.SetObjectActive(false);
		m_mapStarsRanking.SetObjectActive(false);
		m_levelRanking.SetObjectActive(false);
		m_mobaRanking.SetObjectActive(false);
		m_ringRanking.SetObjectActive(false);
		m_crosspvpRanking.SetObjectActive(false);
		m_unionRanking.SetObjectActive(false);
	}

	public override void OnOpenAniEnd()
	{
		m_arenaRanking.SetActive(false);
		m_prowerRanking.SetActive(false);
		m_mapStarsRanking.SetActive(false);
		m_levelRanking.SetActive(false);
		m_mobaRanking.SetActive(false);
		m_ringRanking.SetActive(false);
		m_crosspvpRanking.SetActive(false);
		m_unionRanking.SetActive(false);
		// A type that no case matches leaves m_curRanking at its previous value, which is null on
		// the first open.
		switch (m_curRankingType)
		{
		case ArenaRankingAgent.RankingType.SUM:
			m_curRanking = m_arenaRanking;
			break;
		case ArenaRankingAgent.RankingType.Prower:
			m_curRanking = m_prowerRanking;
			break;
		case ArenaRankingAgent.RankingType.MapStars:
			m_curRanking = m_mapStarsRanking;
			break;
		case ArenaRankingAgent.RankingType.Level:
			m_curRanking = m_levelRanking;
			break;
		case ArenaRankingAgent.RankingType.Moba:
			m_curRanking = m_mobaRanking;
			break;
		case ArenaRankingAgent.RankingType.Ring:
			m_curRanking = m_ringRanking;
			break;
		case ArenaRankingAgent.RankingType.CrossPVP:
			m_curRanking = m_crosspvpRanking;
			break;
		case ArenaRankingAgent.RankingType.Union:
			m_curRanking = m_unionRanking;
			break;
		}
		// If the chosen type had no config, SetActive and SetRankLabel do nothing, and the "my
		// rank" labels get empty names.
		m_curRanking.SetActive(true);
		m_curRanking.SetRankLabel(m_rankNameLabel, m_rankContentLabel, m_rankInfoLabel);
		SetMyRankingInfo();
	}

	protected override void OnDispose()
	{
	}

	private void OnDestory()
	{
	}
}
