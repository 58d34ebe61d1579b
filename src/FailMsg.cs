/*
 * Provides one cached handler object per failure-message type. Each handler decides whether its
 * hint applies and opens the panel that addresses it. Get builds the matching subclass on first
 * use and keeps it in a static dictionary. A handler's IsNeedShow stores the hero slot it found,
 * and Show reads that stored slot. Init resets the slot to 0.
 */
using System.Collections.Generic;

public abstract class FailMsg
{
    /// <summary>
    /// Holds one instance per type, filled lazily by Get.
    /// </summary>
    private static Dictionary<enFailMessage, FailMsg> mFailMsgs = new Dictionary<enFailMessage, FailMsg>();
    public static FailMsg Get(enFailMessage type)
    {
        FailMsg result = null;
        if (!mFailMsgs.TryGetValue(type, out result))
        {
		    switch( type )
		    {
		    case enFailMessage.equipEquip:
			    result = new EquipEquipFailMsg();
			    break;
		    case enFailMessage.upgradeEquip:
			    result = new UpgradeEquipFailMsg();
			    break;
            case enFailMessage.changeEquip:
                result = new ChangeEquipFailMsg();
                break;
		    case enFailMessage.baoZang:
			    result = new BaoZangFailMsg();
			    break;
		    case enFailMessage.skill:
			    result = new SkillFailMsg();
			    break;
		    case enFailMessage.fuwen:
			    result = new RuneFailMsg();
			    break;
		    case enFailMessage.stage:
			    result = new StageFailMsg();
			    break;
		    case enFailMessage.slave:
			    result = new SlaveFailMsg();
			    break;
		    // Unknown types return null and are not cached, so each such call runs the switch
		    // again.
		    default:
			    return null;
		    }
            mFailMsgs[type] = result;
        }
	    return result;
    }
    public abstract enFailMessage MsgType();
    public abstract void Init();
    public abstract bool IsNeedShow();
    public abstract void Show();
}

public class EquipEquipFailMsg : FailMsg
{
    public override enFailMessage MsgType()
    {
	    return enFailMessage.equipEquip;
    }

    public override void Init()
    {
	    mHeroIdx = 0;
    }

    public override bool IsNeedShow()
    {
	    SummonerDataMe summoner = GameData.instance.summoner;
	    // Scans battle slots 0 to 2, skipping empty slots, and stops at the first hero whose check
	    // is true. For example, an empty slot 0 and a match in slot 1 store 1.
	    for( int i=0; i<3; i++ )
	    {
		    RoleData hero = summoner.GetBattleRoleDataByID(i);
		    if( hero == null )
			    continue;
		    if( hero.IsSlotsEquipPutOn() )
		    {
			    mHeroIdx = i;
			    return true;
		    }
	    }
	    return false;
    }

    public override void Show()
    {
        // Opens the hero info panel with arguments "0" and the slot found by IsNeedShow. Without a
        // true IsNeedShow since Init, the slot is 0.
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), new string[] { "0",mHeroIdx.ToString() });
    }

	private int mHeroIdx;
}

public class ChangeEquipFailMsg : FailMsg
{
    public override enFailMessage MsgType()
    {
        return enFailMessage.changeEquip;
    }

    public override void Init()
    {
        mHeroIdx = 0;
    }

    public override bool IsNeedShow()
    {
        SummonerDataMe summoner = GameData.instance.summoner;
        // Uses the same scan as EquipEquipFailMsg, but with the equipment-change check.
        for (int i = 0; i < 3; i++)
        {
            RoleData hero = summoner.GetBattleRoleDataByID(i);
            if (hero == null)
                continue;
            if (hero.IsSlotsEquipChange())
            {
                mHeroIdx = i;
                return true;
            }
        }
        return false;
    }

    public override void Show()
    {
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), new string[] { "0", mHeroIdx.ToString() });
    }

    private int mHeroIdx;
}
