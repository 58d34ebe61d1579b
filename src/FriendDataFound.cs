/// <summary>
/// Friend search result whose parsing reads only the shared base fields.
/// </summary>
public class FriendDataFound : FriendDataBase
{
	public FriendDataFound()
    {

    }
    public override void ParseJsonData(JSONObject jObj)
    {
        base.ParseJsonData(jObj);
    }
}
