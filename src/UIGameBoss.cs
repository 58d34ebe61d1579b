/*
 * Boss HUD that checks each frame for the NPC whose HP the current room's scene logic wants shown.
 * It drives the layered blood bar on the child "boss" from that NPC's HP changes, reinitialising
 * the bar when the NPC changes and hiding the boss data block when there is none. It also shows a
 * damage-percentage readout built from digit sprites and a tip with three states, each hidden by
 * Invoke after 1.5 seconds, as well as an optional total-damage counter.
 */
using UnityEngine;

public class UIGameBoss : MonoBehaviour 
{
	public UISprite bossLastBlood;
	public UISprite bossLastAttackBlood;
	public GameObject bossData;
	public GameObject jindutiao;
	public UILabel bloodCengNum;

	public GameObject hitRateObj;				//boss战伤害区间精灵相关
	public UISprite[] hitRateSp;	

	public GameObject totalHitObj;				//boss总伤害相关
	public UILabel totalHitNum;	

	public GameObject xiaoLongBattleTip;		//小龙战役提示

	private UIGameBossAttackBlood bossBloodSet;
    public int setBossMaxHP;

    private BaseRole bossInfms;
	private BaseRole nowBossInfms;
    private bool isInit;
    private int hpNow;
	private int hpNext;
	// Use this for initialization
	void Start ()
	{
		bossBloodSet = transform.FindChild("boss").GetComponent<UIGameBossAttackBlood>();
	}

	/// <summary>
	/// BOSS战血池精灵名
	/// </summary>
	public void SetHitRateData(float data)
	{
		if (!hitRateObj.activeSelf)
		{
			hitRateObj.SetActive(true);
		}
		// data is a fraction scaled by 100, and each character of the result picks the sprite name
		// with that character appended. For example, 0.5 becomes "50", which fills hitRateSp[0]
		// and [1] and hides the remaining sprites.
		string strTemp = (data * 100).ToString();
		int iTemp = 0;

		foreach (char word in strTemp)
		{
			UIHelper.SetUISpriteAtlas(hitRateSp[iTemp], "war/atlas_war:ui_zhandou_shanghaidacheng" + word, false);
			hitRateSp[iTemp].gameObject.SetActive(true);
			iTemp++;
		}

		for (int i = iTemp; i < hitRateSp.Length; i++)
		{
			hitRateSp[i].gameObject.SetActive(false);
		}

		// Every call schedules its own hide, which fires 1.5 seconds after that call.
		Invoke("HideHitRateObj", 1.5f);
	}

	/// <summary>
	/// 开启BOSS总伤害数值显示
	/// </summary>
	public void OpenTotalHitObj()
	{
		totalHitObj.SetActive(true);
	}

	void HideHitRateObj()
	{
		hitRateObj.SetActive(false);
	}

	/// <summary>
	///  显示小龙来袭+ BOSS战斗中战役条播报类
	/// </summary>
	/// <param name="type">Type.</param>
	public void ShowXiaoLongBattleTip(int type)
	{
		xiaoLongBattleTip.SetActive(true);

		// Types 1 to 3 map to UIItemEx states 0 to 2. Any other type shows the tip in whatever
		// state it already had.
		if(type == 1)
		{
			xiaoLongBattleTip.GetComponent<UIItemEx>().SetState(0, true, true);
		}
		else if(type == 2)
		{
			xiaoLongBattleTip.GetComponent<UIItemEx>().SetState(1, true, true);
		}
		else if(type == 3){
			xiaoLongBattleTip.GetComponent<UIItemEx>().SetState(2, true, true);
		}
		Invoke("HideXiaoLongBattleTip", 1.5f);

	}

	void HideXiaoLongBattleTip()
	{
		xiaoLongBattleTip.SetActive(false);
	}

	// Update is called once per frame
	void Update ()
	//BOSS信息
	{

        if (MainThread.instance != null && LevelLogicManage.instance != null)
        {
            bossInfms = null;
            Room r = MainThread.instance.roomManager.GetCurrentRoom();
            if (r != null && r.mSceneLogic != null)
                bossInfms = MainThread.instance.roomManager.GetCurrentRoom().mSceneLogic.GetShowHpNpc();
            if (bossInfms != null)
            {
                bool isNewBoss = false;
                if (nowBossInfms == null || nowBossInfms != bossInfms)
                {
                    nowBossInfms = bossInfms;
                    isInit = false;
                    isNewBoss = true;
                }
                if (!bossData.activeSelf)
                    bossData.SetActive(true);
                // A newly seen boss initialises the bar from its max HP and its current HP, so a
                // boss that is already damaged starts partly drained.
                if (!isInit)
                {
                    if (!isNewBoss)
                    {
                        hpNow = bossInfms.getMaxHp();
                    }
                    else
                        hpNow = bossInfms.getHp();
                    if (!isNewBoss)
                    {
                        bossBloodSet.InitData(bossInfms.getMaxHp(), -1);
                    }
                    else
                        bossBloodSet.InitData(bossInfms.getMaxHp(), hpNow);
                    isInit = true;
                }

                hpNext = bossInfms.getHp();

                if (totalHitObj.activeSelf)
                {
                    // With setBossMaxHP at 0 or less, the total is max HP minus current HP.
                    // Otherwise setBossMaxHP replaces max; for example, 10000 with 6500 left shows
                    // 3500.
                    if (setBossMaxHP <= 0)
                    {
                        totalHitNum.text = (bossInfms.getMaxHp() - hpNext).ToString();
                    }
                    else
                        totalHitNum.text = (setBossMaxHP - hpNext).ToString();
                }

                // The bar animates only when HP changes, and hpNow then holds the last value seen.
                if (hpNext != hpNow)
                    bossBloodSet.InitBloodAniData(hpNext);
                hpNow = hpNext;
                bloodCengNum.text = "X" + bossBloodSet.GetIndex().ToString();
            }
            else if (bossData.activeSelf)
                bossData.SetActive(false);

        }
	}
}
