/*
 * Plain data holder for SDK user id, session, device id, platform and channels.
 */
using UnityEngine;
using NtUniSdk.Unity3d;

public class UniSdkUserInfo
{
	public UniSdkUserInfo ()
	{

	}
	public string sdkUid;
	public string session;
	public string deviceId;
	public string platform;
	public string channel;
	public string app_channel;
}
