using System;
using System.Collections;
using UnityEngine;
using LitJson;
using PackTool;

/// <summary>
/// The store rating prompt: checks the game's page in the app store (the lookup address is
/// LMRateCfg "lookupUrl", with {0} for the bundle id), and opens the page when the store has this
/// very app at this version; otherwise the failure is reported (OnRateFailed).
/// The lookup answers {resultCount, results:[{bundleId, version, trackViewUrl}]}.
/// </summary>
public class LMRate
{
    public enum RateError
    {
        AppNotFoundOnAppStore,
        BundleIdDoesNotMatchAppStore,
        NetworkError,
        NotTheLastVersion,
    }

    static LMRate s_instance;

    public static LMRate Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new LMRate();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Called once the store page is opened.
    /// </summary>
    public event Func<bool> OnOpenRatePage;

    public event Action<RateError> OnRateFailed;

    public void ReadyForOpenRatePage(Func<bool> onOpen, Action<RateError> onFail)
    {
        OnOpenRatePage += onOpen;
        OnRateFailed += onFail;
        MainThread.instance.StartCoroutine(CheckStore());
    }

    IEnumerator CheckStore()
    {
        string lookup = LMRateCfg.Get("lookupUrl");
        if (string.IsNullOrEmpty(lookup))
        {
            Fail(RateError.NetworkError);
            yield break;
        }
        string bundleId = ProgramConfig.Default.bundleIdentifier;
        WWW www = new WWW(string.Format(lookup, bundleId));
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Fail(RateError.NetworkError);
            yield break;
        }
        JsonData result;
        try
        {
            JsonData answer = JsonMapper.ToObject(www.text);
            if ((int)answer["resultCount"] == 0)
            {
                Fail(RateError.AppNotFoundOnAppStore);
                yield break;
            }
            result = answer["results"][0];
        }
        catch (Exception)
        {
            Fail(RateError.NetworkError);
            yield break;
        }
        if ((string)result["bundleId"] != bundleId)
        {
            Fail(RateError.BundleIdDoesNotMatchAppStore);
            yield break;
        }
        if ((string)result["version"] != ProgramConfig.Default.version)
        {
            Fail(RateError.NotTheLastVersion);
            yield break;
        }
        Application.OpenURL((string)result["trackViewUrl"]);
        if (OnOpenRatePage != null)
        {
            OnOpenRatePage();
        }
    }

    void Fail(RateError error)
    {
        if (OnRateFailed != null)
        {
            OnRateFailed(error);
        }
    }
}
