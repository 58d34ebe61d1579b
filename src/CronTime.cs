/// <summary>
/// Holds seven time fields as strings; sec, min and hour parse theirs with int.Parse, throwing on
/// non-numeric text.
/// </summary>
public struct CronTime
{
    public string strSec;
    public string strMin;
    public string strHour;
    public string strDay;
    public string strMon;
    public string strDayOfWeek;
    public string strYear;
	public int sec{get{ return int.Parse(strSec);}}
	public int min{get{ return int.Parse(strMin);}}
	public int hour{get{ return int.Parse(strHour);}}
}
