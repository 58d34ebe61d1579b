/*
 * Keeps the battle head panel in step with the hero: the level label, the HP and MP bars with
 * their cur/max labels, a gold counter, the head icons and a hit-shake animation. SetHp applies at
 * once. SetMp lets a rise animate in Update through the isRecorvey flag, while a fall goes
 * straight through ImplSetMpImmediately. GetGold moves picked-up gold objects into the gold bar
 * and lists them, and DisableGoldObj credits one and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;


public class UIGameHead : MonoBehaviour
{
	public class GoldValueObject
	{
		public Transform goldTrans;
		public GameObject goldObj;
		public int goldValue;

		public GoldValueObject(GameObject go, int goldValue)
		{
			goldObj = go;
            goldTrans = go.transform;
			this.goldValue = goldValue;
		}
	}

	private RoleManager roleManeger;

	public UISprite blood;
	public UISprite magic;
	public UISprite magicIcon;
	public UISprite imageFujiang;
	public UISpriteEx imageZhujue;

	public UILabel levelText;
	public UILabel bloodNumText;
	public UILabel magicNumText;
	public GameObject jinbi;
	public UILabel jinbiNumText;

	public GameObject zhuJueInfms;

	public GameObject cheng;
	public GameObject jineng;
	public GameObject fujiang;

	public UIGameAttackBlood attackBlood;		//因为这两个组建的更血同样,上面的sprite也与她们相同,所以设为公用提速.
	public UIGameAttackBlood attackMagic;
	public UIPanel hpAniPanel;
	public UIPanel mpAniPanel;

	float nowBlood = 0;
	float nowMagic = 0;
	bool isParkour;
	int goldNum = 0;
	bool isRecorvey = false;
	float nowMaxMp = 0;

	public Vector3 leftLane;
	public Vector3 middleLane;
	public Vector3 rightLane;
	Vector3 location;

	public float speed = 0.02f;
	public float goldMoveSpeed = 1000000f;

	/// <summary>
	/// Manage every gold object that show in goldbar
	/// </summary>
	List<GoldValueObject> goldValueObjList = new List<GoldValueObject>();

	/// <summary>
	/// Stores the role manager and sets the level label, taking it from config key
	/// YinDao_Level_Show in a YinDao room and from the summoner level otherwise. Always returns 0.
	/// </summary>
	public int Init(RoleManager roleManager)
	{
		roleManeger = roleManager;

		string heroId = roleManeger.battlePlayer.prototype.id;
		if (MainThread.instance.roomManager.isYinDaoType)
		{
			levelText.text = Config.instance.GetValue("YinDao_Level_Show");
		}
		else
		{ 
		levelText.text = roleManeger.battlePlayer.m_roledata.summonerData.level.ToString();
		}

		return 0;
	}

	/// <summary>
	/// Adds to the running total rather than replacing it: calling SetGoldNum(3) twice shows 6.
	/// </summary>
	public void SetGoldNum(int num)
	{
		goldNum += num;

		jinbiNumText.text = goldNum.ToString();
	}

	/// <summary>
	/// Uses float division, so a max of 0 gives Infinity or NaN rather than an exception.
	/// </summary>
	public void SetHp(float cur, float max)
	{
		blood.fillAmount = cur / max;
		nowBlood = cur / max;
		bloodNumText.text = cur + "/" + max;
		attackBlood.SetBloodData(nowBlood);
	}

	/// <summary>
	/// Example: with the fill at 0.3, SetMp(60, 100, false) makes nowMagic 0.6, which is higher, so
	/// Update grows the bar; SetMp(20, 100, false) would set 0.2 at once. attackMagic is updated
	/// only on the immediate path.
	/// </summary>
	public void SetMp(float cur, float max, bool immediately)
	{
		nowMagic = cur / max;
		nowMaxMp = max;
		if (immediately)
		{
			ImplSetMpImmediately(cur, max);
		}
		else
		{
			if (nowMagic > magic.fillAmount)
			{
				magicNumText.text = cur + "/" + max;
				isRecorvey = true;
			}
			else
			{
				ImplSetMpImmediately(cur, max);
			}
		}
	}

	private void ImplSetMpImmediately(float cur, float max)
	{
		magic.fillAmount = cur / max;
		attackMagic.SetBloodData(nowMagic);
		magicNumText.text = cur + "/" + max;
		isRecorvey = false;
	}

    public void playMpAni()
    {
        mpAniPanel.gameObject.SetActive(true);
        UIHelper.ShowUIEffect(mpAniPanel, "Fx_Ui_zhiyinkuang_1", true, 1);
    }

    public void CloseMpAni()
    {
        mpAniPanel.gameObject.SetActive(false);
        Destroy(mpAniPanel.transform.GetChild(0).gameObject);
    }

	/// <summary>
	/// Adds speed per second to the fill, 0.02 by default, so going from 0.3 to 0.6 takes 15
	/// seconds, and shows int(max × fill) as the current value. Within 0.01 of the target the fill
	/// is also copied to magicIcon; once the fill reaches nowMagic, growth stops.
	/// </summary>
	void Update()
	{
		if (isRecorvey)
		{
			if (magic.fillAmount < nowMagic)
			{
				magic.fillAmount = magic.fillAmount + speed * Time.deltaTime;
				magicNumText.text = ((int)(nowMaxMp * magic.fillAmount)).ToString() + "/" + nowMaxMp.ToString();
				if (Mathf.Abs(nowMagic - magic.fillAmount) < 0.01)
				{
					magicIcon.fillAmount = magic.fillAmount;
					magicNumText.text = ((int)(nowMaxMp * magic.fillAmount)).ToString() + "/" + nowMaxMp.ToString();
				}
			}
		}
	}

	public float getBloodData()
	{
		return nowBlood;
	}

	Animator m_zhujueAnim;

	void OnDisable()
	{
		if (m_zhujueAnim != null)
		{
			m_zhujueAnim.enabled = false;
		}
	}

	/// <summary>
	/// Fetches and caches the Animator on first use and re-enables it if OnDisable switched it off.
	/// Rebind before Play restarts the shake from the default pose on every hit.
	/// </summary>
	public void playShakeAni()
	{
		if(m_zhujueAnim == null)
		{
			m_zhujueAnim = zhuJueInfms.GetComponent<Animator>();
			if(m_zhujueAnim != null)
			{
				m_zhujueAnim.enabled = true;
			}
		}
		else if (!m_zhujueAnim.enabled)
		{
			m_zhujueAnim.enabled = true;
		}

		if(m_zhujueAnim != null)
		{
			m_zhujueAnim.Rebind();
			m_zhujueAnim.Play("shouji_doudong");
		}
	}

	/// <summary>
	/// 还原角色图标.
	/// </summary>
	public void BackPlayerIcon()
	{
		imageFujiang.atlas = null;
		imageFujiang.gameObject.SetActive(false);
	}

	/// <summary>
	/// 设置头像.
	/// </summary>
	public void SetHeadIcon(string iconText)
	{
		UIHelper.SetUISpriteTexture(imageZhujue, iconText, false);
	}

	/// <summary>
	/// 激活一个金币对象至金币条.
	/// </summary>
	public void GetGold(Transform gold, int lane)
	{
        // Each gold is worth 1. It is moved under the gold icon's parent with that icon's scale
        // and layer, so it draws in the same UI. Lane -1, 0 or 1 picks the left, middle or right
        // position; any other lane keeps the position it had after reparenting.
        GoldValueObject gov = new GoldValueObject(gold.gameObject, 1);
        gov.goldTrans.parent = jinbi.transform.parent;
        gov.goldTrans.localScale = jinbi.transform.localScale;
        NGUITools.SetLayer(gov.goldObj, jinbi.gameObject.layer);

        gov.goldTrans.GetChild(0).FindChild("fx_particle").gameObject.SetActive(false);

		switch (lane)
		{
			case -1:
				gov.goldTrans.localPosition = leftLane;
				break;
			case 0:
				gov.goldTrans.localPosition = middleLane;
				break;
			case 1:
				gov.goldTrans.localPosition = rightLane;
				break;

			default:
				break;
		}

        goldValueObjList.Add(gov);
	}

	/// <summary>
	/// 关闭金币对象
	/// </summary>
	/// <param name="index"></param>
	void DisableGoldObj(int index)
	{
		// Credits the value before removing the entry, and removes the entry before destroying the
		// object, so the list never holds a destroyed object.
		SetGoldNum(goldValueObjList[index].goldValue);
		GameObject go = goldValueObjList[index].goldObj;
		goldValueObjList.RemoveAt(index);
		Destroy(go);
	}
}
