/*
 * Lets an arena lineup slot be dragged onto another slot and swaps the two heroes when it lands on
 * a UIArenaArrayItem.
 */
using UnityEngine;

public class MyDragArray : UIDragDropItem
{
    public UIArenaArrayItem m_arenaItem;
    int m_pos = 0;

    protected override void OnDragDropRelease(GameObject surface)
    {
        NGUITools.Destroy(gameObject);
        if (surface != null)
        {

            UIArenaArrayItem Arena1 = surface.GetComponent<UIArenaArrayItem>();
            if (Arena1 != null)
            {
                string recordId = Arena1.m_heroId;
                int recordPos = Arena1.m_atcualPos;
                Arena1.Init(m_arenaItem.m_heroId, m_arenaItem.m_atcualPos);
                // Completes the swap. Example: dragging hero A from slot 2 onto slot 5 holding B
                // puts A in 5, then B into 2; an empty target passes null, which hides slot 2.
                MainThread.instance.nguiManager.arenAgentNew.m_arenaArray.SetOneInformation(recordId, recordPos, m_pos);
            }
        }
    }

    protected override void OnDragEnd()
    {
        // The source slot number is captured before StopDragging, because the release handler that
        // follows reads m_pos.
        m_pos = getId();
        // Notify the widget that the drag finished
        if (!enabled || mTouch != UICamera.currentTouch) return;

        StopDragging(UICamera.hoveredObject);
    }

    int getId()
    {
        UIArenaArrayItem im = gameObject.GetComponent<UIArenaArrayItem>();
        if (im != null)
        {
            return im.m_posNum;
        }
        return 0;
    }
}
