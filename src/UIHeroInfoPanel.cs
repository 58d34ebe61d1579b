/*
 * Hero information panel with four tabs (equipment, skill, soul and stage) over the battle roster,
 * with previous and next buttons that wrap around. InitImp wires up the agent and creates each
 * tab's view under its container. UpdatePanel then reloads the roster and reads the starting tab
 * and hero from its parameter. It sets the tab toggles and passes the current role to all four
 * views. The panel also drives the role view and model mods, keeping them hidden while the skill
 * container is active. It sets UIHeroInfoEquip flags so the equipment view refreshes when it is
 * shown again.
 */
using System.Collections.Generic;
using UnityEngine;
using PackTool;

public class UIHeroInfoPanel : UIPanelBase {

	public static UIHeroInfoPanel instance;
	private void OnDestroy(){
		instance = null;
	}

	public UIButton equip;
	public UIButton skill;
	public UIButton fightSpirit;
	public UIButton stage, back, lastPage, nextPage;

	public UIButton toFashion;
	public GameObject m_F_Sprite;
	public Transform m_F_item;

	[Pack]
	public GameObject equipViewGO;
	[Pack]
	public GameObject skillViewGO;
	[Pack]
	public GameObject slaveViewGO;
	[Pack]
	public GameObject stageViewGO;
	public List<RoleData> roleDataList = new List<RoleData>();

	public UIRoleMods mMods;

	private UIHeroInfoEquip equipView;
	private UIPanelSkillNew2 skillView;
	private UIPanelSoul soulView;
	private UIPanelHeroStage stageView;

	public UIPanelHeroStage StageView {
		get { return stageView; }
	}

	private int _nowHeroIndex;
	public int nowHeroIndex {
		get { return _nowHeroIndex; }
	}
	private bool m_openFashionOnStart = false;

	/// <summary>
	/// Shows or hides the marker on one tab; any other enum value does nothing.
	/// </summary>
	public void SetFlagState(UIHeroInfoAgent.HeroAttriType heroAttriType, bool state)
	{
		switch(heroAttriType)
		{
		case UIHeroInfoAgent.HeroAttriType.Equip:
			equipFlag.gameObject.SetActive(state);
			break;
		case UIHeroInfoAgent.HeroAttriType.Skill:
			skillFlag.gameObject.SetActive(state);
			break;
		case UIHeroInfoAgent.HeroAttriType.Soul:
			soulFlag.gameObject.SetActive(state);
			break;
		case UIHeroInfoAgent.HeroAttriType.Stage:
			stageFlag.gameObject.SetActive(state);
			break;
		}
	}
	/// <summary>
	/// Set replaces a button's existing onClick delegates, while Add appends to them.
	/// </summary>
	void Awake()
	{
		instance = this;
		EventDelegate.Set(lastPage.onClick, OnLastClick);
		EventDelegate.Set(nextPage.onClick, OnNextClick);
		EventDelegate.Add(fightSpirit.onClick, OnFightSpiritClick);
		EventDelegate.Add(skill.onClick, OnSkillClick);
		EventDelegate.Add(toFashion.onClick, OnShowFashionPanel);
		EventDelegate.Set(stage.onClick, OnStage);
		// When the equipment view has not been enabled yet, Wake turns a pending isReShow into
		// isShow so that OnEnable refreshes. Otherwise the pending flag is dropped, because
		// OnEnable already refreshes on every later enable.
		EventDelegate.Set(equip.onClick, delegate {
			if (UIHeroInfoEquip.instance!=null)
			{
				if(UIHeroInfoEquip.instance.isFirst)
					UIHeroInfoEquip.instance.Wake();
				else UIHeroInfoEquip.instance.isReShow=false;
			}
		});
	}
	
	/// <summary>
	/// Makes the equipment view's next enable skip the refresh that OnEnable does for later
	/// enables.
	/// </summary>
	void OnDisable()
	{
		equipView.isFirst = true;
	}
	/// <summary>
	/// OnStage, OnFightSpiritClick and OnSkillClick each mark the equipment view for a refresh on
	/// its next enable and reset the strength-effect display.
	/// </summary>
	void OnStage()
	{
		if(UIHeroInfoEquip.instance != null)
			UIHeroInfoEquip.instance.isReShow = true;
		UIHeroInfoStrengthEffectShow.instance.BackFirstState ();
	}
	void OnFightSpiritClick()
	{
		if(UIHeroInfoEquip.instance != null)
			UIHeroInfoEquip.instance.isReShow = true;
		UIHeroInfoStrengthEffectShow.instance.BackFirstState ();
	}
	void OnSkillClick()
	{
		if(UIHeroInfoEquip.instance!=null)
			UIHeroInfoEquip.instance.isReShow=true;
		UIHeroInfoStrengthEffectShow.instance.BackFirstState ();
	}

