/*
 * Keeps two UIObjectLocalizeData slots, one per language index, recording this GameObject's
 * transform and active state. Awake and each enable apply the slot for
 * ComLanguage.instance.UseLanguage. The array is built from the current state on first use when
 * none was serialized.
 */
using UnityEngine;
/// <summary>
/// UI GameObject语言包
/// </summary>
public class UIObjectLocalize : UILocalizeInfterface
{
    public UIObjectLocalizeData[] m_localizations;

    public void DetectInitForEditor()
    {
        if (m_localizations == null)
        {
            InitLocalizeData();
        }
    }

    /// <summary>
    /// 初始化本地数据
    /// </summary>
    public void InitLocalizeData()
    {
        // Both slots are captured from the same current state, so they start identical until one
        // is edited and saved through SaveLocalizeLanuage.
        m_localizations = new UIObjectLocalizeData[2];
        for (int i = 0; i < 2; i++)
        {
            m_localizations[i] = new UIObjectLocalizeData();
            m_localizations[i].InitData(i, this.transform);
        }
    }

    public override void SetLocalizeLanuage(int lanuage)
    {
        if (m_localizations == null)
        {
            InitLocalizeData();
        }

        // Language indices at or past the array length, such as 2 with the default two slots, are
        // ignored.
        if (lanuage >= m_localizations.Length)
        {
            return;
        }

        //获得语言类型
        UIObjectLocalizeData data = m_localizations[lanuage];

        data.SetData();
    }

    public override void SaveLocalizeLanuage(int lanuage)
    {
        if (m_localizations == null)
        {
            InitLocalizeData();
        }

        if (lanuage >= m_localizations.Length)
        {
            return;
        }

        //获得语言类型
        UIObjectLocalizeData data = m_localizations[lanuage];

        data.SaveData();
    }

    public override void OnLocalize()
    {
        //翻译位置
        SetLocalizeLanuage((int)ComLanguage.instance.UseLanguage);
    }

    /// <summary>
    /// Awake sets m_started before the first OnEnable, so every activation, the first one included,
    /// reapplies the current language.
    /// </summary>
    void OnEnable()
    {
        if (m_started) OnLocalize();
    }

    bool m_started = false;

    void Awake()
    {
        m_started = true;
        OnLocalize();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
