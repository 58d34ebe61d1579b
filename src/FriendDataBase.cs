public abstract class FriendDataBase
{
    #region

    /// <summary>
    /// 玩家UUID
    /// </summary>
    public long m_uuid;

    /// <summary>
    /// 玩家昵称
    /// </summary>
    public string m_name;

    /// <summary>
    /// 玩家头像
    /// </summary>
    public string m_faceIcon;

    /// <summary>
    /// 玩家vip等级
    /// </summary>
    public int m_vipLevel;

    /// <summary>
    /// 玩家等级
    /// </summary>
    public int m_level;

    /// <summary>
    /// 玩家战斗力
    /// </summary>
    public int m_prower;
    #endregion

    /// <summary>
    /// Fills every field from one server reply; the JSON keys differ from the field names, so
    /// "fight" maps to m_prower and "vipLv" to m_vipLevel. Overrides should call this base to keep
    /// these fields set.
    /// </summary>
    public virtual void ParseJsonData(JSONObject jObj)
    {
        this.m_uuid = jObj.getLong("id");
        this.m_name = jObj.getString("name");
        this.m_faceIcon = jObj.getString("iconId");
        this.m_level = jObj.getInt("level");
        this.m_prower = jObj.getInt("fight");
        this.m_vipLevel = jObj.getInt("vipLv");
    }
}
