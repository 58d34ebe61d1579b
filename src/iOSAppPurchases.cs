/*
 * Static store calls used by the InAppPurchases screen; each returns without acting, and
 * ISN_InAppSettingState returns false.
 */
using UnityEngine;

public class iOSAppPurchases
{
    public static void loadStore(string ids)
    {

    }

    public static void buyProduct(string id)
    {

    }

    public static void restorePurchases()
    {

    }

    public static void verifyLastPurchase(string url)
    {

    }

    public static bool ISN_InAppSettingState()
    {
        return false;
    }
}
