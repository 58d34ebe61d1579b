/*
 * Lets a hero model on the hall stage be dragged onto another slot to swap the two heroes. On
 * release over another MyDragDrogModel, it swaps the models in the shared m_mods view and the site
 * labels of the matching rank-list items. It also swaps each container's heroID, modelName and
 * name label. A static timestamp shared by every instance allows at most one swap per half second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/***************************拖拽Model****************************/
public class MyDragDrogModel : UIDragDropItem
{
    public ModelContainerNew container;

    public static bool canDrag = true;

    private static float lastDrayFinishedTime;

    Hashtable table = new Hashtable();
    List<GameObject> rankList = new List<GameObject>();

    protected override void OnDragDropRelease(GameObject surface)
    {
        Debug.Log(string.Format("******拖拽释放事件 surface.name:{0}:",surface != null ? surface.name : ""));
        gameObject.GetComponent<BoxCollider>().enabled = true;
        // Only a release over an object carrying MyDragDrogModel counts as a swap; that object's
        // parent holds the target container.
        if (UICamera.hoveredObject != null && UICamera.hoveredObject.GetComponent(typeof(MyDragDrogModel)) == true)//判断假设是交换的
        {
            ModelContainerNew modelTemp = UICamera.hoveredObject.transform.parent.GetComponent<ModelContainerNew>();
            // Releases less than 0.5 seconds after the previous swap are ignored. For example, a
            // swap at 10.2 blocks every release until after 10.7. Both containers must then be
            // filled and open.
            if (MainTime.instance.timePass > lastDrayFinishedTime + 0.5f)     
            {

                //&& modelTemp.isOpen && container.isOpen及两个位置已经扩张
                if (
                    modelTemp != null && !modelTemp.isEmpty &&
                    modelTemp.isOpen && !string.IsNullOrEmpty(modelTemp.heroID) &&
                    container != null && !container.isEmpty && container.isOpen && !string.IsNullOrEmpty(container.heroID))
                {
                    Debug.Log("*******数字输出"+container.hero_PositonNum+modelTemp.hero_PositonNum);
                    MainThread.instance.nguiManager.hallAgentNew.uiData.m_mods.Swap(container.hero_PositonNum,
                                                              modelTemp.hero_PositonNum, 0.5f);
                    EndlessSVItemNew endless = new EndlessSVItemNew();
                    EndlessSVItemNew endlessModel = new EndlessSVItemNew();
                    string temp = null;
                    // Scans the rank list taken at drag start for the items whose roleid matches
                    // each container's hero. It keeps the dragged hero's site text for the
                    // exchange.
                    for (int i = 0; i < rankList.Count;i++ )
                    {
                        if(rankList[i].GetComponent<EndlessSVItemNew>().roleid==container.heroID)        
                        {
                             endless=rankList[i].GetComponent<EndlessSVItemNew>();
                             temp = endless.labSite.text;        
                        }
                        if (rankList[i].GetComponent<EndlessSVItemNew>().roleid == modelTemp.heroID)
                        {
                            endlessModel = rankList[i].GetComponent<EndlessSVItemNew>();   
                        }
                    }
                    endless.labSite.text = endlessModel.labSite.text;
                    endlessModel.labSite.text = temp;




                    // The dragged container's values are saved before it takes the target's, so
                    // the target can receive them afterwards.
                    string hero1_ID = container.heroID;
                    string hero1_ModelName = container.modelName;


                    container.lab_name.text = RolePrototype.Get(modelTemp.heroID).name;
                    container.heroID = modelTemp.heroID;
                    container.modelName = modelTemp.modelName;


                    modelTemp.lab_name.text = RolePrototype.Get(hero1_ID).name;
                    modelTemp.heroID = hero1_ID;
                    modelTemp.modelName = hero1_ModelName;


                    lastDrayFinishedTime = MainTime.instance.timePass;
                }
            }
            else
            {
            }
        }
        // Whether or not a swap happened, dragging is re-enabled and the dragged object is
        // destroyed.
        canDrag = true;
        NGUITools.Destroy(this.gameObject);
    }

    /// <summary>
    /// Moves the dragged object under UIDragDropRoot.root when one exists, keeping the original
    /// parent in mParent. It also takes the hall's current rank list for the release step.
    /// </summary>
    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();
        // We don't want to edit the script's parent as that would be

        // reordering widgets, and that would be bad.
        mParent = mTrans.parent;
        mRoot = NGUITools.FindInParents<UIRoot>(mParent);

        // If we have a draggable panel, it should be made the new parent
        if (UIDragDropRoot.root != null)
        {
            mTrans.parent = UIDragDropRoot.root;
        }

            rankList = MainThread.instance.nguiManager.hallAgentNew.uiData.m_listRank;
    }

    /// <summary>
    /// Overridden without calling the base, so this class itself does not move the dragged object.
    /// </summary>
    protected override void OnDragDropMove(Vector2 delta)
    {
        
    }

    protected void OnDrag(Vector2 delta)
    {
        
    }

    
}
