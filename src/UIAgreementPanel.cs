using UnityEngine;

/// <summary>
/// Paged agreement viewer: shows the user agreement or privacy policy one page at a time, and on
/// first show forces the player to accept or quit.
/// </summary>
public class UIAgreementPanel : UIPanelBase
{
    enum ContentType
    {
        UseraAgreement,
        PrivacyPolicy,
    }
    public JALVIVO.NGUISymbolText mNGUISymbolText;//文章內容
    public UILabel m_currentPageLabel;//当前页
    public UILabel m_allPageLabel;//总页数
    public UIButton m_leftBtn;//上一页
    public UIButton m_rightBtn;//下一页
    public UIScrollView m_scroll;//滑动容器

    public UIButton m_acceceBtn;//同意协议
    public UIButton m_refusedBtn;//拒绝协议

    ContentType m_type;//内容类型
    int m_currentPage = 1;//当前页数(默认为1)

    public static int statetype = 0;

    protected override void InitImp(MainThread thread, object parms)
    {
        this.mainThread = thread;
        EventDelegate.Add(this.m_leftBtn.onClick, () =>
        {
            // Going back from page 1 wraps to the last page of the current content.
            if (m_currentPage == 1)
            {
                m_currentPage = (m_type == ContentType.UseraAgreement) ? AgreementData.m_allPage : AgreementData.m_allPrivacyPage;
            }
            else
            {
                m_currentPage -= 1;
            }
            UpPage();
            ShowContent();

        });
        EventDelegate.Add(this.m_rightBtn.onClick, () =>
        {
            // Going forward past the last page of the current content wraps to page 1.
            int maxCount = 0;
            if (m_type == ContentType.UseraAgreement)
            {
                maxCount = AgreementData.m_allPage;
            }
            else
            {
                maxCount = AgreementData.m_allPrivacyPage;
            }
            if (m_currentPage == maxCount)
            {
                m_currentPage = 1;
            }
            else
            {
                m_currentPage += 1;
            }
            UpPage();
            ShowContent();
        });
        EventDelegate.Add(this.m_acceceBtn.onClick, () =>
        {
            // Accepting records state 1, clears the first-show flag so later opens show only the
            // close button, and stores the current edition id under "ResourcesPackId".
            ClosePanel();
            statetype = 1;
            MainThread.instance.isFirstShowAgreement = false;
            PlayerPrefs.SetString("ResourcesPackId", AgreementData.m_nowEditionId);
        });
        EventDelegate.Add(this.m_refusedBtn.onClick, () =>
        {
            // Refusing the agreement quits the game; there is no way to play without accepting.
            MainThread.Quit();
        });
        this.shouldHideMainCam = false;
    }

    protected override void OnDispose()
    {
        
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    /// <summary>
    /// Every open starts on page 1 of the user agreement, whatever was shown last time.
    /// </summary>
    public override void UpdatePanel(object parms)
    {
        this.m_scroll.ResetPosition();
        m_currentPage = 1;
        m_type = ContentType.UseraAgreement;
        isShowBtn();
        UpDown();
    }

    //界面页数显示
    void UpPage()
    {
        m_currentPageLabel.text = m_currentPage.ToString();
    }

    //显示内容
    void ShowContent()
    {
        mNGUISymbolText.Text = (m_type == ContentType.UseraAgreement) ? AgreementData.ReExplain(m_currentPage) : AgreementData.RePrivacyExplain(m_currentPage);
        this.m_scroll.ResetPosition();
    }

    //更新总页数
    void UpPageAll()
    {
        // The total label shows the current content's page count, e.g. "/5".
        m_allPageLabel.text = (string.Format("/{0}", (m_type == ContentType.UseraAgreement) ? AgreementData.m_allPage : AgreementData.m_allPrivacyPage));
    }

    //从新设置
    void SetState()
    {

    }

    //更新状态
    void UpDown()
    {
        this.m_scroll.ResetPosition();
        m_currentPage = 1;
        UpPageAll();
        UpPage();
        ShowContent();
    }

    /// <summary>
    /// Tab callback: index 0 selects the user agreement and any other index the privacy policy,
    /// then restarts at page 1.
    /// </summary>
    void UpDown(UIItemEx item, int idx)
    {
        this.m_scroll.ResetPosition();

        m_type = (idx == 0) ? ContentType.UseraAgreement : ContentType.PrivacyPolicy;
        m_currentPage = 1;
        UpPageAll();
        UpPage();
        ShowContent();
    }

    /// <summary>
    /// On first show only accept and refuse are offered, so the panel cannot be dismissed without a
    /// choice.
    /// </summary>
    void isShowBtn()
    {
        if (MainThread.instance.isFirstShowAgreement)
        {
            m_refusedBtn.gameObject.SetActive(true);
            m_acceceBtn.gameObject.SetActive(true);
            closeButton.gameObject.SetActive(false);
        }
        else
        {
            m_refusedBtn.gameObject.SetActive(false);
            m_acceceBtn.gameObject.SetActive(false);
            closeButton.gameObject.SetActive(true);
        }
    }

}
