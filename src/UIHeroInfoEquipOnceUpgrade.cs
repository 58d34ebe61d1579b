/*
 * Confirmation popup for upgrading every equipped item of one hero to its maximum. InitAllData
 * stores the role and shows the total gold the upgrade costs at the summoner's level next to the
 * gold held. It also wires the two buttons. Confirming sends one request through the
 * UpgradeNetMessge singleton. UpgradeSuccess and UpgradeFail are public, so the outcome can close
 * the popup and restore the hero view, or show a hint.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHeroInfoEquipOnceUpgrade : MonoBehaviour
{
		#region public
		
		public static UIHeroInfoEquipOnceUpgrade instance;
	public UIHeroInfoEquipMiddle middleContent;
	public UILabel goldNum;
	public UILabel haveGoldNum;
	public UIButton button_cancel;
	public UIButton button_enter;
	
		#endregion
		
		#region private
		
	private RoleData roleData;
	private Equip nowEquip;
	private int nowSlotIndex;
		
	void OnDestroy ()
	{
			instance = null;
	}

		#endregion

		public void InitAllData (RoleData roleData)
	{
			this.roleData = roleData;
			
			Dictionary<int, Equip> slotEquips = roleData.equipAgent.GetSlotEquips();

			int allGold = 0;
			// The role's upgrade agent computes the total cost from the summoner level.
			allGold = roleData.equipAgent.m_upgradeAgentNew.GetAllEquipUpgradeGold((int)GameData.instance.summoner.level);
			
			goldNum.text = Money.GetGoldShow(allGold).ToString();
			haveGoldNum.text = Money.GetGoldShow(GameData.instance.summoner.money.GetById(0)).ToString();

			EventDelegate.Set (button_cancel.onClick,new EventDelegate.Callback (Cancel));
			EventDelegate.Set (button_enter.onClick,new EventDelegate.Callback (EnterAll));
	}

	private void Cancel ()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);

		// The hero view is restored only when neither the equipment list nor the attribute panel
		// is open in the middle content.
		if (!middleContent.content_equipList.gameObject.activeSelf && !middleContent.content_equipAttri.gameObject.activeSelf)
			{
					UIHeroInfoPanel.instance.SetRoleViewShow(true);			
			}
		
		this.gameObject.SetActive (false);
	}

		private void EnterAll ()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_confirm);

			// Sends the role and all its slot equipment in a single request.
			Singleton< UpgradeNetMessge >.Instance.AllEquipUpgradeToMax(roleData , roleData.equipAgent.GetSlotEquips());
	}
		
		private void EnterOnce ()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_confirm);

			Singleton< UpgradeNetMessge >.Instance.EquipUpgradeToMax(nowEquip);	
	}

		public void UpgradeSuccess ()
		{
			SndManage.PlayUISnd(SndManage.UISndType.ui_gear_lp);

			UIHeroInfoPanel.instance.SetRoleViewShow(true);
			this.gameObject.SetActive (false);
		}

		public void UpgradeFail ()
		{//升级失败返回
			MainThread.instance.nguiManager.hintPanel.ShowHint (StrUtil.GetStr("一键升级失败"), 0f);
		}

		#region monobehaviour
		
		void Awake ()
	{
			instance = this;
	}
		
		#endregion
}
