/*
 * Sets up a wandering decoration after its model loads. It adds a DecorateController on a
 * non-colliding layer, plus patrol and talking behaviours chosen by the room creation parameter
 * and the animal AI entry.
 */
using UnityEngine;

/// <summary>
/// 地图上徘徊的Npc
/// </summary>
public class PatrolNpc : BaseDecorate
{
    DecorateController m_baseMotor;//角色基础控制器

    public PatrolNpc(RolePrototype p, Room.MonsterData data)
    {
        CreateObject(p, data);
    }

    protected override void InitAfterLoad()
    {
        m_baseMotor = m_trans.gameObject.AddComponent<DecorateController>();
        //初始化角色控制器主要数据
        m_baseMotor.InitController(roleprototype.modId, m_model);
        //这里有部分代码关联
        m_baseMotor.gameObject.layer = LayerMask.NameToLayer("noCollierRole");
        //初始化ai
        ExtraObjectManage.AnimalAiData animalAi = null;

        string patrolPath = string.Empty;
        // The parameter is expected as two tokens such as path:P,ai:A, in either order. A
        // different count is logged, but the tokens present are still read.
        string [] serverParam = m_roomData.createParam.Split(',');
        if (serverParam.Length != 2)
        {
            Debuger.LogError("PatrolNpc的参数个数出错，id:" + prototype.id);
        }
        foreach (string a in serverParam)
        {
            if (a.StartsWith("path:"))
            {
                // The value is the text between the first and second colon.
                patrolPath = a.Split(':')[1];
            }
            else if (a.StartsWith("ai:"))
            {
                string aiId = a.Split(':')[1];
                animalAi = ExtraObjectManage.GetAnimalAi(aiId);
            }
        }
        // With no AI entry, neither behaviour is added, even if a path was given.
        if (animalAi != null)
        {
            //角色行为树逻辑初始化
            if(patrolPath != string.Empty)
            {
                //添加徘徊行为
                PatrolBehaviour patrol = new PatrolBehaviour(m_baseMotor, prototype, patrolPath, animalAi);
                m_baseMotor.m_behaviourAgent.AddBehaviour(patrol);
            }
            if (animalAi.m_talkingID != null && animalAi.m_talkingID.Length >0)
            {
                //添加说话行为
                Transform titlePos = m_baseMotor.transform.FindChild("Title");
                TalkingBehaviour talking = new TalkingBehaviour(titlePos, animalAi.m_talkingID, animalAi.m_talkingTime);
                m_baseMotor.m_behaviourAgent.AddBehaviour(talking);
            }
            
        }
    }
}
