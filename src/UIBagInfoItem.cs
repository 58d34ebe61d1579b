/*
 * Shows one bag stack: given info, it switches its UIItemEx to the Big state and sets up the icon
 * with the item id and count; given null, it switches to None to show an empty cell.
 */
using System;
using UnityEngine;
public class UIBagInfoItem : MonoBehaviour
{
	public UIItemIcon itemIcon;
	public UIButton button;
	public UIItemEx ex;
	private String infms;

	public void Init()
	{
	}

	public void SetData(SummonerBag.BagInfo info = null)
	{
		if (info != null)
		{
			
            this.ex.SetState((int)UIItemEx.State.Big, true, true);
			this.infms = info.itemid;
			this.itemIcon.Init(info.itemid, info.count, false, false, ItemTipsType.ItemSmallTips);
		}
		else
		{
            this.ex.SetState((int)UIItemEx.State.None, true, true);
		}
	}
}
