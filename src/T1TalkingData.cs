/*
 * Forwards player and payment analytics to a Java class on Android, reusing FenroTroSDK's static
 * call helper. The public methods carry the game-facing names, and the private ones hold the Java
 * method names and argument order. Only the account, level, charge request and charge success
 * calls reach Java. The other tracking methods take their arguments and return without a call.
 */
using UnityEngine;

public class T1TalkingData
{

	private const string T1SDK_JAVA_CLASS = "com.bravevan.dallavik.DallavikTalkingData";


    private static void setPlayerAccount(string roleId, string roleName, int type, int level, string serverId)
    {
        // The argument order must match the Java method: role id, name, type, level, server id.
        FenroTroSDK.CallJavaClassStatic(T1SDK_JAVA_CLASS, "setPlayerAccount", roleId, roleName, type, level, serverId);
    }

    private static void setPlayerLevel(int level)
    {
        FenroTroSDK.CallJavaClassStatic(T1SDK_JAVA_CLASS, "setPlayerLevel", level);
    }

    private static void chargeRequestTracking(string orderId, string iapId, double currency, string currencyType, double virtualCurrency, string payType)
    {
        // The two amounts are passed as doubles and the currency type as a text code.
        FenroTroSDK.CallJavaClassStatic(T1SDK_JAVA_CLASS, "chargeRequestTracking", orderId, iapId, currency, currencyType, virtualCurrency, payType);
    }

    private static void chargeSuccess(string orderId)
    {
        // Sent with the order id alone; IOSInAppPurchaseManager.PurchaseTracking calls it once the
        // bought good is found in PaymentConfig.
        FenroTroSDK.CallJavaClassStatic(T1SDK_JAVA_CLASS, "chargeSuccess", orderId);
    }


    /// <summary>
    /// 游戏用户唯一id, 游戏中的name（好像可以留空），游戏中的账号种类， 游戏中用户到达的等级
    /// </summary>
    /// <param name="roleId"></param>
    /// <param name="name"></param>
    /// <param name="type"></param>
    /// <param name="level"></param>
    public static void SetPlayerAccount(string roleId, int type, string name, int level, string serverId)
    {
        // The public signature takes type before name, so the two are swapped here to match the
        // Java order.
        setPlayerAccount(roleId, name, type, level, serverId);
    }

    /// <summary>
    /// 更新用户游戏中的等级
    /// </summary>
    /// <param name="level"></param>
    public static void SetAccountLevel(int level)
    {
        setPlayerLevel(level);
    }

    /// <summary>
    /// 充值请求统计  order-id:唯一性 iap-id :物品的名称 currency 价格 currency-type ：币种 CNY，JPY,KRW,USD,EUR virtual -currency 游戏内的货币
    /// </summary>
    /// <param name="orderId"></param>
    /// <param name="iapId"></param>
    /// <param name="currency"></param>
    /// <param name="currencyType"></param>
    /// <param name="virtualCurrency"></param>
    /// <param name="paymentType"></param>
    public static void ChargeRequireTracking(string orderId, string iapId, double currency, string currencyType, double virtualCurrency, string paymentType)
    {
        chargeRequestTracking(orderId, iapId, currency, currencyType, virtualCurrency, paymentType);
    }

    /// <summary>
    /// 充值成功统计
    /// </summary>
    /// <param name="orderId"></param>
    public static void ChargeSuccessTracking(string orderId)
    {
       chargeSuccess(orderId);
    }

    /// <summary>
    /// 游戏发出游戏奖励统计
    /// </summary>
    /// <param name="virtualCurrencyAmount"></param>
    /// <param name="reason"></param>
    public static void VirtualCurrencyRewardTracking(double virtualCurrencyAmount, string reason)
    {

    }

    /// <summary>
    /// 玩家购买游戏中的物品的统计 ， item（购买物品名称） ， number（购买物品的数量） price（物品的价格）
    /// </summary>
    /// <param name="item"></param>
    /// <param name="number"></param>
    /// <param name="price"></param>
    public static void PurchaseGoodsTracking(string item, int number, double price)
    {

    }

    /// <summary>
    /// 玩家使用了游戏中的物品统计
    /// </summary>
    /// <param name="item"></param>
    /// <param name="number"></param>
    public static void UsedItem(string item, int number)
    {

    }

    /// <summary>
    /// 阶段性的游戏章节统计  mission_id 章节名称
    /// </summary>
    /// <param name="missionId"></param>
    public static void OnMissionStart(string missionId)
    {

    }

    /// <summary>
    /// 阶段性的游戏章节统计 通关统计
    /// </summary>
    /// <param name="missionId"></param>
    public static void OnMissionCompleted(string missionId)
    {

    }

    /// <summary>
    /// 阶段性的游戏章节统计 失败统计
    /// </summary>
    /// <param name="missionId"></param>
    /// <param name="cause"></param>
    public static void OnMissonFailed(string missionId, string cause)
    {

    }
	
}