	/// <summary>
	/// Steps back one hero and wraps from index 0 to the last; with 4 heroes, 0 becomes 3.
	/// </summary>
	void OnLastClick()
	{
		UIHeroInfoStrengthEffectShow.instance.BackFirstState ();
		SndManage.PlayUISnd (SndManage.UISndType.ui_btn_normal);
		if (_nowHeroIndex == 0)
		{
			_nowHeroIndex = roleDataList.Count - 1;
		}else
		{
			_nowHeroIndex--;
		}

		UpdateView ();
		CheckTabFlagPrompt();
	}

	/// <summary>
	/// Steps forward one hero and wraps from the last index to 0; with 4 heroes, 3 becomes 0.
	/// </summary>
	void OnNextClick()
	{
		UIHeroInfoStrengthEffectShow.instance.BackFirstState ();
		SndManage.PlayUISnd (SndManage.UISndType.ui_btn_normal);
		if (_nowHeroIndex == roleDataList.Count - 1)
		{
			_nowHeroIndex = 0;
		}else
		{
			_nowHeroIndex++;
		}

		UpdateView ();
		CheckTabFlagPrompt();
	}

	/// <summary>
	/// Runs with the main thread. InitView must create the tab views before UpdatePanel or
	/// UpdateView use them.
	/// </summary>
	protected override void InitImp(MainThread thread, object parms)
	{
		mainThread = thread;

		heroInfoAgent = mainThread.nguiManager.heroInfoAgent;
		heroInfoAgent.InitPanel(this);

		EventDelegate.Add(back.onClick, new EventDelegate.Callback(ClosePanel));
		InitView();
    }

	/// <summary>
	/// Rebuilds roleDataList from the summoner's battle roles, so list index i holds the role
	/// fetched with ID i.
	/// </summary>
	void InitRoleData()
	{
		roleDataList.Clear();
		for(int i=0;i<GameData.instance.summoner.GetBattleRoleCnt();i++)
		{
			roleDataList.Add(GameData.instance.summoner.GetBattleRoleDataByID(i));
		}
	}

	void CheckTabFlagPrompt()
	{
		heroInfoAgent.CheckTabFlagPrompt();
	}

	/// <summary>
	/// Each prefab is added as a child of its tab container and its view component is cached. The
	/// containers' active state is later checked to decide whether the role view is shown.
	/// </summary>
	void InitView()
    {
		GameObject child = NGUITools.AddChild(equipInfo, equipViewGO);
		equipView = child.GetComponent<UIHeroInfoEquip>();

		child = NGUITools.AddChild(skillInfo, skillViewGO);
		skillView =  child.GetComponent<UIPanelSkillNew2>();

		child = NGUITools.AddChild(fightSpiritInfo, slaveViewGO);
		soulView =  child.GetComponent<UIPanelSoul>();

		child = NGUITools.AddChild(stageInfo, stageViewGO);
		stageView = child.GetComponent<UIPanelHeroStage>();
    }

	/// <summary>
	/// An int or numeric string in parms is the tab id and keeps the previous hero index. A string
	/// array holds the tab id, the hero index and an optional third value; 1 there opens the
	/// fashion panel after the open animation, so {"2","1","1"} opens the soul tab on the second
	/// hero with fashion shown. Null means tab 0, with the hero index taken from the agent's
	/// GetFirstDealHeroIndex.
	/// </summary>
	public override void UpdatePanel(object parms)
	{
		UIHeroInfoStrengthEffectShow.instance.BackFirstState ();
		InitRoleData();

		int id = 0;
		m_openFashionOnStart = false;

		if(parms != null)
		{
			if(parms is int)
			{
				id = (int)parms;
			}else if(parms is string)
			{
				id = int.Parse((string)parms);
			}
			else if(parms is string[])
			{
				var arr = (string[])parms;
				id = int.Parse(arr[0]);
				_nowHeroIndex = int.Parse(arr[1]);
				if (arr.Length > 2) {
					m_openFashionOnStart = int.Parse (arr [2]) == 1;
				}

			}else{
				Debuger.LogError("英雄信息面板参数解析出错");
			}
		}else
		{
			_nowHeroIndex = heroInfoAgent.GetFirstDealHeroIndex();
		}

		// All four toggles are cleared before one is switched on. An id outside 0-3 falls back to
		// the equipment tab. Any tab other than equipment marks the equipment view for a refresh
		// when it is next shown.
		equip.GetComponent<UIToggle>().value = false;
		skill.GetComponent<UIToggle>().value = false;
		fightSpirit.GetComponent<UIToggle>().value = false;
		stage.GetComponent<UIToggle>().value = false;

		switch(id)
		{
		case 0:
			equip.GetComponent<UIToggle>().value = true;
			break;
		case 1:
			skill.GetComponent<UIToggle>().value = true;
			if(UIHeroInfoEquip.instance!=null)
				UIHeroInfoEquip.instance.isReShow=true;
			break;
		case 2:
			fightSpirit.GetComponent<UIToggle>().value = true;
			if(UIHeroInfoEquip.instance!=null)
				UIHeroInfoEquip.instance.isReShow=true;
			break;
		case 3:
			stage.GetComponent<UIToggle>().value = true;
			if(UIHeroInfoEquip.instance!=null)
				UIHeroInfoEquip.instance.isReShow=true;
			break;
		default:
			equip.GetComponent<UIToggle>().value = true;
			break;
		}

		CheckTabFlagPrompt();
		UpdateView();
		mMods.Hide ();
	}

