/*
 * Shows one subtitle line of the form "talker : content" in a label, then hands the object to
 * ObjectPool.Destroy after the display time. The static s_curHudMoviePlot points at the most
 * recently awakened instance and is cleared when that object is destroyed.
 */
using UnityEngine;

public class HUDMoviePlot : MonoBehaviour
{

    /// <summary>
    /// Set in Awake and cleared in OnDestroy.
    /// </summary>
    public static HUDMoviePlot s_curHudMoviePlot = null;

    public UILabel label;

    PlotPhase curPhase;
    TalkTable.TalkInfo curInfo;

    GameObject m_go;
    float m_curShowTime = 2f;

    string m_curTalker = string.Empty;
    string m_curContent = string.Empty;

    void OnDestroy()
    {
        s_curHudMoviePlot = null;
    }

    void Awake()
    {
        s_curHudMoviePlot = this.GetComponent<HUDMoviePlot>();
        m_go = gameObject;
        m_curShowTime = 2f;
    }

    public void SetData(TalkTable.TalkInfo info)
    {
        if (info == null)
            return;

        this.curInfo = info;
        ShowContent(info.name, info.content);
    }

    public void ShowContent(string talker, string content, float showTime = 2f)
    {
        m_go.SetActive(true);
        // Cancelling before scheduling restarts the timer on every call. For example, a second 2 s
        // line shown 1.5 s after the first hides at 3.5 s, not at 2 s.
        CancelInvoke("Hide");
        Invoke("Hide", showTime);

        this.curPhase = PlotPhase.init;
        this.m_curShowTime = showTime;
        m_curTalker = talker;
        m_curContent = content;
        // The talker is wrapped in NGUI colour markup, and the whole line is passed through
        // GetCGText before display.
        string text = string.Format("[3caff1]{0} : [-]{1}", talker, content);
        label.text = ComLanguage.instance.GetCGText(text);
    }

    public void Hide()
    {
        ObjectPool.Destroy(this.m_go);
    }
    public enum PlotPhase
    {
        none,
        init,
        playing,
        end
    }
}
