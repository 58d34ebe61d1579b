/// <summary>
/// Friend request entry holding the base fields plus the request time read from reqDate.
/// </summary>
public class FriendDataRequest : FriendDataBase
{
    //申请时间
    public long m_requestTime;
    public FriendDataRequest()
    {

    }
    public override void ParseJsonData(JSONObject jObj)
    {
        base.ParseJsonData(jObj);
        m_requestTime = jObj.getLong("reqDate");
    }
}
