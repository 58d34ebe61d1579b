/*
 * Shows a candidate piece of equipment for a hero slot and compares it with what the slot holds
 * now. Init fills in the icon, owner portrait, level and stars, lays out the candidate's normal
 * and special attribute rows, then calls CompareEquip to build the comparison rows and finally
 * picks which button is shown. Each row list starts with the scene template that Awake adds, so
 * Awake must run before Init. Rows are pooled: each call hides them, reuses them by index, and
 * clones new ones only when a list is too short. ChangeEquip and UnLoad pass the chosen action to
 * the stored slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHeroInfoEquipChange : MonoBehaviour
{
	#region public

	/// <summary>
	/// Static handle to the live panel, set in Awake and cleared in OnDestroy.
	/// </summary>
	public static UIHeroInfoEquipChange instance;
	public UIItemIcon itemIcon;
	public UILabel level;
	public UIEquipStar star;
	public Transform attribute_normal;
	public Transform attribute_special;
	public Transform compareAttri_1;
	
	/// <summary>
	/// Vertical spacing between attribute rows; it is also the row pitch of the comparison grid and
	/// the gap before the comparison special rows.
	/// </summary>
	public float normalAttriVertivalY;
	/// <summary>
	/// Gap between the last normal attribute row and the first special row.
	/// </summary>
	public float normalToSpecialY;
	public float specialAttriVerticalY;
	/// <summary>
	/// Horizontal offset of the second column in the two-column comparison grid.
	/// </summary>
	public float verticalX;
		
		public UIButton changeEquip;
		public UIButton unLoad;
		
		public UIScrollView view1;
		public UIScrollView view2;

		public UISpriteEx equipHeroImage;


	#endregion

	#region private

	/// <summary>
	/// Set by Init and read by the button callbacks, so a click acts on the data of the most recent
	/// Init.
	/// </summary>
	private UIHeroInfoEquipItemSlot				nowSlotEquip;
	private int 								nowSlotIndex;
	private Equip								nowEquipChange;

	/// <summary>
	/// Pools of row transforms; index 0 of each pool is the scene template added in Awake.
	/// </summary>
	private List<Transform> attributeNormalList = new List<Transform> ();
	private List<Transform> attributeSpecialList = new List<Transform> ();
	private List<Transform> compareAttriList = new List<Transform>();

	#endregion
	
	/// <summary>
	/// equipNow is the item the slot holds now, or null when the slot is empty; it decides both the
	/// comparison mode and whether the unload button is shown.
	/// </summary>
	public void Init (int slotIndex , UIHeroInfoEquipItemSlot slotEquip , Equip equipChange ,Equip equipNow = null)
	{

		nowSlotIndex = slotIndex;
		nowSlotEquip = slotEquip;
		nowEquipChange = equipChange;
			
		itemIcon.Init (equipChange , 0 , false , false , ItemTipsType.ItemSmallTips);

		// When the candidate has no owning role the portrait is hidden; otherwise it shows that
		// role's prototype icon.
		if (equipChange.roleData == null)
		{
				if (equipHeroImage.gameObject.activeSelf)
				{
						equipHeroImage.gameObject.SetActive(false);
				}
		}
		else
		{
				UIHelper.SetUISpriteTexture(equipHeroImage, equipChange.roleData.m_rolePrototype.icon);

				if (!equipHeroImage.gameObject.activeSelf)
				{
						equipHeroImage.gameObject.SetActive(true);
				}
		}

		// English uses a different level prefix from the other languages.
		if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
			level.text = "lvl."+equipChange.level.ToString ();
		else
			level.text = "Lv"+equipChange.level.ToString ();
		star.Init ((int)equipChange.star);

		#region normal

		for (int i = 0 ; i < attributeNormalList.Count ; i ++)
		{//隐藏所有属性
			if (attributeNormalList[i].gameObject.activeSelf)
			{
				attributeNormalList[i].gameObject.SetActive(false);
			}
		}		

		// Each tip becomes the row at index j: pooled rows are reused, and only the missing ones
		// are cloned.
		EquipTip equipTipChange = equipChange.GetTip ();
		int j = 0;
		foreach (AttributeTip.Tip normalTip in equipTipChange.tips)
		{			
			// Bracketed hex tag that NGUI labels read as a colour change for the text after it.
			string activeColor =  "[3caff1]";
			if (j < attributeNormalList.Count)
			{
				attributeNormalList[j].FindChild("data").GetComponent<UILabel>().text = normalTip.uitext + ": " + activeColor + "+" + normalTip.uiValue;
				if (!attributeNormalList[j].gameObject.activeSelf)
				{
					attributeNormalList[j].gameObject.SetActive(true);
				}
			}
			else
			{
				// A clone is parented beside the template and placed j spacings below it. For
				// example, the third row (j = 2) sits at template y minus 2 ×
				// normalAttriVertivalY. Reused rows keep the position they got when they were
				// cloned for that same index.
				GameObject newAttribute = (GameObject)Instantiate (attribute_normal.gameObject);
				newAttribute.transform.parent = attribute_normal.transform.parent;
				newAttribute.transform.localScale = Vector3.one;
				newAttribute.transform.localPosition = attribute_normal.transform.localPosition;
				newAttribute.transform.FindChild ("data").GetComponent<UILabel> ().text = normalTip.uitext + ": " + activeColor + "+" + normalTip.uiValue;
				newAttribute.transform.localPosition = new Vector3 (newAttribute.transform.localPosition.x , attribute_normal.localPosition.y - j * normalAttriVertivalY ,newAttribute.transform.localPosition.z);
				attributeNormalList.Add (newAttribute.transform);
				
				if(!newAttribute.activeSelf)
				{
					newAttribute.SetActive(true);
				}
			}
			
			j ++;			
		}

		#endregion

		#region special

		//special
		for (int i = 0 ; i < attributeSpecialList.Count ; i ++)
		{//隐藏所有属性
			if (attributeSpecialList[i].gameObject.activeSelf)
			{
				attributeSpecialList[i].gameObject.SetActive(false);
			}
		}		
		//记录 y 坐标
		float normalY = attributeNormalList[j - 1].localPosition.y;
		// Special rows start below the last normal row actually filled, which is the one at index
		// j - 1.
		float specialY = normalY - normalToSpecialY;

		List<string> specialTip = equipTipChange.buffTips;

		for (int i = 0; i < specialTip.Count; i ++)
			{	
				if (i < attributeSpecialList.Count)
				{
					attributeSpecialList[i].GetComponent<UILabel>().text = specialTip[i];
					
					// Unlike normal rows, reused special rows are moved each time, because where
					// they start depends on how many normal rows came before.
					attributeSpecialList[i].localPosition = new Vector3(attributeSpecialList[i].localPosition.x , specialY - i*specialAttriVerticalY,attributeSpecialList[i].localPosition.z);
					
					if (!attributeSpecialList[i].gameObject.activeSelf)
					{
						attributeSpecialList[i].gameObject.SetActive(true);
					}					
				}
				else
				{
					GameObject newAttribute = (GameObject)Instantiate(attribute_special.gameObject);
					newAttribute.transform.parent = attribute_special.transform.parent;
					newAttribute.transform.localScale = Vector3.one;
					newAttribute.transform.localPosition = attribute_special.transform.localPosition;
					newAttribute.transform.GetComponent<UILabel> ().text = specialTip[i];
					
					newAttribute.transform.localPosition = new Vector3(newAttribute.transform.localPosition.x , specialY - i*specialAttriVerticalY,newAttribute.transform.localPosition.z );
					attributeSpecialList.Add (newAttribute.transform);
					
					if(!newAttribute.activeSelf)
					{
						newAttribute.SetActive(true);
					}
				}
			}

		#endregion

		//compare
		CompareEquip (equipChange, equipNow);

		//button same equip
		if (equipNow != null && equipNow.equipid == equipChange.equipid)
		{
				// Matching equipid means the candidate is the item already equipped, so only
				// unload is offered. Any other case, including an empty slot, offers the change
				// button.
				changeEquip.gameObject.SetActive(false);
				unLoad.gameObject.SetActive(true);
		}
		else
		{
				changeEquip.gameObject.SetActive(true);
				unLoad.gameObject.SetActive(false);
		}

		// EventDelegate.Set replaces earlier callbacks, so repeated Init calls do not stack click
		// handlers.
		EventDelegate.Set (changeEquip.onClick, new EventDelegate.Callback (ChangeEquip));
		EventDelegate.Set (unLoad.onClick, new EventDelegate.Callback (UnLoad));
	}

	/// <summary>
	/// 比较
	/// </summary>
	/// <param name="equipChange">Equip change.</param>
	/// <param name="equipNow">Equip now.</param>
	private void CompareEquip ( Equip equipChange , Equip equipNow)
	{
		// With an empty slot, every attribute of the candidate counts as a gain. The tip is
		// rebuilt at the summoner's level, and every row, normal or special, gets the up arrow.
		if (equipNow == null)
		{
			EquipTip equipTipChange = new EquipTip(equipChange.prototype, (int)GameData.instance.summoner.level, (int)equipChange.star,
				                          equipChange.equipAwakenDataDic,equipChange.forwardType,equipChange.forwardLevel);
						
			for (int i = 0 ; i < compareAttriList.Count ; i ++)
			{//隐藏所有属性
				if (compareAttriList[i].gameObject.activeSelf)
				{
					compareAttriList[i].gameObject.SetActive(false);
				}
			}	

			int j = 0;
			foreach (AttributeTip.Tip normalTip in equipTipChange.tips)
			{			
				string activeColor = "[3caff1]";
				if (j < compareAttriList.Count)
				{
					compareAttriList[j].FindChild("data").GetComponent<UILabel>().text = normalTip.uitext + ": " + activeColor +"+" +normalTip.uiValue;

					SetState(compareAttriList[j] , 1);

					// Normal comparison rows fill a two-column grid, with column j % 2 and row j /
					// 2. For j = 3 that is x + verticalX and y − 1 × normalAttriVertivalY.
					compareAttriList[j].transform.localPosition = new Vector3(compareAttri_1.transform.localPosition.x + j%2 * verticalX , compareAttri_1.localPosition.y - j/2 * normalAttriVertivalY, compareAttriList[j].transform.localPosition.z);

					if (!compareAttriList[j].gameObject.activeSelf)
					{
						compareAttriList[j].gameObject.SetActive(true);
					}
				}
				else
				{
					GameObject newAttribute = (GameObject)Instantiate (compareAttri_1.gameObject);
					newAttribute.transform.parent = compareAttri_1.transform.parent;
					newAttribute.transform.localScale = Vector3.one;
					newAttribute.transform.localPosition = compareAttri_1.transform.localPosition;
					newAttribute.transform.FindChild ("data").GetComponent<UILabel> ().text = normalTip.uitext + ": " + activeColor + "+" + normalTip.uiValue;
					
					SetState(newAttribute.transform , 1);


					newAttribute.transform.localPosition = new Vector3 (newAttribute.transform.localPosition.x + j%2 * verticalX, compareAttri_1.localPosition.y - j/2 * normalAttriVertivalY ,newAttribute.transform.localPosition.z);
					compareAttriList.Add (newAttribute.transform);
					
					if(!newAttribute.activeSelf)
					{
						newAttribute.SetActive(true);
					}
				}
				
				j ++;			
			}
			
			// Special rows go one spacing below the last grid row; with no normal rows, specialY
			// stays 0.
			float specialY = 0;

			if (j > 0)
			{
				specialY = compareAttriList[j-1].transform.localPosition.y - normalAttriVertivalY;
			}

			foreach (string specialTip in equipTipChange.buffTips)
			{	
				if (j < compareAttriList.Count)
				{
					compareAttriList[j].FindChild("data").GetComponent<UILabel>().text = specialTip;	

					SetState(compareAttriList[j] , 1);
					
					compareAttriList[j].transform.localPosition = new Vector3(compareAttri_1.localPosition.x , specialY ,compareAttri_1.localPosition.z );
					
					if (!compareAttriList[j].gameObject.activeSelf)
					{
						compareAttriList[j].gameObject.SetActive(true);
					}
					
					// Each special row moves the next one down by half a spacing plus this label's
					// height, so wrapped text pushes later rows down. For example, a spacing of 30
					// and a height of 40 give a step of 55.
					specialY = specialY - normalAttriVertivalY/2 - compareAttriList[j].transform.FindChild("data").GetComponent<UILabel>().height;
				}
				else
				{
					GameObject newAttribute = (GameObject)Instantiate(compareAttri_1.gameObject);
					newAttribute.transform.parent = compareAttri_1.transform.parent;
					newAttribute.transform.localScale = Vector3.one;
					newAttribute.transform.localPosition = compareAttri_1.transform.localPosition;
					newAttribute.transform.FindChild ("data").GetComponent<UILabel> ().text = specialTip;

					SetState(newAttribute.transform , 1);
					
					newAttribute.transform.localPosition = new Vector3(newAttribute.transform.localPosition.x , specialY ,newAttribute.transform.localPosition.z );
					compareAttriList.Add (newAttribute.transform);
					
					if(!newAttribute.activeSelf)
					{
						newAttribute.SetActive(true);
					}
					
					specialY = specialY - normalAttriVertivalY/2 - newAttribute.transform.FindChild("data").GetComponent<UILabel>().height;
				}
				
				j ++;					
			}
		}
		else
		{
			// The candidate's tip is built at the current item's level so the two are compared at
			// the same level. Star, awakening and forward data still come from the candidate.
			EquipTip equipTipChange = new EquipTip(equipChange.prototype, (int)equipNow.level, (int)equipChange.star,equipChange.equipAwakenDataDic,equipChange.forwardType,equipChange.forwardLevel);
			EquipTip equipTipNow = equipNow.GetTip ();


			// The returned tips carry signed differences, and the sign drives the arrow and the
			// prefix below.
			List<AttributeTip.Tip> usefulNormalTipChange = EquipTip.CompareEquipTip (equipTipNow , equipTipChange);
			
			for (int i = 0 ; i < compareAttriList.Count ; i ++)
			{//隐藏所有属性
				if (compareAttriList[i].gameObject.activeSelf)
				{
					compareAttriList[i].gameObject.SetActive(false);
				}
			}
			
			int j = 0;
			foreach (AttributeTip.Tip normalTip in usefulNormalTipChange)
			{			
				// A zero difference means no change, so the tip is skipped and takes no grid cell.
				if (normalTip.value == 0)
				{
					continue;
				}

				// getData doubles as the SetState code: 1 shows the up arrow and 2 the down arrow.
				int getData = 0;

				if (normalTip.value > 0)
				{
					getData = 1;
				}
				else
				{
					getData = 2;
				}

				string activeColor = string.Empty;

				// EquipIsColor chooses between two colour tags for the value text.
				if (normalTip.EquipIsColor ())
				{
					activeColor =  "[5BBD2B]";
				}
				else
				{
					activeColor =  "[3caff1]";
				}
				
				if (j < compareAttriList.Count)
				{
					if (getData == 1)
					{
						compareAttriList[j].FindChild("data").GetComponent<UILabel>().text = normalTip.uitext + ": " + activeColor +"+" + normalTip.uiValue;
					}
					else
					{
						// Only gains get an explicit "+"; losses show uiValue as it is.
						compareAttriList[j].FindChild("data").GetComponent<UILabel>().text = normalTip.uitext + ": " + activeColor + normalTip.uiValue;
					}
					
					SetState(compareAttriList[j] , getData);
					
					compareAttriList[j].transform.localPosition = new Vector3(compareAttri_1.localPosition.x + j%2 * verticalX ,compareAttri_1.localPosition.y - j/2 * normalAttriVertivalY,compareAttri_1.localPosition.z);
					
					if (!compareAttriList[j].gameObject.activeSelf)
					{
						compareAttriList[j].gameObject.SetActive(true);
					}
				}
				else
				{
					GameObject newAttribute = (GameObject)Instantiate (compareAttri_1.gameObject);
					newAttribute.transform.parent = compareAttri_1.transform.parent;
					newAttribute.transform.localScale = Vector3.one;
					newAttribute.transform.localPosition = compareAttri_1.transform.localPosition;
					if (getData == 1)
					{
						newAttribute.transform.FindChild ("data").GetComponent<UILabel> ().text = normalTip.uitext + ": " + activeColor +"+" + normalTip.uiValue;
					}
					else
					{
						newAttribute.transform.FindChild ("data").GetComponent<UILabel> ().text = normalTip.uitext + ": " + activeColor + normalTip.uiValue;
					}
					
					SetState(newAttribute.transform , getData);
					
					newAttribute.transform.localPosition = new Vector3 (newAttribute.transform.localPosition.x + j%2 * verticalX, compareAttri_1.localPosition.y - j/2 * normalAttriVertivalY ,newAttribute.transform.localPosition.z);
					compareAttriList.Add (newAttribute.transform);
					
					if(!newAttribute.activeSelf)
					{
						newAttribute.SetActive(true);
					}
				}			
				j ++;
			}

			float specialY = 0;
			
			if (j > 0)
			{
				specialY = compareAttriList[j-1].transform.localPosition.y - normalAttriVertivalY;
			}

			//special
			Compare usefulSpecialTip = new Compare (equipTipChange , equipTipNow);

			foreach (Compare.dataCompare compareData in usefulSpecialTip.compareSpecialTip)
			{
				// State 3 is a special shared by both items. It is skipped and takes no row.
				if (compareData.state == 3)
				{
					continue;
				}

				if (j < compareAttriList.Count)
				{
					compareAttriList[j].FindChild("data").GetComponent<UILabel>().text = compareData.data;	
					
					SetState(compareAttriList[j] , compareData.state);
					
					compareAttriList[j].transform.localPosition = new Vector3(compareAttri_1.localPosition.x , specialY ,compareAttri_1.localPosition.z );
					
					if (!compareAttriList[j].gameObject.activeSelf)
					{
						compareAttriList[j].gameObject.SetActive(true);
					}
					
					specialY = specialY - normalAttriVertivalY/2 - compareAttriList[j].FindChild("data").GetComponent<UILabel>().height;
				}
				else
				{
					GameObject newAttribute = (GameObject)Instantiate(compareAttri_1.gameObject);
					newAttribute.transform.parent = compareAttri_1.transform.parent;
					newAttribute.transform.localScale = Vector3.one;
					newAttribute.transform.localPosition = compareAttri_1.transform.localPosition;
					newAttribute.transform.FindChild ("data").GetComponent<UILabel> ().text = compareData.data;
					SetState(newAttribute.transform , compareData.state);
					
					newAttribute.transform.localPosition = new Vector3(newAttribute.transform.localPosition.x , specialY ,newAttribute.transform.localPosition.z );
					compareAttriList.Add (newAttribute.transform);
					
					if(!newAttribute.activeSelf)
					{
						newAttribute.SetActive(true);
					}
					
					specialY = specialY - normalAttriVertivalY/2 - newAttribute.transform.FindChild("data").GetComponent<UILabel>().height;
				}
				
				j ++;		
			}
		}

		// Both scroll views are reset after the rows change so they show the new content from its
		// starting position.
		view1.ResetPosition ();
		view2.ResetPosition ();
	}
	/// <summary>
	/// 设置 状态
	/// </summary>
	/// <param name="attri">Attri.</param>
	/// <param name="index">Index.</param>
	private void SetState( Transform attri ,int index)
	{
		// 1 shows only the up arrow, 2 only the down arrow, and 3 hides both; any other value
		// leaves the arrows as they were.
		switch (index)
		{
		case 1:
			attri.FindChild("state").FindChild("up").gameObject.SetActive(true);
			attri.FindChild("state").FindChild("down").gameObject.SetActive(false);		
			break;
		case 2:
			attri.FindChild("state").FindChild("up").gameObject.SetActive(false);
			attri.FindChild("state").FindChild("down").gameObject.SetActive(true);
			break;
		case 3:
			attri.FindChild("state").FindChild("up").gameObject.SetActive(false);
			attri.FindChild("state").FindChild("down").gameObject.SetActive(false);
			break;
		default:
			break;
		}
	}

		private void ChangeEquip()
		{
			SndManage.PlayUISnd(SndManage.UISndType.ui_btn_confirm);
			// Passes the candidate, together with this panel, to the slot stored by the last Init.
			nowSlotEquip.PutOn (nowEquipChange,this);
		
		}

		private void UnLoad()
		{
			SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
			// Takes the equipment off the stored slot, with a different click sound from
			// ChangeEquip.
			nowSlotEquip.PutOff();
		}

	void OnDestroy ()
	{
		// Clears the static handle so it no longer points at a destroyed panel.
		instance = null;
	}

	#region monobehaviour

	void Awake ()
	{
		instance = this;
		// Seeding each pool with its template lets index 0 reuse the scene object instead of a
		// clone.
		attributeNormalList.Add (attribute_normal);
		attributeSpecialList.Add (attribute_special);
		compareAttriList.Add (compareAttri_1);
	}

	#endregion

	
	/// <summary>
	/// Sorts special tips into added, lost and shared by exact string match.
	/// </summary>
	public class Compare
	{
		public Dictionary<string , dataCompare> compareNormalTip = new Dictionary<string, dataCompare>();
		public List<dataCompare> compareSpecialTip = new List<dataCompare> ();

		public Compare (	EquipTip equipTipChange , EquipTip equipTipNow)
		{
			// A candidate buff gets one state-3 entry for each equal string in the current list,
			// or one state-1 entry if nothing matches. For example, candidate {A, B} and current
			// {B, C} give A state 1, B state 3 and C state 2.
			foreach (string specialTipChange in equipTipChange.buffTips)
			{
				bool sameSpecial = false;
				foreach (string specialTipNow in equipTipNow.buffTips)
				{
					if (specialTipChange == specialTipNow)
					{
						dataCompare data = new dataCompare();
						data.data = specialTipChange;
						data.state = 3;
						sameSpecial = true;
						compareSpecialTip.Add(data);
					}
				}
				if (!sameSpecial)
				{
					dataCompare data = new dataCompare();
					data.data = specialTipChange;
					data.state = 1;
					compareSpecialTip.Add(data);
				}
			}

			// Buffs that only the current item has are appended with state 2, since equipping the
			// candidate would lose them.
			foreach (string specialTipNow in equipTipNow.buffTips)
			{
				bool sameSpecial = false;

				foreach (string specialTipChange in equipTipChange.buffTips)
				{
					if (specialTipNow == specialTipChange)
					{
						sameSpecial = true;
						break;
					}
				}
				if (!sameSpecial)
				{
					dataCompare data = new dataCompare();
					data.data = specialTipNow;
					data.state = 2;
					compareSpecialTip.Add(data);
				}
			}
		}

				/// <summary>
				/// Pairs a special's text with the state code that SetState reads.
				/// </summary>
				public class dataCompare
				{
					public string data;
					public int state;

		}	
	}	
}
