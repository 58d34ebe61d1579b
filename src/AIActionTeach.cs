/*
 * Runs tutorial guides for the battle player, chosen by an integer type from "type|text". Type 1,
 * on touch input, pauses the game, shows a skill guide at the owning role and sets the player's
 * skill tip point to that role's screen position. Type 2 shows a dodge guide toward the source
 * role. The screen position is kept in a static field so that the static PlaySkill callback can
 * send the matching touch release once the guide is tapped.
 */
using UnityEngine;
using Csv;

/// <summary>
/// 教学动作
/// </summary>
public class AIActionTeach : AIActionBase
{
    public const string TYPE = "教学";
    private int m_teachType = 0;
    private static Vector3 s_screenPos;
    private string m_typePara = string.Empty;

    public AIActionTeach()
    {

    }

    public override bool Init(string para)
    {
        string[] strs = para.Split('|');
        // Exactly two fields are required, and the first must be an integer; the second is stored
        // in m_typePara.
        if (strs.Length != 2)
        {
            Debuger.LogError("教学AI行为参数错误，参数：" + para);
            return false;
        }

        if(!int.TryParse(strs[0], out m_teachType))
        {
            Debuger.LogError("教学AI行为教学类型参数错误，参数：" + para);
            return false;
        }

        m_typePara = strs[1];
        return true;
    }

    /// <summary>
    /// Action returns false in every case, including types other than 1 and 2, which do nothing.
    /// </summary>
    public override bool Action(BaseRole source, BaseRole target)
    {
        switch(m_teachType)
        {
            //技能教学
            case 1:
                Debuger.LogWarning("--->>技能教学触发");
		        // The skill guide runs only for touch input; otherwise this type does nothing.
		        if (RoleInput.IsTouchInput)
		        {
			        MainTime.instance.SetGamePause();
			        Vector3 headPos = m_role.transform.position;
                    HudManager.ShowSkillGuid(headPos, PlaySkill, "1400036");
			        Camera camera = MainThread.instance.m_cameraCtrl.currentCamera;
			        // This is stored before PlaySkill can run, because the guide calls PlaySkill
			        // only after the tap.
			        s_screenPos = camera.WorldToScreenPoint(headPos);
			        SetSkillTips(s_screenPos);
		        }
                break;
            //2：躲闪引导(单点引导)
            case 2:
                DedgeSkill(source.transform.position);
                break;
        }

        return false;

    }

    private void DedgeSkill(Vector3 targetPos)
    {

        Role role = MainThread.instance.roleManager.battlePlayer;

        // Touch input gets a dodge hint drawn from the player to targetPos. Other input turns the
        // player toward targetPos, calls SetZhongjiActive on the level panel, shows a guide mask
        // and sends a guide-finished record.
        if (RoleInput.IsTouchInput)
        {
            Vector3 roleHead = role.transform.position;
            HudManager.PlayDedgeSkill(roleHead, targetPos, DedgeSkillCallback);
        }
        else
        {
            ObjectHelp.LookAt(role.transform, targetPos);
            UIGameLevelPanel gl_Agent = MainThread.instance.nguiManager.battleAgent.GLPanel;
            gl_Agent.SetZhongjiActive();
            HudManager.ShowGuideMaskTips("545", 1, -1, string.Empty, DedgeSkillCallback);
            NGUIManager.instance.uiGuideAgent.SendGuideFinishedRecord("102");
        }
    }

    private void DedgeSkillCallback()
    {
    }

    /// <summary>
    /// Turns dir, given in the player's local space, into a world point 10 units from the player.
    /// The player is briefly turned to face m_role so that TransformDirection measures from that
    /// line, and its rotation is then restored. With dir (0,0,1) the point lies 10 units toward
    /// m_role; with (1,0,0) it lies 10 units to the right of that line.
    /// </summary>
    private void DedgeDoubleClick(Vector3 dir)
    {
        Role role = MainThread.instance.roleManager.battlePlayer;
        Quaternion originalQua = role.transform.rotation;
        //让角色转向物体，看物体相对于角色的方向
        role.transform.LookAt(m_role.transform.position);
        Vector3 targetDir = role.transform.TransformDirection(dir);
        targetDir.Normalize();     
        role.transform.rotation = originalQua;

        Vector3 targetPos = role.transform.position + targetDir * 10;

        if (RoleInput.IsTouchInput)
        {
            HudManager.ShowDedgeDoubleClick(targetPos, DoubleClickCallback);
        }
        else
        {
            ObjectHelp.LookAt(role.transform, targetPos);
            UIGameLevelPanel gl_Agent = MainThread.instance.nguiManager.battleAgent.GLPanel;
            gl_Agent.SetDuosanSkillActive();
            HudManager.ShowGuideMaskTips("544", 1, -1, string.Empty, DoubleClickCallback);
        }

        Debuger.LogWarning("--->>双击躲闪，Direction：" + targetDir);
    }

    private void DoubleClickCallback()
    {
        // Unpauses the owning role's animation if that role still exists, then marks the dodge
        // guide as shown.
        if(m_role != null)
        {
            m_role.baseController.GetAniCtrl().SetPause(false, string.Empty, 0f);
        }
        HUDHedge.HasPlayHedgeGuide = true;
    }


    /// <summary>
    /// 这是移动端的新手引导全屏点击
    /// </summary>
    public static void PlaySkill()
    {
        // The type 1 guide paused the game, so the game is resumed before the release is sent.
        if(MainTime.instance.IsGamePause())
        {
            MainTime.instance.ResumeGamePause();
        }

        BaseRole curRole = MainThread.instance.roleManager.battlePlayer;
        if (curRole == null)
            return;

        Controller curController = curRole.baseController.controller.GetCurController();
        // Only a player who is preparing a skill can take the release; with no player, or in any
        // other state, the tap just resumes the game.
        if (!(curController is SkillPrepareController))
            return;

        SkillPrepareController skillPreController = curController as SkillPrepareController;
        skillPreController.OnScreenMouseUp(s_screenPos);
    }

    private void SetSkillTips(Vector3 targetPos)
    {
        BaseRole curRole = MainThread.instance.roleManager.battlePlayer;
        if (curRole == null)
            return;

        Controller curController = curRole.baseController.controller.GetCurController();
        // This is the same guard as in PlaySkill: the tip point is set only while the player is
        // preparing a skill.
        if (!(curController is SkillPrepareController))
            return;
        SkillPrepareController skillPreController = curController as SkillPrepareController;
        skillPreController.SetSkillTipPoint(targetPos);
    }
}
