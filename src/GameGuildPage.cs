/*
 * A base component for guild sub-pages that opens and closes with a small panel animation and
 * offers virtual hooks to subclasses. init binds the close button and stores the shared guild
 * agent once. setActive(true) runs onEnterPage, records the page as the agent's current page,
 * shows it and plays the open animation. Closing through setActive(false) or the close button sets
 * a flag, plays the close animation and leaves the hiding to a callback given to OneHandle.Do. The
 * close-button route also calls OnClickClose.
 */
using UnityEngine;

public class GameGuildPage : MonoBehaviour
{
    public UIButton m_btnClose;

    protected GameGuildAgent m_GameGuildAgent;
    bool m_hasInit = false;

        /// <summary>
        /// Set when a close starts and cleared only in DelayClosePage; while it is true, setActive
        /// and ClosePage return at once, so opens or closes during the close animation are dropped.
        /// </summary>
        bool closing = false;
    public void setActive(bool isActive)
    {
        if (closing)
            return;
        if (isActive)
        {
            onEnterPage();

                // The agent is only assigned in init when NGUIManager.instance exists, so init
                // must have run first.
                m_GameGuildAgent.currentGuildPage = this;
            gameObject.SetActive(true);

            NGUIManager.PlayOpenAni(gameObject, "panel_ani_small_open");
        }
        else
        {
            closing = true;
            NGUIManager.PlayOpenAni(gameObject, "panel_ani_small_close");
            // Hiding happens in this callback, not here, so the object stays active while the
            // close animation plays.
            OneHandle.Do(gameObject, (p) =>
            {
                DelayClosePage();

            });
        }
    }

	public void init()
    {
        if (!m_hasInit)
        {
            if (NGUIManager.instance != null)
            {
                m_GameGuildAgent = NGUIManager.instance.gameGuildAgent;
            }
            if (m_btnClose != null)
            {
                EventDelegate.Set(m_btnClose.onClick, ClosePage);
            }
            implInit();
            m_hasInit = true;
        }
    }

    public virtual void refleshDisplay(object parameter)
    {

    }
    /// <summary>
    /// 进入页面时执行
    /// </summary>
    protected virtual void onEnterPage()
    {
        
    }

        protected virtual void OnClosePage()
        {

        }

    protected virtual void OnClickClose()
    {

    }

    protected virtual void implInit()
    {
    }

    /// <summary>
    /// Unlike setActive(false), the deferred step here also runs OnClickClose after the page is
    /// hidden.
    /// </summary>
    public void ClosePage()
    {
        if (closing)
            return;
        closing = true;
        NGUIManager.PlayOpenAni(gameObject, "panel_ani_small_close");

        OneHandle.Do(gameObject, (p1) =>
        {
            DelayClosePanel();
        });
    }

    public void DelayClosePanel()
    {
        DelayClosePage();
        OnClickClose();
    }

    public void DelayClosePage()
    {
		        // Cleared before hiding so the page can be opened again; OnClosePage runs after
		        // deactivation.
		        closing = false;

        gameObject.SetActive(false);

            OnClosePage();


    }
}
