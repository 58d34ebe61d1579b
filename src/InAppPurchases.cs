/*
 * Draws a debug screen of large IMGUI buttons that drive iOSAppPurchases. The buttons load the
 * store with every product id, verify the last purchase against the sandbox server, restore
 * purchases or buy one product. Awake first creates the logger, the console and both purchase
 * singletons.
 */
using UnityEngine;
using System.Text;

public class InAppPurchases : MonoBehaviour
{

    public const string APPLE_VERIFICATION_SERVER = "https://buy.itunes.apple.com/verifyReceipt";
    public const string SANDBOX_VERIFICATION_SERVER = "https://sandbox.itunes.apple.com/verifyReceipt";
    private string[] item = {"com.zenvalor.dallavik.gem1980", "com.zenvalor.dallavik.gem300", "com.zenvalor.dallavik.gem3280", "com.zenvalor.dallavik.gem60",
                            "com.zenvalor.dallavik.gem6480", "com.zenvalor.dallavik.gem680", "com.zenvalor.dallavik.gem980", "com.zenvalor.dallavik.card3",
                            "com.zenvalor.dallavik.card01", "com.zenvalor.dallavik.card02", "com.zenvalor.dallavik.gem600"};

    void Awake() {
        Singleton<Logger>.CreateInstance();
        Singleton<ConsoleSelf>.CreateInstance();
        SingletonMonoBehaviour<IOSInAppPurchaseManager>.CreateInstance();
        SingletonMonoBehaviour<ISN_Security>.CreateInstance();
    }

    bool Button(string name) {
        return GUILayout.Button(name, GUILayout.Width(300), GUILayout.Height(100));
    }

    void OnGUI() {
        if (Button("LoadStore")) {
            StringBuilder sb = new StringBuilder();
            // Joins all ids with commas and no trailing comma; the array must hold at least one
            // id.
            for (int i = 0; i < item.Length - 1; i++) {
                sb.Append(item[i]);
                sb.Append(",");
            }
            sb.Append(item[item.Length - 1]);
            iOSAppPurchases.loadStore(sb.ToString());
        }
        if (Button("verify purchase")) {
            // From this screen, verification always goes to the sandbox URL.
            iOSAppPurchases.verifyLastPurchase(SANDBOX_VERIFICATION_SERVER);
        }
        if (Button("restorePurchases")) {
            iOSAppPurchases.restorePurchases();
        }

        // One buy button per product id, each passing its own id.
        for (int i = 0; i < item.Length; i++) {
            if (Button(item[i])) {
                iOSAppPurchases.buyProduct(item[i]);
            }
        }
    }
}
