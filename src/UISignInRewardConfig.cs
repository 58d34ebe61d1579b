/*
 * Loads the sign-in reward table once into a static list. It then returns the rows for a given
 * month in file order, and the panel indexes that list by day.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISignInRewardConfig
{
    #region property && field

    public static List<MonthSignInData> signInList = new List<MonthSignInData>();
    public class MonthSignInData
    {
        public int month;
        public int signInNum;
        public int itemType;
        public string itemId;
        public int itemNum;
        public string des;
        public int doubleVipLevel;
    }

    #endregion

    /// <summary>
    /// Each call appends to the static list, so calling it twice holds every row twice.
    /// </summary>
    public static void Init()
    {
        Csv.CsvReader csvReader = new Csv.CsvReader();

        csvReader.LoadURL("Data/Config/SignInConfig.csv", ',', false, true);

        for (int i = 0; i < csvReader.getYCount(); i++)
        {
            // Column 0 is skipped. Columns 1 to 7 hold month, signInNum, itemType, itemId,
            // itemNum, des and doubleVipLevel in that order.
            int colTemp = 1;
            MonthSignInData signInData= new MonthSignInData();
            signInData.month = csvReader.getInt(i, colTemp++);
            signInData.signInNum = csvReader.getInt(i, colTemp++);
            signInData.itemType = csvReader.getInt(i, colTemp++);
            signInData.itemId = csvReader.getStr(i, colTemp++);
            signInData.itemNum = csvReader.getInt(i, colTemp++);
            signInData.des = csvReader.getStr(i, colTemp++);
            signInData.doubleVipLevel = csvReader.getInt(i, colTemp++);

            signInList.Add(signInData);
        }
    }

    /// <summary>
    /// Rows keep CSV order, so the panel's day index i maps to the i-th row of that month, and
    /// signInNum plays no part. No match gives an empty list.
    /// </summary>
    public static List<MonthSignInData>  GetSignInListByMonth(int month)
    {
        List<MonthSignInData> monthSignInList = new List<MonthSignInData>(32);
        for (int i = 0; i < signInList.Count; i++)
        {
            if (signInList[i].month == month)
            {
                monthSignInList.Add(signInList[i]);
            }
        }

        return monthSignInList;
    }

}
