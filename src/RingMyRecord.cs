/*
 * Fills one ring record row from a RingAgent.Record: the item state follows win or loss, the head
 * sprite comes from the record's icon id, and labels show level, name, grade name, time since the
 * record and medal count.
 */
using UnityEngine;

public class RingMyRecord : MonoBehaviour 
{
	enum State
	{
		win,
		lost,
	}

	public UIItemEx			itemEx;
	public UISprite			summonerHead;
	public UILabel			name;
	public UILabel			grade;
	public UILabel			time;
	public UILabel			score;
	public UILabel			medal;
    public UILabel          level;

	public void Init(RingAgent.Record r)
	{
		itemEx.SetState((int)(r.win ? State.win : State.lost), true, true);

        // 头像
        string headName = SummonerHeadPictrue.GetHeadPictureName(r.iconId, 1);
        if (!string.IsNullOrEmpty(headName))
        {
            summonerHead.spriteName = headName;
        }
        else
        {
            // With no head picture name the atlas is cleared, so no head is drawn.
            summonerHead.atlas = null;
        }

        level.text = string.Format("Lv{0}", r.level);
		name.text = r.name;
	    grade.text = RingConfig.GetGradeCfg(r.grade).name;
		// Elapsed time is server time minus ringTime, cut to whole seconds before formatting.
		var span = ServerTimeSynch.GetServerTime() - r.ringTime;
        time.text = StringUtils.MinToStr((int)span.TotalSeconds);
		score.text = r.score.ToString();
		medal.text = string.Format("X{0}", RingConfig.GetMedalNum(r.rewardId));

		itemEx.SetState((int)(r.win ? State.win : State.lost), true, true);
	}
}
