/*
 * Holds one difficulty entry of a war studio boss and draws it as a selectable item.
 * WarStudioDifficultyItemData turns the comma-separated openDate into weekday numbers 1–7, checks
 * them against the server clock shifted back by a configured hour, and builds the open-days label.
 * WarStudioDifficultyItem uses that data to choose between a playable, closed-today or
 * level-locked look, and on click sends itemIndex + 1 through the war studio agent.
 */
using UnityEngine;
using System;

public class WarStudioDifficultyItemData
{
    /// <summary>
    /// Position in the server's items array. Both the icon and the difficulty sent to the server
    /// use this value plus one.
    /// </summary>
    public int itemIndex = -1;                                  //难度排序
    public int currentIndex;                                    //难度（顺序）
    public WarStudioBossType bossType;                          //boss类型
    public int limitLvL;                                        //难度开启的等级限制
    public string openDate;                                     //开启日期
    public int[] openDays;                                      //日期数组
    public int left_fight_count;                                //挑战次数
    public int max_fight_count;                                 //最大挑战次数
    public int difficulty_index;                                //难度序号
    ///<summary>***初始化开起日期数组***</summary>
    ///<returns>***true=>初始化成功,false=>初始化失败，使用配置表数据***</returns>
    public bool InitOpenDays()
    {
        // A null or empty openDate returns false, which makes the caller fall back to config
        // openDays.
        if (string.IsNullOrEmpty(openDate))
        {
            return false;
        }

        // Example: "1,3,5" gives openDays {1,3,5}. Each piece is parsed by Csv.Util.IntParse with
        // 0 as its fallback argument.
        string[] dates = openDate.Split(',');
        openDays = new int[dates.Length];
        for (int i = 0; i < dates.Length; i++)
            openDays[i] = Csv.Util.IntParse(dates[i],0);

        return true;
    }
    public bool IsOnOpenDay()
    {
        // With no days, the difficulty is never treated as open today.
        if (openDays == null)
        {
            return false;
        }

        int hour = ConfigQitaLoad.WarStudioQiangduoHour;
        // Shifting the time back by the configured hour moves the day boundary to that hour.
        // Example: with 5, Tuesday 03:00 still counts as Monday.
        DateTime dt = ServerTimeSynch.GetServerTime().AddHours(-hour);
        int currentDay = (int)dt.DayOfWeek;

        // DayOfWeek gives Sunday as 0, so it is remapped to 7 to match the 1–7 numbering of
        // openDays.
        if (currentDay == 0)
            currentDay = 7;

        for (int i = 0; i < openDays.Length; i++)
        {
            if (openDays[i] == currentDay)
                return true;
        }

        return false;
    }

    /// <summary>***获取开放日方向***</summary>
    public string GetOpenDaysDirection()
    {
        if (openDays == null)
        {
            return string.Empty;
        }
        //周一，周二
        string msg = StrUtil.GetStr("周", new object[] { }) + Num2Word(openDays[0]);

        for (int i = 1; i < openDays.Length; i++)
        {
            msg += "," + Num2Word(openDays[i]);
        }

        msg += StrUtil.GetStr("开启", new object[] { });

        //开启 x x x
        if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
        {
            msg = StrUtil.GetStr("开启", new object[] { }) + " ";
            for (int i = 0; i < openDays.Length; i++)
            {
                switch (openDays[i])
                {
                    case 1: msg += StrUtil.GetStr("周1", new object[] { }); break;
                    case 2: msg += StrUtil.GetStr("周2", new object[] { }); break;
                    case 3: msg += StrUtil.GetStr("周3", new object[] { }); break;
                    case 4: msg += StrUtil.GetStr("周4", new object[] { }); break;
                    case 5: msg += StrUtil.GetStr("周5", new object[] { }); break;
                    case 6: msg += StrUtil.GetStr("周6", new object[] { }); break;
                    case 7: msg += StrUtil.GetStr("周7", new object[] { }); break;
                }
            }
        }
        return msg;
    }
    //数字转中文
    private string Num2Word(int i)
    {
        // 7 maps to the 日 key, 1–6 map to numeral keys, and any other value gives an empty string.
        switch (i)
        {
            case 1:
                return StrUtil.GetStr("一", new object[] { });
            case 2:
                return StrUtil.GetStr("二", new object[] { });
            case 3:
                return StrUtil.GetStr("三", new object[] { });
            case 4:
                return StrUtil.GetStr("四", new object[] { });
            case 5:
                return StrUtil.GetStr("五", new object[] { });
            case 6:
                return StrUtil.GetStr("六", new object[] { });
            case 7:
                return StrUtil.GetStr("日", new object[] { });
            default:
                return string.Empty;
        }
    }
}


