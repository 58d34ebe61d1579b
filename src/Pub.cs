/*
 * Holds tavern draw settings loaded from a CSV. Init reads each row into a Pub and stores it at
 * the slot named by that row's index column, and Get looks entries up by that index. Get logs an
 * error and returns null before Init runs or for an id outside the array.
 */
using UnityEngine;

public class Pub
{
    public enum DrawType
    {
         NORMAL = 0,
         Ten = 1,
    }

    /**   CSV表格对应的数据成员 **/
    public string name;
    public int index; 
	public int interval; 	
	public int cd;
    public int freeTimes;
    public string priceId;
    public DrawType drawType;
    private int luckyDrawLength;
    private int showLength;
    public string describ;

    public struct GetCostItem
    {
        public string itemId;
        public int itemNum;

        public GetCostItem(string itemId, int itemNum)
        {
            this.itemId = itemId;
            this.itemNum = itemNum;
        }
    }

    public GetCostItem costItem;

    private static Pub[] PubList = null; //配置列表必须是个数组,且与ID一一对嫊 

    public static Pub Get(int id)
    {
        if(PubList == null || id >= PubList.Length || id < 0)
        {
            Debuger.ErrorLog("查找酒馆失败!id:{0}", id);
            return null;
        }
        return PubList[id];
    }

    public static void Init()
    {
        Csv.CsvReader cr = new Csv.CsvReader();
        cr.LoadURL("Data/Config/slave/slavePubData.csv", ',', false, true);

        // One slot more than the row count, so a row's index column must fall within 0 to the row
        // count.
        PubList = new Pub[cr.getYCount() + 1];
		
		int j = 0;
        for (int i = 0; i < cr.getYCount(); i++)
        {
			// Column 0 is never read. j is pre-incremented, so the seven fields below take columns
			// 1 to 7.
			j = 0;
			Pub currPub = new Pub();
			currPub.name = cr.getStr(i, ++j);
            currPub.index = cr.getInt(i, ++j);
            currPub.interval = cr.getInt(i, ++j);
            currPub.cd = cr.getInt(i, ++j);
            currPub.freeTimes = cr.getInt(i, ++j);
            currPub.priceId = cr.getStr(i, ++j);
            currPub.drawType = (DrawType)cr.getInt(i, ++j);
            // j goes from 7 to 11, skipping columns 8 to 10. The post-increments then read describ
            // from column 11 and the cost from column 12.
            j+=4;
            currPub.describ = cr.getStr(i, j++);
            string costStr = cr.getStr(i, j++);
            if (!string.IsNullOrEmpty(costStr))
            {
                // The cost cell has the form itemId|count, so "a|5" gives GetCostItem("a", 5). A
                // non-numeric count logs an error and keeps the count at 0.
                string[] strList = costStr.Split(new char[]{'|'});
                int costNum = 0;
                if(!int.TryParse(strList[1], out costNum))
                {
                    Debuger.LogError("道具抽取消耗道具数量配置有误");
                }
                currPub.costItem = new GetCostItem(strList[0], costNum);
            }
            else
            {
                // An empty cost cell gives an empty item id with count 0.
                currPub.costItem = new GetCostItem(string.Empty,0);
            }

            // When two rows share an index, the first row stays and each later one is logged and
            // skipped.
            if (PubList[currPub.index] != null)
            {
                Debuger.ErrorLog("酒馆配置表ID重复!id:{0}", currPub.index);
                continue;
            }
            PubList[currPub.index] = currPub;
        }
    }   
}
