/*
 * Swaps or stacks a material on the role while a buff lasts. OnEffect parses "material|mode" and
 * loads the material. The callback applies it through the render manager, and OnExit reverts it
 * only if it was applied.
 */
using UnityEngine;

public class BuffchangeMat : BuffEffect
{
    public const string NAME = "改材质";
    Material m_mat;
    bool m_isAdd;
    bool m_play;
    public BuffchangeMat() { }
    public override void OnEffect()
    {
        m_paras = m_effectPrototype.effectPara.Split('|'); //改成配置Res目录下的材料名称
        m_isAdd = false;
        m_play = false;

        if (m_paras.Length != 2)
        {
            LogParaError();
            return;
        }

        int n;
        if (int.TryParse(m_paras[1], out n)) //是否材质叠加
        {
            // Mode 1 stacks the material; any other or unparsable value leaves m_isAdd false.
            m_isAdd = n == 1 ? true : false;
        }

        PackTool.AssetsLoad.LoadMaterail(m_paras[0], LoadEnd, m_paras[0]);
    }

    void LoadEnd(Material mat, object p)
    {
        if (mat == null)
        {
            LogParaError();
            Debuger.LogError("状态效果找不到材质:" + (string)p);
            return;
        }
        if (m_isBuffActive == false)
        {
            return;
        }

        m_mat = mat;
        // The render manager's result decides whether OnExit reverts anything.
        m_play = m_role.m_roleModel.m_renderManage.ChangeMaterial(true, m_isAdd, m_mat);
    }

    public override void OnExit()
    {
        if (m_play) //加载的过程中死掉状态也会删除
        {
            m_role.m_roleModel.m_renderManage.ChangeMaterial(false, m_isAdd, m_mat);
        }
    }
}
