/*
 * Adds the FB activity entry to the main city agent through three callbacks. Both show checks read
 * FenroTroSDK state and ignore their isFirst argument, and a click opens the SDK's Facebook
 * action. The entry only gets these callbacks once this constructor has run.
 */
using UnityEngine;

public class FacebookAgent
{
    public FacebookAgent()
    {
        MainThread.instance.nguiManager.mainCityAgent.AddCheckShowCallback(SystemManager.SystemEnum.FBActivity, IsHasFBActivity);
        MainThread.instance.nguiManager.mainCityAgent.AddClickCallback(SystemManager.SystemEnum.FBActivity, OpenFBActivityPanel);
        MainThread.instance.nguiManager.mainCityAgent.SetCheckShowFlag(SystemManager.SystemEnum.FBActivity, ShowFBActivityFlag);
    }

    void OpenFBActivityPanel()
    {
        FenroTroSDK.ShowFacebookAction();
    }

    bool IsHasFBActivity(bool isFirst)
    {
        return FenroTroSDK.IsFacebookActionOpen;
    }
                                                                         
    bool ShowFBActivityFlag(bool isFirst)
    {
        if (FenroTroSDK.Instance.hasFBAction)
            return true;
        return false;
    }
}
