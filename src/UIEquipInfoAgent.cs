/*
 * Keeps the equip info panel and per-type counts of evolve targets that can currently be composed.
 * The counts drive the equip flag in the main city and the badges read by the compose detail view.
 * It also shows the "equipment bag full" confirmation, which routes to toggle 3 of the equip
 * panel.
 */
using System;
using System.Collections.Generic;
public class UIEquipInfoAgent
{
	public UIEquipInfoPanel equipPanel;
	public int weaponFlagNum;
	public int ArmorFlagNum;
	public int ornamentsFlagNum;
	public int shoesFlagNum;
	public void InitPanel(UIEquipInfoPanel panel)
	{
		this.equipPanel = panel;
	}
	/// <summary>
	/// Resets all four counters, then counts targets that pass UIEquipIsCompose.Init in evolve
	/// types 0 to 4. Types 0 and 1 both feed weaponFlagNum, and types 2, 3 and 4 feed one counter
	/// each. Returns the total over all five types, e.g. 2 + 1 + 0 + 3 gives 6.
	/// </summary>
	public int IsCanComposeData()
	{
		int total = 0;
		this.weaponFlagNum = 0;
		this.ArmorFlagNum = 0;
		this.ornamentsFlagNum = 0;
		this.shoesFlagNum = 0;
		List<ItemEvolve> type0Evolves = GameData.instance.summoner.roleData.equipAgent.m_resolveAgentNew.GetItemEvoleByType(0);
		List<ItemEvolve> type1Evolves = GameData.instance.summoner.roleData.equipAgent.m_resolveAgentNew.GetItemEvoleByType(1);
		List<ItemEvolve> armorEvolves = GameData.instance.summoner.roleData.equipAgent.m_resolveAgentNew.GetItemEvoleByType(2);
		List<ItemEvolve> ornamentEvolves = GameData.instance.summoner.roleData.equipAgent.m_resolveAgentNew.GetItemEvoleByType(3);
		List<ItemEvolve> shoeEvolves = GameData.instance.summoner.roleData.equipAgent.m_resolveAgentNew.GetItemEvoleByType(4);
		foreach (ItemEvolve evolve in type0Evolves)
		{
			if (UIEquipIsCompose.Init(evolve.targetItemId))
			{
				total++;
			}
		}
		foreach (ItemEvolve evolve in type1Evolves)
		{
			if (UIEquipIsCompose.Init(evolve.targetItemId))
			{
				total++;
			}
		}
		// Set here because total holds only the weapon count at this point; later loops add to total
		// but not to this field.
		this.weaponFlagNum = total;
		foreach (ItemEvolve evolve in armorEvolves)
		{
			if (UIEquipIsCompose.Init(evolve.targetItemId))
			{
				this.ArmorFlagNum++;
				total++;
			}
		}
		foreach (ItemEvolve evolve in ornamentEvolves)
		{
			if (UIEquipIsCompose.Init(evolve.targetItemId))
			{
				this.ornamentsFlagNum++;
				total++;
			}
		}
		foreach (ItemEvolve evolve in shoeEvolves)
		{
			if (UIEquipIsCompose.Init(evolve.targetItemId))
			{
				this.shoesFlagNum++;
				total++;
			}
		}
		return total;
	}
	public void CheckMainCityFlagState()
	{
		// Recounts on every call, so the flag reflects the current bag state.
		int composeCount = this.IsCanComposeData();
		if (composeCount > 0)
		{
			MainThread.instance.nguiManager.mainCityAgent.ShowFlag(SystemManager.SystemEnum.equip);
		}
		else
		{
			MainThread.instance.nguiManager.mainCityAgent.HideFlag(SystemManager.SystemEnum.equip);
		}
	}
	/// <summary>
	/// Returns true only when the bag is full and the dialog was shown. The caller gets true
	/// straight away, before the player picks an option.
	/// </summary>
	public bool ShowEquipIsMax(Action cancelFunc = null, Action closePanelFunc = null)
	{
		if (GameData.instance.summoner.equip.IsEquipMax())
		{
			MainThread.instance.nguiManager.hintPanel.ShowComfirm(ClientCodeMessage.GetText("EquipIsMaComfirmTip"), UIPanelHint.ComfirmType.OKAndCancel, delegate
			{
				// Reuses the panel if it is open; otherwise it opens a new one at toggle 3.
				if (this.equipPanel != null && this.equipPanel.gameObject.activeSelf)
				{
					this.equipPanel.SetOpenToggle(3, null);
				}
				else
				{
					UIEquipInfoPanel.Open(3, closePanelFunc);
				}
				if (closePanelFunc != null)
				{
					closePanelFunc();
					// The lambda captures closePanelFunc, so clearing it keeps a second OK
					// invocation from running it again.
					closePanelFunc = null;
				}
			}, delegate
			{
				if (cancelFunc != null)
				{
					cancelFunc();
				}
			}, string.Empty, string.Empty);
			return true;
		}
		return false;
	}
}
