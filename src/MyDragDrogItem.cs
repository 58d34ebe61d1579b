/*
 * Drag source for hero list entries. A drop on an object named Model00, Model01 or Model02 sends
 * the entry's role id to the hall agent. The slots' DragBox colliders stay disabled from drag
 * start until release.
 */
using UnityEngine;

public class MyDragDrogItem : UIDragDropItem
{
    private string roldid;

    public static bool canDrag = true;
    public static bool canGetFirstSite;//是否可以拿到第一个站位

    public UIRoleMods r_rolemode;

    protected override void OnDragDropRelease(GameObject hitObj)
    {
        if (hitObj != null && (hitObj.name == "Model01" || hitObj.name == "Model00" || hitObj.name== "Model02"))
        {
            MainThread.instance.nguiManager.hallAgentNew.ReceiveModelID(roldid, hitObj);
        }
        NGUITools.Destroy(this.gameObject);

        // Restores the three DragBox colliders disabled in OnDragDropStart. m_arrayContainer needs
        // at least three entries.
        for (int i = 0; i < 3; i++)
        {
            MainThread.instance.nguiManager.hallAgentNew.uiData.m_arrayContainer[i].transform.FindChild("DragBox0" + i).GetComponent<BoxCollider>().enabled = true;
        } 
        canGetFirstSite = true;
    }
    protected override void OnDragEnd()
    {
        

        // The role id is read before StopDragging, because stopping the drag runs
        // OnDragDropRelease, which sends roldid.
        roldid = getRoleId();
        if (!enabled || mTouch != UICamera.currentTouch) return;
        StopDragging(UICamera.hoveredObject);
    }

    private string getRoleId()
    {
        EndlessSVItemNew endless = gameObject.GetComponent<EndlessSVItemNew>();

        if (endless != null)
        {
            return endless.roleid;
        }
        // Entries without an EndlessSVItemNew yield an empty id.
        return string.Empty;
    }
    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();

        for (int i = 0; i < 3; i++)
        {
            MainThread.instance.nguiManager.hallAgentNew.uiData.m_arrayContainer[i].transform.FindChild("DragBox0" + i).GetComponent<BoxCollider>().enabled = false;
        } 
    }
}
