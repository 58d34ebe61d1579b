/*
 * Sets up a main-city function NPC once its model has loaded. It puts the NPC on a non-colliding
 * layer, builds its overhead name from the prototype and the city NPC config, and attaches a
 * CityNpcController fed with that config and the model's transform.
 */
using UnityEngine;


/// <summary>
/// 主城功能行为NPC
/// </summary>
public class CityModuleNpc : BaseDecorate
{
    private CityNpcConfig.CityNpcData m_cityNpcData;    //Module npc数据
    private CityNpcController m_npcController;          //主城Npc控制器
    private string m_titleName = string.Empty;          //npc头顶名称

    public CityModuleNpc(RolePrototype p, Room.MonsterData data)
    {
        CreateObject(p, data);
    }

    protected override void InitAfterLoad()
    {
        transform.gameObject.layer = ComLayer.GetLayer("noCollierRole");
        m_titleName = prototype.name;
        //以下读取Module npc数据
        m_cityNpcData = CityNpcConfig.GetById(prototype.id);
        if (m_cityNpcData == null)
        {
            // A missing config is only logged. The controller is still added, with null data.
            Debuger.LogError("该主城npc没配置相关npc信息，角色id：" + prototype.id);
        }
        else
        {
            //拼接模块文字名，function_npc多行文字换行显示
            bool multiLine = m_cityNpcData.m_npcType != (int)CityNpcController.NpcType.Talk_Npc;
            if (multiLine)
            {
                // Every type other than Talk_Npc gets the module name on a second line, so name A
                // with module Shop shows as A, then <Shop> below it.
                m_titleName = m_titleName + "\n<" + m_cityNpcData.m_moduleName + ">";
            }
        }
        //生成标题
        if (title != null)
        {
            HudManager.CreateNpcName(this, m_titleName);    //npc头顶标题名称
        }
        //addcompoment  bubbleMoudle data
        m_npcController = m_trans.gameObject.AddComponent<CityNpcController>();
        if (m_npcController != null)
        {
            m_npcController.InitData(prototype.id, m_cityNpcData);
            m_npcController.InitAnims(m_model.transform);
        }
    }
}
