/*
 * Changes the role into another model. xq is 'modelId|skillId|iconFlag|skillPointFlag|replaceIds'.
 * The prefab loads asynchronously, and the callback swaps the active model, pushes the skill
 * replacements, plays the skill and adds a buff for each replacement id. OnExit reverses this, and
 * IsCanExit holds the exit back while a skill is still running. If the model id is empty or
 * matches the current model, only the skill is played, newModel stays null and OnExit does
 * nothing.
 */
using UnityEngine;

public class BuffChangeModel : Buff
{
    public const string NAME = "变身";
    public const string NAME2 = "变敌人身";

    private BaseRoleModel oldModel;
    private BaseRoleModel newModel;

    private bool changeSkillIcon;

    private Skill m_curSkill;

    protected override void OnEffect()
    {
        string[] args = xq.Split('|');

        // 变身的模型id
        string modelId = args[0];
        // 变身后播放动作的技能id
        string skillId = null;
        // 技能替换
        string[] replaceSkillID = null;
        bool useSkillPoint = false;

        oldModel = null;
        newModel = null;

        changeSkillIcon = false;

        // The skill active at effect time supplies the skill point when flag 4 is 1, and it is the
        // source skill of the replacement buffs created after loading.
        m_curSkill = m_role.skillAgent.GetCurSkill();
        if (args.Length >= 2)
        {
            skillId = args[1];
        }

        int soltNum = 0;
        if (args.Length >= 3 && int.TryParse(args[2], out soltNum))
        {
            if (soltNum == 1) changeSkillIcon = true;
        }

        int skillPointNum = 0;
        if (args.Length >= 4 && int.TryParse(args[3], out skillPointNum))
        {
            if (skillPointNum == 1) useSkillPoint = true;
        }

        if (args.Length >= 5) replaceSkillID = args[4].Split(',');

        // 如果是变那么主角的身
        if (string.IsNullOrEmpty(modelId) || modelId == m_role.m_roleModel.prototype.id)
        {
            ModelPlaySkill(skillId, useSkillPoint);
            return;
        }

        RolePrototype data = RolePrototype.Get(modelId);
        if (data == null)
        {
            Debuger.LogError("BuffChangeModel OnEffect");
        }
        else
        {
            if (string.IsNullOrEmpty(data.modId))
            {
                Debuger.LogError("BuffChangeModel OnEffect data.modId null!");
            }
            else
            {
                // The parsed values travel through the load's user object in a fixed order
                // (prototype, skill id, skill-point flag, replacement ids), and OnPrefabLoadEnd
                // reads them back by index.
                PackTool.PrefabLoad.Load(data.modId, OnPrefabLoadEnd, new object[] { data, skillId, useSkillPoint, replaceSkillID });
            }
        }
    }

    private void ModelPlaySkill(string skillId, bool useSkillPoint)
    {
        if (!string.IsNullOrEmpty(skillId))
        {
            if (useSkillPoint && m_curSkill != null)
            {
                m_role.skillAgent.ForceSkillBySkillPoint(skillId, m_curSkill.m_skillPoint);
            }
            else
            {
                m_role.skillAgent.ForceSkill(skillId);
            }
        }
    }
    
    private void OnPrefabLoadEnd(GameObject obj, object p)
    {
        object[] cba = (object[])p;
        string[] replaceSkillID = (string[])cba[3];

        if (obj == null)
        {
            Debuger.LogError("BuffChangeModel OnPrefabLoadEnd Error1!");
            return;
        }
        if (m_role == null)
        {
            Debuger.LogError("BuffChangeModel OnPrefabLoadEnd Error2!");
            return;
        }
        // The load may finish after the buff has ended. In that case nothing is swapped and
        // newModel stays null, so OnExit skips the restore.
        if (IsBuffFinish())
        {
            return;
        }

        // 为中毒设计的 语音暂时先打上这个补丁
        m_role.voiceListen.roleSkillStart.Reset(0);

        obj = (GameObject)Object.Instantiate(obj);
        obj.name = obj.name + "(ChangeModel)";
        newModel = new BaseRoleModel((RolePrototype)cba[0]);
        newModel.SetModel(obj, m_role);

        //技能替换
        if (replaceSkillID != null)
        {
            //其实变身的MOD是有技能替换表，但是两个有毛病，所以加在这里替换
            m_role.skillAgent.PushSkillReplace(replaceSkillID);
        }

        // ChangeAddActiveModel returns the model it replaced, and OnExit hands that model back to
        // restore it.
        oldModel = m_role.ChangeAddActiveModel(newModel, 0);
        newModel.InitModel(m_role, m_role.transform.position, m_role.transform.rotation);
        m_role.baseController.controller.ChangeToDefaultIfNotInit();

        m_role.SetGroundPosition(m_role.transform.position);

        ModelPlaySkill((string)cba[1], (bool)cba[2]);

        // The same ids serve both as the skill-replacement list above and as buff ids created here
        // from m_curSkill.
        if (replaceSkillID != null)
        {
            foreach (string skillreplaceBuffid in replaceSkillID)
            {
                Buff skillreplaceBuff = MainThread.instance.buffManager.CreateBuff(skillreplaceBuffid, m_curSkill);
                m_role.buffAgent.AddBuff(skillreplaceBuff, m_role);
            }
        }

        if (m_role.m_isMe)
        {
            if (changeSkillIcon) UISkillManage.SetRole(m_role);

            MainThread.instance.m_cameraCtrl.SetMe(m_role, true);
        }
    }

    /// <summary>
    /// While a skill is still taking effect, the exit is refused and the controller's m_noAttack is
    /// set. Once the skill has finished, the exit is allowed.
    /// </summary>
    public override bool IsCanExit()
    {
        if (m_role.skillAgent.SkillEffecting())
        {
            m_role.baseController.m_noAttack = true;
            return false;
        }
        return true;
    }

    protected override void OnExit()
    {
        if (newModel == null)
            return;

        ChangeModelHandel();

        m_role.ChangeAddActiveModel(oldModel);

        m_role.SetGroundPosition(m_role.transform.position);

        newModel.DestroyModel();

        m_role.voiceListen.roleSkillStart.Reset(0);
        
        //技能替换
        m_role.skillAgent.PopSkillReplaceByIndex(m_role.skillAgent.GetSkillPrototypeCount());

        if (m_role.m_isMe)
        {
            if (changeSkillIcon) UISkillManage.SetRole(m_role);

            MainThread.instance.m_cameraCtrl.SetMe(m_role, true);
        }
    }

    /// <summary>
    /// Temporary buffs tied to this one are removed and the running skill is stopped before the old
    /// model returns.
    /// </summary>
    void ChangeModelHandel()
    {
        m_role.buffAgent.RemoveAllTempBuff(this);

        m_role.skillAgent.StopSkill();
    }
}
