/*
 * Holds one role for the equipment tab and pushes it to the left, middle and right sub-panels and
 * to the strength-effect display. The hero panel sets flags through the static instance. OnEnable
 * refreshes on every enable after the first. It also refreshes once when isShow was set, which
 * Wake does when an isReShow is pending.
 */
using UnityEngine;

public class UIHeroInfoEquip : MonoBehaviour {

	public static UIHeroInfoEquip instance;
	private void OnDestroy(){
		instance = null;
	}
	public UIHeroInfoEquipLeft leftContent;
	public UIHeroInfoEquipMiddle middleContent;
	public UIHeroInfoEquipRight rightContent;
	public UIHeroInfoStrengthEffectShow strengthEffectShow;
	private RoleData pRoleData;
	public bool isReShow=false;
	public bool isShow=false;
	public bool isFirst=true;

	public void Init(RoleData roleData)
	{
		pRoleData = roleData;
		// The strength effect is set up here only while the parent is active; otherwise OnEnable
		// sets it up once the role is stored.
		if(transform.parent.gameObject.activeSelf)
			strengthEffectShow.InitData (roleData);
		UpdateData(false, true);
	}

	public void Wake()
	{
		if(isReShow){
			isShow = true;
			isReShow = false;
		}
	}
	void OnEnable()
	{
		if (!isFirst) 
		{
			UpdateData (false, true);
			middleContent.ChangeToContent_1 ();
			if(pRoleData!=null)
				strengthEffectShow.InitData(pRoleData);
		}
		isFirst = false;
		if (isShow) 
		{
			UpdateData (false,true);
			middleContent.ChangeToContent_1 ();
			if(pRoleData!=null)
				strengthEffectShow.InitData(pRoleData);
			isShow = false;
		}
	}

	public void RefreshData(bool isHero=true,bool isMiddleRef=true)
	{
		UpdateData(isHero, isMiddleRef);
	}

	/// <summary>
	/// isRefresh also asks the hero panel to show its role view, and isMiddleRef false leaves the
	/// middle panel as it is.
	/// </summary>
	private void UpdateData(bool isRefresh = false,bool isMiddleRef=true)
	{
		leftContent.InitData(pRoleData);
		if(isMiddleRef)
			middleContent.InitData(pRoleData);
		rightContent.InitData(pRoleData);

		if (isRefresh)
		{
			UIHeroInfoPanel.instance.SetRoleViewShow(true);
		}
	}

	public void RefreshLeft()
	{
		leftContent.InitData(pRoleData);
	}
	void Awake()
	{
		instance = this;
	}
}
