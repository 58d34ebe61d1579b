/*
 * Panel that shows the entry groups. InitImp rebuilds the agent's data when the panel is
 * initialised. Each UpdatePanel refreshes unlock state and re-initialises every type view from
 * that data.
 */
using System.Collections.Generic;

public class UIToStrongerPanel : UIPanelBase
{
    public UIToStrongerType[] m_uiToStrongerTypeList;

    private List<UIToStrongerAgent.ToStrongerData> m_toStrongerDataList;
  
    protected override void InitImp(MainThread thread, object parms)
    {
        shouldHideMainCam = false;
        NGUIManager.instance.toStrongerAgent.Init();
    }

    public override void UpdatePanel(object parms)
    {
        if (m_uiToStrongerTypeList == null || m_uiToStrongerTypeList.Length == 0)
        {
            Debuger.LogError("我要变强：没有列表UI资源");
            return;
        }
        for (int i = 0; i < m_uiToStrongerTypeList.Length; ++i)
        {            
            // Each view finds its group by its own m_type. A view whose type has no group logs an
            // error and keeps whatever it showed before.
            UIToStrongerAgent.ToStrongerData data = NGUIManager.instance.toStrongerAgent.GetData(m_uiToStrongerTypeList[i].m_type);
            if (data == null)
            {
                Debuger.LogError("没找到类型：" + m_uiToStrongerTypeList[i].m_type);
                continue;
            }
            data.RefreshItemState();
            m_uiToStrongerTypeList[i].Init(data.m_itemList);
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
