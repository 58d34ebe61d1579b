/*
 * Handles a character's death as a controller state: on entry it tears down the HUD and the role
 * registration, records the death for MOBA camps, plays death voice lines, moves the GameObject to
 * the dead layer and calls the character logic's OnDead. In the arena levels listed in the code,
 * losing a team's last role also starts the death camera zoom. Update forwards to the logic's
 * per-frame death handling, also while the game is paused. Every capability query returns false,
 * so a dead character cannot act or change controller.
 */
using System;
using UnityEngine;

public class DeadController : Controller
{
    public const string ST_NAME = "死亡";
    /// <summary>
    /// Damage handed to the character logic's OnDead; it is read from this field and not from the
    /// parameters.
    /// </summary>
    public Damage m_damage = null;

    public override void OnInitState(string preCtrl, object[] para)
    {
        // Without a controller, GameObject or character the whole entry is skipped, even the move
        // animation reset.
        if (baseController == null || baseController.gameObject == null || baseController.character == null)
            return;

        baseController.movectrl.ResetMoveAnimation();

        if (baseController.character.m_logic == null)
        {
            Debuger.LogError("角色销毁时逻辑不应该为空");
            return;
        }

        try
        {
            // Characters other than the local player lose their head UI and are taken out of the
            // role manager's cached list; in MOBA levels the local player is also taken out below.
            if (!baseController.character.m_isMe)
            {
                //头顶UI删除
                baseController.character.DestroyHUD();

                //从缓存列表移除
                MainThread.instance.roleManager.RemoveNoDestroy(baseController.character);
            }

            if (LevelLogicManage.instance.IsMobaLevel())
            {
                if (baseController.character.m_battleTeam != null)
                {
                    if (baseController.character.m_battleTeam.m_mobaCampData != null)
                    {
                        // 保证每个玩家死亡只会统计一次
                        baseController.character.m_battleTeam.m_mobaCampData.SetHeroDead(baseController.character);
                    }

                    if (baseController.character.m_isMe)
                    {
                        MainThread.instance.roleManager.RemoveNoDestroy(baseController.character);
                    }
                }
            }

            if (baseController.character.m_isMe)
            {
                SndManage.PlaySndMyWord(SndManage.SndWordType.Dead);
            }
            else if (baseController.character is SceneAgumentation)
            {
                SndManage.PlaySndWord(baseController.character.m_initPrototypeId, SndManage.SndWordType.Dead, baseController.character.transform);
            }

            // Moving the GameObject to the dead layer is done before OnDead, so it happens even if
            // the character logic throws.
            baseController.gameObject.layer = ComLayer.GetLayer("dead");

            //死亡逻辑
            if (baseController.character.m_logic != null)
            {
                baseController.character.m_logic.OnDead(m_damage);
            }


            if(LevelLogicManage.instance.m_curlogic.mRoom.mMapLevelInfo.levelId == "jingjichang_taem"
                || LevelLogicManage.instance.m_curlogic.mRoom.mMapLevelInfo.levelId == "play_leitai" || LevelLogicManage.instance.m_curlogic.mRoom.mMapLevelInfo.levelId == "jingjichang")
            {
                // GetNextRole returning false means the team has no role left, so the round is
                // over and the cam effect plays with slowed time.
                if (baseController.character.m_battleTeam != null && !baseController.character.m_battleTeam.GetNextRole())
                {
                    PlayDeadCamEffect(baseController.character, true);
                    if (!baseController.character.m_isMe)
                    {
                        // When the opponent's last role falls, the local player's win line and the
                        // fallen role's death line both play.
                        SndManage.PlaySndMyWord(SndManage.SndWordType.Win);
                        SndManage.PlaySndWord(baseController.character.prototype.id, SndManage.SndWordType.Dead, baseController.character.transform);
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            // Any exception inside the death steps is logged and not thrown on, so the steps after
            // the failing one are skipped without leaving the state.
            Debuger.LogException(e);
        }
    }

    public override void OnExitState(string nextCtrl = null)
    {
    }

    public override void Update()
    {
        //死亡累计
        //死亡UpdateTime

        if (this.baseController.character != null)
        {
            if(this.baseController.character.m_logic != null)
                this.baseController.character.m_logic.OnDeadUpdate();
        }
    }

    /// <summary>
    /// Zooms the camera onto the object. Config values have defaults of FOV 20, speed 3, 4 s and
    /// time scale 0.2; in MOBA levels it lasts 10 s at normal time scale and the FOV is not
    /// restored afterwards.
    /// </summary>
    public static void PlayDeadCamEffect(IObject obj, bool withCamScale)
    {
        float fov = Singleton<ConfigMgr>.Instance.GetFloat("dead_tofov", 20f);
        float speed = Singleton<ConfigMgr>.Instance.GetFloat("dead_speed", 3f);
        float timelen = Singleton<ConfigMgr>.Instance.GetFloat("dead_timeLen", 4f);
        float timescale = Singleton<ConfigMgr>.Instance.GetFloat("dead_timeScale", 0.2f);

        bool recFov = true;
        if (LevelLogicManage.instance.IsMobaLevel())
        {
            timelen = 10f;
            timescale = 1f;
            recFov = false;
        }

        if (withCamScale)
        {
            MainThread.instance.m_cameraCtrl.FovChange(obj.transform, fov, speed, timelen, timescale, recFov, 0, 0);
            // The radial blur plays only on devices flagged as high end, and only with the
            // slowed-time version.
            if(DeviceType.isHight)
                CameraEvent.PlayEffect("fx_radial_blur_cam");
        }
        else//不改变Timescale的fov调用
        {
            // Same zoom without slowed time: the time scale is fixed at 1.
            MainThread.instance.m_cameraCtrl.FovChange(obj.transform, fov, speed, timelen, 1f, recFov, 0, 0);
        }
    }

    public override bool OnChangeController(string ctrlname, object[] para)
    {
        return false;
    }


    public override bool CanSkill()
    {
        return false;
    }

    public override bool CanSlave()
    {
        return false;
    }

    public override bool CanAttack()
    {
        return false;
    }

    public override bool CanTriggerEvent()
    {
        return false;
    }

    public override bool CanChangeMove()
    {
        return false;
    }

    public override bool IsNeedUpdateWhenPause()
    {
        return true;
    }
}
