/// <summary>
/// Device class of this machine, from its memory (Meminfo): a high device (2 GB or more) shows
/// the extra effects and keeps more panels; UI prefabs of a level are preloaded only on it. A
/// device whose memory cannot be read counts as low.
/// </summary>
public static class DeviceType
{
    public const ulong HighMemory = 2048ul * 1024 * 1024;

    static bool isInit = false;
    static bool mIsHight = false;

    static void Init()
    {
        if (isInit)
        {
            return;
        }
        isInit = true;
        mIsHight = Meminfo.memtotal >= HighMemory;
    }

    public static bool isHight
    {
        get { Init(); return mIsHight; }
    }

    public static bool isPreLoadUI
    {
        get { return isHight; }
    }
}
