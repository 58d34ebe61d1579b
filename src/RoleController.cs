/*
 * Drives a battle role each frame, linking a BaseRole with a ControllerAgent that holds its active
 * state controller. Update runs in a fixed order: movement, removal of fallen roles, survival,
 * recovery, bone following, then skills, controller and AI in UpdateLogic, then buffs and finally
 * animation. The Ctrl* queries combine buff counts with the current controller's permissions.
 * OnDestroyRole tears down buffs and controllers, and OnDestroy marks the character destroyed.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(CharacterController))]
public class RoleController : BaseController
{
    public BaseRole character;

    public ControllerAgent controller;

    public BaseColliderMsg colliderTriggerMsg;

    public bool m_noAttack = false;

    public static bool s_showState = false;// 是否显示角色当前动作状态
    public static bool s_showBuff = false;
    public static int s_showAttri = 0;
    public static bool s_showCapacity = false;
    public static bool s_showBuff2 = false;
	public static bool s_showRecord = false;

    /// <summary>
    /// Must be called before the first Update, because controller and the animation and movement
    /// helpers are null until then.
    /// </summary>
    public void InitBaseController(string modid, GameObject model)
    {
        this.Init(modid, model);

        controller = new ControllerAgent();
        controller.SetRoleController(this);
    }
    public bool m_isHitPoint = false;
    public Vector3 m_hitPoint = Vector3.zero;
    public bool m_changemodel = false;
    public bool m_pathPause = false;

    bool UpdateLogic()
    {
        // A false return from the skill agent or the controller ends this frame's logic before the
        // AI runs, and Update then also skips buffs and animation.
        if (character.skillAgent != null)
        {
            if (!character.skillAgent.Update())
                 return false;
        }
        // While the game is paused, the controller still updates if the current controller asks
        // for it.
        if (!MainTime.instance.IsGamePause() || controller.GetCurController().IsNeedUpdateWhenPause())
        {
            if (!controller.Update())
                return false;
        }
        if (LevelLogicManage.instance.IsBattleState() && !MainTime.instance.IsGamePause() && !PlotEventAgent.Instance.m_onPlotEvent)
        {
            character.OnUpdate();                       //选择技能
        }
        // The AI updates on every frame that reaches this point, paused or not.
        character.m_roleModel.m_roleAI.UpdateAI();
        return true;
    }

    void Update()
    {
        if (MainTime.instance.IsGameStop() == true)
            return;
        if (LevelLogicManage.instance != null && LevelLogicManage.instance.GetState() == LevelLogicManage.State.Loading)
            return;
        if (character.m_roleModel == null)
            return;
        if(character.IsMove)
        {   //不知道为什么，这样写才会消除英雄发飘现象(以前没这个判断，但采用新引擎后却有了发飘现象)
            movectrl.MoveUpdate();
        }
        if(this.transform.position.y < -2000f && !character.m_isMe)
        {//删除掉下去的怪
            Debuger.LogError("角色y坐标太下了，自动删除 roleid" + character.prototype.id);
            character.DestoryObject();
            return;
        }
        // A true result ends the frame here for this role.
        if (character.UpdateRoleSurvival())
            return;

        if (!MainTime.instance.IsGamePause())
            character.RecoverHpMp();//给角色恢复状态，比如每秒回几滴蓝.

        if (character.m_roleModel.followBone != null)
        {
            character.m_roleModel.followBone.UpdateFollow();
        }
        //逻辑更新，比如状态转移-技能
        if (!UpdateLogic())
        {
            return ;
        }
        //因为角色死亡的时候可能会通过删除scenelogic的对象('sceneLogic.ClearRole(character)')而删除自身
        //然后此时character调用baseController的地方就会出错
        character.buffAgent.Update();               //更新buff
        if (this.gameObject == null)
            return;
        ////动画和移动
        if (!character.isdeath)
        {
            // A running role under a NoMove buff is forced back into the idle loop, and the
            // animation update and late move update are skipped for that frame.
            if (!CtrlCanMove() && anictrl.IsRun())
            {
                AniPlayDaijiLoop();
            }
            else
            {
                anictrl.Update();
                this.movectrl.MoveUpdateLate(character); //设置动作帧，比如攻击时移动一段距离
            }
        }
    }

    public bool CtrlCanMove()
    {
        // Each check passes only when the count of the blocking buff type is 0, so a single NoMove
        // buff makes this false.
        return character.buffAgent.GetBuffType(BuffBaseAgent.Type.NoMove) == 0;
    }
    public bool CtrlCanSkill()
    {
        return character.buffAgent.GetBuffType(BuffBaseAgent.Type.NoSkill) == 0 && !m_noAttack && controller.GetCurController().CanSkill();
    }
    public bool CtrlCanAttack()
    {
        // Also fails while the skill agent reports that a normal attack is in progress.
        return controller.GetCurController().CanAttack() && !character.skillAgent.IsNormalAttack() && character.buffAgent.GetBuffType(BuffBaseAgent.Type.NoAttack) == 0 && !m_noAttack;
    }
    public bool IsCanCtrl()
    {
        return controller.GetCurController().CanAttack() && !character.skillAgent.SkillEffecting();
    }

    public bool CtrlCanSlave()
    {
        return character.buffAgent.GetBuffType(BuffBaseAgent.Type.NoSlave) == 0 && controller.GetCurController().CanSlave();
    }

    public bool CtrlCanBeEvent()
    {
        return controller.GetCurController().CanTriggerEvent() && character.buffAgent.GetBuffType(BuffBaseAgent.Type.ImmuneEvent) == 0 && character.CanTriggerEvent();
    }

    public bool CtrlCanBeHurt(Vector3 pos, float distance)
    {
        if (CtrlCanBeEvent())
        {
            return IsBeCanHurtByDistance(pos, distance);
        }
        return false;
    }

    public bool IsBeCanHurtByDistance(Vector3 pos, float distance)
    {
        if (this.transform == null)
            return false;
        float check_dis = ObjectHelp.GetRoleDistance(pos, this.transform.position);//mark new logic
        // m_beHitDistance widens the target's hit range. With a role distance of 5,
        // m_beHitDistance 1 and distance 4.5, 5 - 1 = 4 < 4.5, so the role can be hurt.
        return (check_dis - character.m_beHitDistance) < distance;
    }
    public bool CtrlCanBeHurtOutside(Vector3 pos, float distance)
    {
        if (this.transform == null)
            return false;
        if (CtrlCanBeEvent())
        {
            float check_dis = ObjectHelp.GetRoleDistance(pos, this.transform.position);
            // Uses the opposite, strict test, so an adjusted distance exactly equal to distance
            // counts as neither inside nor outside.
            return (check_dis - character.m_beHitDistance) > distance;
        }
        return false;
    }

    public bool SetMoveTarget(Vector3 point)
    {
        Skill skill = this.character.skillAgent.GetCurSkill();
        bool moveSkill = skill != null && skill.skillPrototype.m_moveType == SkillPrototype.MoveType.MOVE;
        // Movement is allowed with no current skill or with a move-type skill. For a move-type
        // skill, true is returned even if the "寻路" controller could not be set.
        if (skill == null || moveSkill)
        {
            return this.controller.SetController("寻路", new System.Object[] { PathTargetController.MoveType.Point, point }) || moveSkill;
        }
        return false;
    }
    public bool SetMoveFollow(GameObject obj, float followDistance)
    {
        Skill skill = this.character.skillAgent.GetCurSkill();
        bool moveSkill = skill != null && skill.skillPrototype.m_moveType == SkillPrototype.MoveType.MOVE;
        if (skill == null || moveSkill)
        {
            return this.controller.SetController("引导跟随", new System.Object[] { obj, followDistance }) || moveSkill;
        }
        return false;
    }
    public bool SetCityMove(Vector3 point)
    {
        bool usePath = false;
        // Pathfinding is used only when no skill is taking effect and the target is not an
        // obstacle; otherwise the "移动" controller takes the point.
        if(!this.character.skillAgent.SkillEffecting() && !PathInit.IsPosObstacle(point))
        {
            usePath = true;
        }
        if (usePath)
        {
            //自动寻路
            return SetMoveTarget(point);
        }

        return this.controller.SetController("移动", new System.Object[] { point });
    }

    public void OnModelExit()
    {
        if (this.character.isdeath)
            return;
        this.AniPlayDaijiLoop();
        this.controller.Reset();
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Records the contact point for any hit except on the Terrains and ObstacleButEnemy
        // layers; nothing here resets m_isHitPoint to false.
        if(hit.gameObject.layer != ComLayer.instance.Layer_Terrains && hit.gameObject.layer != ComLayer.instance.Layer_ObstacleButEnemy)
        {
            m_isHitPoint = true;
            m_hitPoint = hit.point;
        }
    }
    void OnDestroy()
    {
        if (this.character == null)
            return;
        // With m_changemodel set, the character keeps its state; otherwise it is marked Destroy.
        // The references are cleared afterwards.
        if (this.character != null && !m_changemodel)
        {
            character.m_state = IObject.State.Destroy;
        }
        character.PoolNeedDestroy();
        this.controller = null;
        this.character = null;
    }

    public void OnDestroyRole()
    {
        // Returns at once for a role already marked Destroy.
        if (this.character.m_state == IObject.State.Destroy)
            return;
        if (this.character.baseController == null)
        {
            Debuger.LogError("basecontroller销毁时为null，id" + this.character.m_initPrototypeId);
            return;
        }
        BaseRole role = this.character;
        // Buffs are removed first; then OnModelExit plays the idle loop and resets the controller
        // agent unless the role is dead; then the agent is destroyed and the model is told of the
        // death.
        role.buffAgent.RemoveAllBattleBuffs();
        role.buffAgent.RemoveAllTempBuff(null);
        role.baseController.OnModelExit();
        role.baseController.controller.OnDestroy();

        if(role.m_roleModel != null && role.m_roleModel.m_modelmsg != null)
        {
            role.m_roleModel.m_modelmsg.MsgDead();
        }
    }
}
