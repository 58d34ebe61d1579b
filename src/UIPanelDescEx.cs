/*
 * Shows a title and description popup. Either static Open builds a Cxt and asks NGUIManager to
 * show this panel with it. UpdatePanel then receives that Cxt, puts its desc into desText and
 * resets the scroll view. The shade and the close button both close the panel.
 */
using UnityEngine;

public class UIPanelDescEx : UIPanelBase
{

	public UIButton button_shade;
	public UIButton button_close;
	public JALVIVO.NGUISymbolText desText;
    public UIScrollView m_scrollView;


    public class Cxt
    {
        public string title;
        public string desc;
    }
    private Cxt cxt;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        isCanActiveLast = false;
        EventDelegate.Add(button_shade.onClick, ClosePanel);
		EventDelegate.Add(button_close.onClick, ClosePanel);
		shouldHideMainCam = false;
    }

    public override void OnOpenAniEnd()
    {
        desText.Reset();
    }

    protected override void OnDispose()
    {

    }
    #region 对外静态开函数
    public static void Open(RuleState state)
    {
        Cxt cxt = new Cxt();

        RulesDesData rulesDesData = new RulesDesData();
        // The rule is looked up by the enum's integer value as a string. For example, a state with
        // value 3 reads rule "3".
        rulesDesData = RulesDesData.GetRuleInfo(((int)state).ToString());

        cxt.title = rulesDesData.m_name;
        cxt.desc = rulesDesData.m_des;

        NGUIManager.instance.ShowPanel("UIPanelDescEx", cxt);
    }
    public static void Open(string name, string str) 
    {
        Cxt cxt = new Cxt();

        cxt.title = name;
        cxt.desc = str;

        NGUIManager.instance.ShowPanel("UIPanelDescEx", cxt);
    }
    #endregion

    public override void UpdatePanel(object parms)
    {
        
        // parms must be a Cxt. Only desc is displayed here, and ResetPosition runs for every new
        // text.
        cxt = (Cxt)parms;
		if (desText != null) {
			desText.Text = cxt.desc;
		}
        if (m_scrollView != null)
        {
            m_scrollView.ResetPosition();
        }
    }

}
