/*
 * Sends local notification and toast requests to methods on the current Android activity.
 * NotificationManager adds a fixed default id and passes each call to the wrapper class. The
 * wrapper turns every numeric argument into a string and invokes the named activity method on the
 * UI thread. On any platform other than Android the calls do nothing.
 */
using UnityEngine;

public class RendanexAndroidNotification
{
	public RendanexAndroidNotification()
	{
	}

	public static void ScheduleLocalNotification(string title, string message, string ticker, int hour, int minute, int id)
	{
		CallAndroid("ScheduleLocalNotification", new object[]{title,message,ticker,hour.ToString(),minute.ToString(),id.ToString()});
	}
	
	public static void CancelLocalNotification(int id)
	{
		CallAndroid("CancelScheduleNotification", new object[]{id.ToString()});
	}

	public static void ShowToastNotification(string text, int duration)
	{
		CallAndroid("ShowToastNotification", new object[]{text, duration.ToString()});
	}

	private static void CallAndroid(string methodName, params object[] args)
	{	
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
		// Only the lookup and the posting of the runnable are inside this try. An exception thrown
		// later inside the runnable, on the UI thread, is not caught here, while exceptions from
		// the lookup or posting are logged as warnings and swallowed.
		try
        {
			var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			var context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			// run on ui thread
			context.Call("runOnUiThread", new AndroidJavaRunnable(()=>
			                                                      {
				context.Call(methodName, args);
			}));
			
		}
		catch (System.Exception e)
		{
			Debuger.LogWarning(e.Message);
		}
	}
}

public class NotificationManager {
    public NotificationManager()
	{
	}
	
	public static void Schedule (string tile, string msg, string ticker, int hour, int minute, int id = 9527)
	{
		RendanexAndroidNotification.ScheduleLocalNotification(tile, msg,ticker, hour, minute, id);
	}
	
	public static void CancelSchedule(int id = 9527)
	{
		RendanexAndroidNotification.CancelLocalNotification(id);
	}
	
	public static void RegisterLocalNotification()
	{
	}
}
