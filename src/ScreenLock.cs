/// <summary>
/// Keeps the screen awake while this component is enabled, and returns the sleep timeout to the
/// system setting when disabled.
/// </summary>
public class ScreenLock : SingletonMonoBehaviour<ScreenLock>
{
    void OnEnable()
    {
        NeverSleep();
    }

    void OnDisable()
    {
        SystemSetting();
    }

    public void NeverSleep()
    {
        UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
    }

    public void SystemSetting()
    {
        UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.SystemSetting;
    }
}