public class WarStudioDifficultyItem : MonoBehaviour
{
    public UISpriteEx icon;
    public UIButton doneButton;
    public UILabel count;
    public UILabel name;
    public UILabel openDays;
    public GameObject objLock;
    public GameObject finishObect;
    public GameObject openDaysObject;
    /// <summary>
    /// Kept so clickHandle can recheck the level, open day and remaining count at click time.
    /// </summary>
    private WarStudioDifficultyItemData mItemData;

    /// <summary>
    /// The level name from config. It stays empty when the config entry or its MapLevelInfo is
    /// missing.
    /// </summary>
    private string m_szName;

    public void SetDifficultyItem(WarStudioDifficultyItemData itemData)
    {
        mItemData = itemData;

        // Icons are chosen by itemIndex + 1, the same number EnterBattle sends.
        icon.spriteName = UIWarStudioManager.GetDifficultyChooseIconName(itemData.itemIndex + 1);

        finishObect.SetActive(false);

        #region 获取关卡name.started

        m_szName = string.Empty;
        UIWarStudioBossDifficultyInfoData bossDiffInfo = UIWarStudioDifficultyCfg.GetCfgBossDiffData(itemData.bossType, itemData.difficulty_index);
        if (null != bossDiffInfo)
        {
            MapLevelInfo m = MapLevelInfo.Get(bossDiffInfo.roomId);
            if (null != m)
            {
                m_szName = m.levelName;
            }
        }
        #endregion

        int playerLvl = (int)GameData.instance.summoner.level;
        // There are three looks: playable today with a count, within the level but closed today
        // with the open days shown, and locked below the level with the required level shown.
        if (itemData.limitLvL <= playerLvl)
        {
            if (itemData.IsOnOpenDay())
            {
                icon.shader = Shader.Find("Unlit/Transparent Colored");
                openDaysObject.SetActive(false);
                count.gameObject.SetActive(true);
                // NGUI colour tags show a zero count in red and any other count in green. Example:
                // 2 of 3 left shows "[00ff00]2[-]/3".
                if (itemData.left_fight_count == 0)
                {
                    count.text = string.Format("[ff0000]{0}[-]/{1}", itemData.left_fight_count, itemData.max_fight_count);
                }
                else
                {
                    count.text = string.Format("[00ff00]{0}[-]/{1}", itemData.left_fight_count, itemData.max_fight_count);
                }
            }
            else
            {
                icon.shader = Shader.Find("Unlit/Transparent Colored Gray");
                openDaysObject.SetActive(true);
                openDays.text = itemData.GetOpenDaysDirection();
                count.gameObject.SetActive(false);
            }
            objLock.SetActive(false);

            name.text = m_szName;
        }
        else
        {
            icon.shader = Shader.Find("Unlit/Transparent Colored Gray");
            objLock.SetActive(true);
            openDaysObject.SetActive(false);
            count.gameObject.SetActive(false);
            name.text = StrUtil.GetStr("{0}级开启", new object[] { itemData.limitLvL });
        }
        doneButton.isEnabled = true;
        // EventDelegate.Set replaces any earlier handler, so reusing the item does not stack
        // clicks.
        EventDelegate.Set(doneButton.onClick, clickHandle);
    }

    /// <summary>
    /// The level check comes first and shows a hint. On an open day a count of zero or less shows a
    /// hint instead of entering. On a closed day the count is not checked and the request is sent.
    /// </summary>
    void clickHandle()
    {
        int playerLvl = (int)GameData.instance.summoner.level;
        if (mItemData.limitLvL > playerLvl)
        {
            string msg = StrUtil.GetStr("{0}级开启【{1}】", new object[] { mItemData.limitLvL, m_szName });
            MainThread.instance.nguiManager.hintPanel.ShowHint(msg);
            return;
        }

        if (mItemData.IsOnOpenDay())
        {

            if (mItemData.left_fight_count <= 0)//挑战次数已用完
            {
                ClientCodeMessage.DefaultHint("warstudio_gold_count_over");
            }
            else
            {
                EnterBattle();
            }
        }
        else
        {
            EnterBattle();
        }
    }

    /// <summary>
    /// Sends itemIndex + 1 as the difficulty, not difficulty_index. The agent's reply handler then
    /// changes to the battle scene.
    /// </summary>
    void EnterBattle()
    {
        MainThread.instance.nguiManager.warStudioAgent.SendDifficultyBattle(mItemData.itemIndex + 1, (int)mItemData.bossType);
    }
}
