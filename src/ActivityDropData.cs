/// <summary>
/// Records, in InitLevel, whether the current room's level id has activity drops in
/// ActivityDropConfig and, if so, that level's role drop data. GetRoleDropItem returns null unless
/// InitLevel found drops; otherwise it looks up the role id in that data.
/// </summary>
public class ActivityDropData
{
    public bool m_hasActivityDrop;
    public ActivityDropConfig.ActivityRoleDropData m_curScoreData;
    public ActivityDropData()
    {
    }
    public ActivityDropConfig.ActivityRoleDropItem GetRoleDropItem(string roleID)
    {
        if(!m_hasActivityDrop)
            return null;
        return m_curScoreData.GetRoleDrop(roleID);
    }
    public void InitLevel()
    {
        m_hasActivityDrop = false;
        Room cr = MainThread.instance.roomManager.GetCurrentRoom();
        m_hasActivityDrop = ActivityDropConfig.IsHasActivityDrop(cr.mMapLevelInfo.levelId);
        if (m_hasActivityDrop)
        {
            m_curScoreData = ActivityDropConfig.GetRoleDropData(cr.mMapLevelInfo.levelId);
        }
    }
}
