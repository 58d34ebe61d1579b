/*
 * Describes one purchasable shop item and keeps every known item in a static dictionary keyed by
 * id; in the shown code, PaymentOrderAgent clears and refills that dictionary from the server's
 * shop list.
 */
using System.Collections.Generic;

public class PaymentConfig
{
    public int id;
    public string name;
    public string picture;
    public string description1;
    public string description2;
    public float costMoney;
    public int num;
    public int rewardNum;
    public int gainDays;
    public int everyDayGainNum;
    public int emailGainNum;
    public string skuNO;  //ios
    public string googleNo; //android id
    public string moneyNotation;//"CNY/USD"
    public int limitCount;
    public int payType;
    public int payCycle;

    public string lenovoOpenChannelPID;
    public string coolpadSdkChannelPID;
    public string yixinChannelPID;
    public string appChinaPID;

    public static Dictionary<int, PaymentConfig> m_list = new Dictionary<int, PaymentConfig>();
    /// <summary>
    /// Returns null instead of throwing when the id is absent, so callers must check before reading
    /// fields.
    /// </summary>
    public static PaymentConfig Get(int id)
    {
        PaymentConfig info = null;
        if (m_list.TryGetValue(id, out info))
        {
            return info;
        }
        else
        {
            return null;
        }
    }
}
