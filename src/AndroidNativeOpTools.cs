/*
 * Shows or hides the Android system UI by calling a static Java method with the given flag; each
 * call opens an AndroidJavaClass handle that the using block disposes right after the call.
 */
using UnityEngine;

public class AndroidNativeOpTools
{
    public AndroidNativeOpTools()
    {
	}
	
	public static void HideAndShowSystemUI(bool is_show) {
		callRawSdkApi("com.zenvalor.dallavik.DallavikActivity", "HideAndShowSystemUI", new object[] {is_show});
    }
    
    
    // call any static java method.
    private static void callRawSdkApi (string className, string apiName, params object[] args)
    {
        	using (AndroidJavaClass jc = new AndroidJavaClass (className))
        	{
        	     	jc.CallStatic(apiName, args);
        	}
    }
}
