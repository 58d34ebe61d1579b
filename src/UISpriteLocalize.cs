/*
 * Same two-slot language switching as UIObjectLocalize, but each UISpriteLocalizeData slot also
 * stores the sprite name, colour, pivot, size and depth of this GameObject's UISprite. The slot
 * for ComLanguage.instance.UseLanguage is applied in Awake and on each enable. When no slots
 * exist, they are created from the current state.
 */
using UnityEngine;
/// <summary>
/// UI GameObject语言包
/// </summary>
public class UISpriteLocalize : UILocalizeInfterface
{
    private UISprite _sprite;
    public UISprite SpriteUI
    {
        get
        {
            // Looked up once and cached. If the GameObject has no UISprite this stays null, and
            // the slots then save and restore only the transform.
            if (_sprite == null)
            {
                _sprite = base.GetComponent<UISprite>();
            }
            return _sprite;
        }
    }
    public UISpriteLocalizeData[] m_localizations;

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
        m_localizations = new UISpriteLocalizeData[2];
        for (int i = 0; i < 2; i++)
        {
            m_localizations[i] = new UISpriteLocalizeData();
            // Every slot receives the same transform and sprite and records them as they are now.
            m_localizations[i].InitData(i, this.transform, SpriteUI);
        }
    }

    public override void SetLocalizeLanuage(int lanuage)
    {
        if (m_localizations == null)
        {
            InitLocalizeData();
        }

        // An index at or past the slot count is ignored.
        if (lanuage >= m_localizations.Length)
        {
            return;
        }

        //获得语言类型
        UISpriteLocalizeData data = m_localizations[lanuage];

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
        UISpriteLocalizeData data = m_localizations[lanuage];

        data.SaveData();
    }

    public override void OnLocalize()
    {
        //翻译位置
        SetLocalizeLanuage((int)ComLanguage.instance.UseLanguage);
    }

    /// <summary>
    /// m_started is already true at the first OnEnable, so each activation reapplies the current
    /// slot.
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
