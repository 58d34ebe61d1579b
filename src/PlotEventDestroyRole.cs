/*
 * Plot event that removes roles when played. Its parameter text is "type|target|withDead", and the
 * type picks one action: clear all enemies, or remove from the current room by id, by NPC flag or
 * by refresh id.
 */
using UnityEngine;
 
public class PlotEventDestroyRole : PlotEventBase
{
    public const string TYPE = "销毁角色";

    private int m_type;
    private string m_typeParam = string.Empty;
    private bool m_withDead = false;
    private int m_roleCnt = -1;

    public override bool Init()
    {
        // Exactly three '|'-separated parts are required; any other count marks the event Finished
        // and Init returns false.
        string[] paraList = m_paraText.Split(new char[] { '|' });
        if (paraList.Length != 3)
        {
            Debuger.LogError("剧情事件'销毁角色'参数个数不正确，参数" + m_paraText + ", 剧情事件id:" + m_prototype.m_eventID);
            m_state = EventState.Finished;
            return false;
        }
        // A type that fails to parse falls back to 0, which removes by id.
        m_type = Csv.Util.IntParse(paraList[0], 0);
        m_typeParam = paraList[1];
        m_withDead = false;
        // Only the exact text "1" turns withDead on.
        if (paraList[2] == "1")
        {
            m_withDead = true;
        }
        m_state = EventState.Create;
        return true;
    }

    public override void PlayEvent()
    {
        base.PlayEvent();
        // Type -1 ignores the target text; any type outside -1 to 2 does nothing beyond the state
        // change.
        if (m_type == -1)
        {
            MainThread.instance.roleManager.ClearRoleEnemy();
        }
        else if (m_type == 0)
        {
            Room room = MainThread.instance.roomManager.GetCurrentRoom();
            room.RemoveByID(m_typeParam, m_withDead);
        }
        else if (m_type == 1)
        {
            Room room = MainThread.instance.roomManager.GetCurrentRoom();
            room.mSceneLogic.RemoveNpcByFlag(m_typeParam, m_withDead);
        }
        else if (m_type == 2)
        {
            Room room = MainThread.instance.roomManager.GetCurrentRoom();
            room.mSceneLogic.RemoveNpcByRefreshID(m_typeParam, m_withDead);
        }
    }
}
