/*
 * Runs a character's spawn sequence as a controller state by driving a BornLogicRole each frame
 * until it reports completion. OnInitState reads a spawn index, and a negative index or a failed
 * InitLogic makes it exit at once. Update holds the logic back until the room has loaded and, for
 * the local player, until any scene animation has finished. Controller switching, event triggering
 * and movement all follow the logic's CanTriggerEvent, while skills, attacks and slave actions are
 * always refused.
 */
using UnityEngine;

public class BornController : Controller
{
    public const string ST_NAME = "出生";

    /// <summary>
    /// Reused across entries; it is rebuilt in OnInitState only after a failed InitLogic has set it
    /// to null.
    /// </summary>
    BornLogicRole m_bornLogic = new BornLogicRole();
    int m_bornIndex = 0;
    public override void OnInitState(string preCtrl, object[] para)
    {
        if (m_bornLogic == null)
        {
            m_bornLogic = new BornLogicRole();
        }
        m_bornIndex = 0;
        if (para != null && para.Length > 0)
        {
            // para[0] must be a boxed int spawn index; without parameters index 0 is used.
            m_bornIndex = (int)para[0];
        }
        if(m_bornIndex < 0)
        {
            this.ExitController();
            return;
        }
        if (!m_bornLogic.InitLogic(m_baseController.character, m_bornIndex))
        {
            // Dropping the logic makes Update skip it until the next OnInitState builds a fresh
            // one.
            m_bornLogic = null;
            this.ExitController();
        }
    }

    public override void OnExitState(string nextCtrl)
    {
        if (m_bornLogic != null)
        {
            m_bornLogic.ExitLogic();
        }
    }

    public override void Update()
    {
        // Spawn steps are timed from state entry, so they are paused while the room is still
        // loading.
        if(!MainThread.instance.roomManager.isDone)
            return;
        if (baseController.character.m_isMe && SceneAnimPlayer.Instance.isPlay)
            return;
        
        if(m_bornLogic == null)
            return;

        // OnUpdateLogic returns true only from the final waiting state, so this exit happens once
        // the spawn is over.
        if (m_bornLogic.OnUpdateLogic())
        {
            this.ExitController();
        }
    }

    public override bool OnChangeController(string ctrlname, object[] para)
    {
        return m_bornLogic.CanTriggerEvent();
    }

    public override bool CanTriggerEvent()
    {
        return m_bornLogic.CanTriggerEvent();
    }

    public override bool CanChangeMove()
    {
        return m_bornLogic.CanTriggerEvent();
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

    public override bool IsNeedUpdateWhenPause()
    {
        return true;
    }
}
