/*
 * Lists the members of both guilds side by side. UpdatePanel interleaves own and enemy members
 * into one list, pads the shorter side with nulls, and binds each entry to a pooled row cloned
 * from a self or enemy template. InitImp must run first, because it finds the grid and hides both
 * templates.
 */
using UnityEngine;
using System.Collections.Generic;

public class GWBattleInfo : UIPanelBase {
    [SerializeField]private GWBattleHead BattleHead;
    [SerializeField]private GWBattleMemberItem StencilSelfBattleMemberItem;
    [SerializeField]private GWBattleMemberItem StencilEnemyBattleMemberItem;
    UIGrid MemberItemRoot;
    List<GWBattleMemberItem> MemberItems = new List<GWBattleMemberItem>();
    protected override void InitImp(MainThread thread, object parms)
    {
        MemberItemRoot = StencilSelfBattleMemberItem.transform.parent.GetComponent<UIGrid>();
        StencilSelfBattleMemberItem.gameObject.SetActive(false);
        StencilEnemyBattleMemberItem.gameObject.SetActive(false);
    }
    private GWBattleMemberItem GetItem(int index){
        if (index >= MemberItems.Count){
            // Even indices are cloned from the self template and odd ones from the enemy template.
            // The pool grows by one item per call, so indices must be requested in ascending
            // order.
            if (index % 2 == 0){
                MemberItems.Add(NGUITools.AddChild(this.MemberItemRoot.gameObject,StencilSelfBattleMemberItem.gameObject).GetComponent<GWBattleMemberItem>());
            }else{
                MemberItems.Add(NGUITools.AddChild(this.MemberItemRoot.gameObject,StencilEnemyBattleMemberItem.gameObject).GetComponent<GWBattleMemberItem>());
            }
        }
        return MemberItems[index];
    }
    public override void UpdatePanel(object parms){
        GW.GWBattleData data = parms as GW.GWBattleData;
        BattleHead.UpdateData(data);
        // Example: 3 own members and 1 enemy give realnum 3 and the list [s0, e0, s1, null, s2,
        // null], which is 6 rows.
        int realnum = Mathf.Max(data.self.Members.Count,data.enemy.Members.Count);
        List<GW.MemberInfo> l = new List<GW.MemberInfo>(realnum * 2);
        for (int i = 0; i < realnum; i++){
            if (i >= data.self.Members.Count){
                l.Add(null);
            } else {
                l.Add(data.self.Members[i]);
            }
            if (i >= data.enemy.Members.Count){
                l.Add(null);
            } else {
                l.Add(data.enemy.Members[i]);
            }
        }
        for (int i = 0; i < l.Count; i++){
            GetItem(i).UpdateData(l[i],i % 2 == 0 ? true : false);
        }
        // Rows left over from an earlier, longer list are hidden, not destroyed, so they can be
        // reused next time.
        for (int i = l.Count; i < MemberItems.Count; i++){
            MemberItems[i].gameObject.SetActive(false);
        }
        MemberItemRoot.Reposition(MemberItems,0,realnum * 2);
    }
}
