/*
 * Base class for soul sub-pages. init fetches the shared agent once and calls the implInit hook.
 * setActive runs the onEnterPage hook and registers the page with the agent before showing it.
 * init must run first, because setActive uses the agent.
 */
using UnityEngine;

public class SoulPage : MonoBehaviour
{
    //代理
    protected SoulAgent m_SoulAgent;

    //初始化管理器
    private bool m_hasInit = false;

    #region 分页基础
    //设置界面可视状态
    public void setActive(bool isActive)
    {
        if (isActive)
        {
            onEnterPage();
            // The enter hook runs while the object is still inactive, before SetActive shows it.
            m_SoulAgent.currentGuildPage = this;
        }
        gameObject.SetActive(isActive);
    }
    #endregion

    #region 基本处理
    public void init()
    {
        // The guard makes repeated init calls harmless, so implInit runs only once per page.
        if (!m_hasInit)
        {
            if (NGUIManager.instance != null)
            {
                m_SoulAgent = NGUIManager.instance.soulAgent;
            }
            implInit();
            m_hasInit = true;
        }
    }

    //刷新界面
    public virtual void refleshDisplay(System.Object parameter)
    {
    }
    #endregion

    #region 模版
    //处理进入页面事件
    protected virtual void onEnterPage()
    {
    }
    #endregion

    #region 实现方法
    //初始管理器
    protected virtual void implInit()
    {
    }
    #endregion
}
