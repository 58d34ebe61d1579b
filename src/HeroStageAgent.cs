/*
 * Sends requests to the server to advance a hero, unlock or upgrade a talent, or reset talents,
 * and applies the server's replies. The constructor registers one reply handler for each request
 * type, so an instance must exist before any reply arrives. Every handler returns early on a
 * nonzero code. Otherwise it looks up the hero named in the reply and updates that hero's
 * StageRoleAgent. It then refreshes the hero-stage panels and the info tab prompts. Replies to
 * advancement and talent upgrade also play the upgrade effect and sound, while a reset reply shows
 * a text hint instead.
 */
using System;
using System.Collections.Generic;

public class HeroStageAgent
{
    public HeroStageAgent()
    {
        // Each handler is registered under the same two numbers that its Send method puts into its
        // Packet, which pairs each request with its reply.
        NetCore.NetDispatcher.RegisterMessage(50, 2, OnStageUp);
        NetCore.NetDispatcher.RegisterMessage(51, 2, OnStageSkillUp);
        NetCore.NetDispatcher.RegisterMessage(54, 2, OnResetSkill);
    }

    #region 进阶

    /// <summary>
    /// The hero goes out as "heroId" and the equipment ids go out as "equipIds", in list order. An
    /// empty list sends an empty array.
    /// </summary>
    public void SendStageUp(string roleId, List<int> equips)
    {
        JSONObject send = new JSONObject();
        send.put("heroId", roleId);
        JSONArray array = new JSONArray();
        send.put("equipIds", array);
        for (int i = 0; i < equips.Count; i++) {
            array.put(equips[i]);
        }
        MainThread.instance.net.SocketSend(new Packet(50, 2, send));
    }

    void OnStageUp(Packet packet)
    {
        JSONObject room = packet.jsonObj;
        int code = room.getInt("code");
        // A nonzero code means the request failed, so neither local state nor the UI changes.
        if (code != 0) {
            return;
        }
        var content = room.getJSONObject("content");
        var roleId = content.getString("heroId");
        var stage = content.getInt("gradeLv");
        // The hero comes from the reply's heroId, not from whichever hero sent the request, so
        // every reply lands on the hero the server names.
        RoleData rd = GameData.instance.summoner.GetBattleRoleData(roleId);
        var agent = rd.stageAgent;
        // SetStage logs an error if the new stage is not exactly one above the old one, but it
        // applies the stage anyway and recalculates attributes.
        agent.SetStage(stage);
        UIPanelHeroStage.Fresh();
        // At the top stage there is no next step to show, so the advance panel closes. Otherwise
        // it refreshes to show the following stage.
        if (agent.m_stage == HeroStageConfig.topStage) {
            UIPanelHeroStageUp.Close();
        } else {
            UIPanelHeroStageUp.Fresh(false);
        }
        UIPanelBase.Show<UIPanelHintEffect>(new UIPanelHintEffect.HintType() {
            effectPanel = null,
            effectType = UIPanelHintEffect.EffectType.Upgrade,
            onCloseCallback = null,
            itemIDAndCount = null,
        }, false);
        SndManage.PlayUISnd(SndManage.UISndType.ui_gear_lp);
        // Re-checks the hero info tabs' prompt flags, because the stage change alters what can be
        // advanced or upgraded next.
        MainThread.instance.nguiManager.heroInfoAgent.CheckTabFlagPrompt();
    }

    #endregion

    #region 天赋解锁

    /// <summary>
    /// The server decides the resulting level. The handler takes it from "gradeskillLv" in the
    /// reply rather than adding one locally.
    /// </summary>
    public void SendStageSkillUp(string roleId, int type)
    {
        JSONObject send = new JSONObject();
        send.put("heroId", roleId);
        send.put("gradeskillType", type);
        MainThread.instance.net.SocketSend(new Packet(51, 2, send));
    }

    void OnStageSkillUp(Packet packet)
    {
        JSONObject room = packet.jsonObj;
        int code = room.getInt("code");
        if (code != 0) {
            return;
        }
        var content = room.getJSONObject("content");
        var roleId = content.getString("heroId");
        var type = content.getInt("gradeskillType");
        var lv = content.getInt("gradeskillLv");
        RoleData rd = GameData.instance.summoner.GetBattleRoleData(roleId);
        var agent = rd.stageAgent;
        // The default needRefresh of true recalculates attributes at once for this single change.
        agent.SetSkill(type, lv);
        UIPanelHeroStage.Fresh();
        UIPanelHeroStageSkillUp.Fresh(false);
        UIPanelBase.Show<UIPanelHintEffect>(new UIPanelHintEffect.HintType() {
            effectPanel = null,
            effectType = UIPanelHintEffect.EffectType.Upgrade,
            onCloseCallback = null,
            itemIDAndCount = null,
        }, false);
        SndManage.PlayUISnd(SndManage.UISndType.ui_gear_lp);
        MainThread.instance.nguiManager.heroInfoAgent.CheckTabFlagPrompt();
    }

    #endregion

    #region 天赋重置

    public void SendResetSkill(string roleId)
    {
        JSONObject send = new JSONObject();
        send.put("heroId", roleId);
        MainThread.instance.net.SocketSend(new Packet(54, 2, send));
    }

    void OnResetSkill(Packet packet)
    {
        JSONObject room = packet.jsonObj;
        int code = room.getInt("code");
        if (code != 0) {
            return;
        }
        var content = room.getJSONObject("content");
        // A reply can pass the code check and still report success as false. In that case nothing
        // is applied and no hint appears.
        var success = content.getBoolean("success");
        if (!success) {
            return;
        }
        var roleId = content.getString("heroId");
        // gradeSkillList maps each talent type, written as a decimal string key, to its new level.
        // For example, {"3":0,"5":0} sets talent types 3 and 5 back to level 0.
        var skillList = content.getJSONObject("gradeSkillList");
        RoleData rd = GameData.instance.summoner.GetBattleRoleData(roleId);
        var agent = rd.stageAgent;
        foreach (var key in JSONObject.getNames(skillList)) {
            // Int32.Parse throws if a key is not a decimal integer.
            int type = Int32.Parse(key);
            var lv = skillList.getInt(key);
            // needRefresh is false inside the loop, so attributes are recalculated once after the
            // loop instead of once per talent.
            agent.SetSkill(type, lv, false);
        }
        ClientCodeMessage.DefaultHint("reset_stage_1");
        rd.m_attriAgent.RefreshRoleAttribute(true);
        UIPanelHeroStage.Fresh();
        UIPanelHeroStageSkillUp.Fresh(false);
        MainThread.instance.nguiManager.heroInfoAgent.CheckTabFlagPrompt();
    }

    #endregion
}
