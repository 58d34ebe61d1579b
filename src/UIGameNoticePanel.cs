/*
 * A notice panel whose text is set by UpdatePanel or SetNoticeText. It registers with the main
 * thread's UIGameNoticeAgent in InitImp and unregisters on dispose or on Enter. Both enter buttons
 * call Enter, which closes the panel only after EnableEnter(true).
 */
using UnityEngine;

public class UIGameNoticePanel : UIPanelBase {

    private UIGameNoticeAgent GNAgent;
    public JALVIVO.NGUISymbolText noticeText;
    public UIButton button_Enter;
    public UIButton button_Enter2;
    bool enableEnter;
    void Start () {
	
	}


    protected override void InitImp(MainThread thread, object parms)
    {
        // Entry starts disabled on every init, so button clicks are ignored until
        // EnableEnter(true) is called.
        enableEnter = false;
        mainThread = thread;
        GNAgent= mainThread.nguiManager.gameNoticeAgent;
        GNAgent.InitPanel(this);
        button_Enter.onClick.Add(new EventDelegate(Enter));
        button_Enter2.onClick.Add(new EventDelegate(Enter));
    }
    public override void UpdatePanel(object parms)
    {
        // parms is cast directly to string, so it must be a string or null.
        noticeText.Text = (string)parms;
    }
    public void EnableEnter(bool enableEnter)
    {
        this.enableEnter = enableEnter;

    }
    protected override void OnDispose()
    {
        GNAgent.InitPanel(null);
    }
    public void SetNoticeText(string text)
    {
        noticeText.Text = text;
    }
    public void Enter()
    {
        if (!enableEnter)
        {
            return;
        }
        // Unregisters from the agent before closing the panel.
        GNAgent.InitPanel(null);
        ClosePanel();
    }
    void Update () {
	
	}
}