	/// <summary>
	/// An index past the end of the roster logs an error and leaves every view unchanged. The role
	/// view is rebuilt only while neither the skill nor the stage container is active, but all four
	/// tab views receive the current role.
	/// </summary>
	private void UpdateView()
	{
		if (_nowHeroIndex >= roleDataList.Count)
		{
			Debuger.LogError("逻辑错误");
			return;
		}
		RoleData roleData = roleDataList[_nowHeroIndex];

		if (skillInfo.activeSelf == false && stageInfo.activeSelf == false)
		{
			InitRoleView (roleData);
		}

		equipView.Init(roleData);
		skillView.Init(roleData);
		soulView.Init(roleData);
		stageView.Init (roleData);
	}

	protected override void OnDispose()
	{
	}

	public override void OnOpenAni()
	{
		mMods.Hide ();
	}

	/// <summary>
	/// After the open animation, refreshes the role view if it is active, and opens the fashion
	/// panel when UpdatePanel asked for it.
	/// </summary>
	public override void OnOpenAniEnd()
	{
		bool rvs = roleViewObj.activeSelf;
		if(rvs)
			SetRoleViewShow (true);

		if (m_openFashionOnStart) {
			OnShowFashionPanel ();
		}
	}
	public override void OnCloseAni()
	{
		mMods.Hide ();
	}
	/// <summary>
	/// Activates the role view, gives the role to its controller, then loads the role's model into
	/// mMods with fixed flags and shows it.
	/// </summary>
	public void InitRoleView(RoleData roleData)
	{
		if (roleViewObj.activeSelf == false)
		{
			roleViewObj.SetActive(true);
		}
		roleViewControl.Init (roleData);

		FashionData fashData = roleData.fashionData;

		mMods.Set(0, roleData.roleid, true,true, false, false, true);
		mMods.ShowAndFresh(true);
	}

	/// <summary>
	/// Returns whether the role view was active before the call. While the skill container is
	/// active, the view and model stay hidden whatever boo is. Otherwise true shows the view with
	/// the current hero; a null role leaves it active with no model refresh. False hides both the
	/// view and the model.
	/// </summary>
	public bool SetRoleViewShow(bool boo)
	{
		bool rvs = roleViewObj.activeSelf;
		if (!skillInfo.activeSelf)
		{
			roleViewObj.SetActive(boo);
			if (boo)
			{
				RoleData roleData = roleDataList[_nowHeroIndex];
				if (roleData == null)
				{
					return rvs;
				}

				if (!skillInfo.activeSelf)
				{
					InitRoleView(roleData);
				}

			}else
			{
				if (mMods != null)
					mMods.Hide ();
			}
		}else
		{
			roleViewObj.SetActive(false);
			if(mMods!=null)
				mMods.Hide ();
		}
		return rvs;
	}

	public override void ClosePanel()
	{
		SndManage.PlayUISnd (SndManage.UISndType.ui_btn_close);
		if(mMods!=null)
			mMods.Hide();
		base.ClosePanel ();
	}

	/// <summary>
	/// Resets the strength effect, hides the model, then opens the fashion panel with the current
	/// hero index, that hero's role and this panel.
	/// </summary>
	public void OnShowFashionPanel()
	{
		UIHeroInfoStrengthEffectShow.instance.BackFirstState ();
		RoleData roleData = roleDataList[_nowHeroIndex];
		mMods.Hide ();
		UIFashionShow.Open (_nowHeroIndex, roleData, this);
	}

	/// <summary>
	/// A current fashion id of "-1" shows the placeholder sprite. Any other id is loaded into the
	/// item icon, which is shown in place of the sprite.
	/// </summary>
	public void UpdateFashionIcon(RoleData rd)
	{
		UIItemIcon item = m_F_item.GetComponent<UIItemIcon>();
		string fashId = rd.fashionData.m_currentInfoID;
		if (fashId == "-1") {
			m_F_Sprite.SetActive (true);
			m_F_item.gameObject.SetActive (false);
		}else
		{
			item.Init (fashId, 0, false, false, ItemTipsType.ItemSmallTips);
			m_F_Sprite.SetActive (false);
			m_F_item.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// Inspector-assigned tab containers, role view and tab markers.
	/// </summary>
	public UIHeroRoleControl roleViewControl;
	public GameObject equipInfo;
	public GameObject skillInfo;
	public GameObject fightSpiritInfo;
	public GameObject stageInfo;

	public GameObject roleViewObj;
	public UISprite equipFlag;
	public UISprite skillFlag;
	public UISprite soulFlag;
	public UISprite stageFlag;

	private UIHeroInfoAgent heroInfoAgent;

	static EventDelegate.Callback cso;
}
