/*
 * An enemy coffer role that runs the attack AI on every update. It is constructed directly,
 * calling InitNew before CreateObject. After creation it is grounded and given
 * RoleLogicQiyuCoffer. Its idle, hit and run animation names are replaced before the idle loop
 * starts. It also receives a copy of the attribute set named by QiyuConfig as an extra multiplier.
 */
using UnityEngine;

public class QiyuCofferRole : BaseRole
{
    public QiyuCofferRole(RolePrototype prototype, Vector3 pos, Vector3 rot)
    {
        InitNew();
        CreateObject(prototype, pos, Quaternion.Euler(rot), Team.Enemy, false);
    }

    public override void OnUpdate()
    {
        skillAgent.AttackAI();
    }

    protected override void AfterCreateGO()
    {
        SetGroundPosition(transform.position);

        SetRoleLogic(new RoleLogicQiyuCoffer());

        baseController.GetAniCtrl().ZHANDOU_DAIJI = "daiji01";
        baseController.GetAniCtrl().BEIJI = "beiji01";
        baseController.GetAniCtrl().PAOBU = "paobu01";
        baseController.AniPlayDaijiLoop(false);

        //设置怪拥有奇遇属性
        ComAttribute attribute = Config.instance.GetAttributeCopy(QiyuConfig.GetMonsterProp().attId);
        m_attriAgent.AddExtraMul(attribute);
    }
}
