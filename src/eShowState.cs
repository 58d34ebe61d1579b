
/// <summary>
/// On/off value of a stored setting (SysSettingLoader.MusicOpen/SoundOpen hold it as an int).
/// </summary>
public enum eShowState
{
    NO = 0,
    YES = 1,
}
