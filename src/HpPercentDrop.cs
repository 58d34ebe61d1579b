/*
 * Drops extra items from a weight id each time a role's getHpMul reading falls past a new multiple
 * of percentClamp within [minPercent, maxPercent). The bounds, clamp, drop id and effect are
 * copied from an activity drop item at construction. m_curStep starts at maxPercent / percentClamp
 * and only moves down, so each step pays out once. PlayEffect loads percentEffect at the role's
 * position, and LoadEffectEnd places the loaded object.
 */
using UnityEngine;

public class HpPercentDrop
{
    public float minPercent;
    public float maxPercent;
    public float percentClamp;
    public string dropID;
    public string percentEffect = string.Empty;
    private int m_curStep;
    private int m_maxStep;
    public HpPercentDrop(ActivityDropConfig.ActivityRoleDropItem dropItem)
    {
        minPercent = dropItem.minPercent;
        maxPercent = dropItem.maxPercent;
        percentClamp = dropItem.percentClamp;
        dropID = dropItem.dropID;
        percentEffect = dropItem.percentEffect;
        // With maxPercent 1 and percentClamp 0.25, this starts at 4.
        m_maxStep = (int)(maxPercent / percentClamp);
        m_curStep = m_maxStep;
    }
    public bool TryDropItem(BaseRole role)
    {
        float per = role.getHpMul();
        if(per >= minPercent && per < maxPercent)
        {
            // Example from step 4: a reading of 0.6 gives 2, so two items drop and the step
            // becomes 2; a later reading of 0.55 also gives 2 and drops nothing.
            int cs = (int)(per / percentClamp);
            if (cs < m_curStep)
            {
                int step = m_curStep - cs;
                if(step > 0)
                {
                    PlayEffect(role.transform.position);
                    for (int i = 0; i < step; ++i)
                    {
                        RoleDropManage.DropExtraItemByWeightId(dropID, role.transform.position);
                    }
                }
                m_curStep = cs;
                return true;
            }
        }
        return false;
    }
    public void PlayEffect(Vector3 pos)
    {
        ObjectPool.LoadPrefab(percentEffect, LoadEffectEnd, pos, true);
    }
    private void LoadEffectEnd(GameObject go , System.Object para)
    {
        if (go == null)
        {
            return;
        }
        // An object that already has a parent keeps it; only unparented objects go under the
        // effect root.
        if (go.transform.parent == null)
        {
            go.transform.parent = EffectTriggerManage.GetEffectRoot();
        }

        // Casts the callback argument to Vector3; PlayEffect passes the drop position as that
        // argument.
        go.transform.position = (Vector3)para;
        go.transform.localScale = Vector3.one;
    }
}
