/*
 * Makes a teleporter's loaded object respond to trigger entry by making sure it has a
 * SceneOnTriggerEnter component, and a trigger collider if it has none.
 */
using UnityEngine;


/// <summary>
/// 传送门
/// </summary>
public class Teleporter : BaseDecorate
{
    public Teleporter(RolePrototype p, Room.MonsterData data)
    {
        CreateObject(p, data);
    }

    protected override void InitAfterLoad()
    {
        var trigger = m_trans.GetComponent<SceneOnTriggerEnter>();
        if (trigger == null)
        {
            trigger = m_trans.gameObject.AddComponent<SceneOnTriggerEnter>();
        }

        if (m_trans.GetComponentInChildren<Collider>() == null)
        {
            // A cube of side 8 centred 4 units up spans local heights 0 to 8, so it sits on the
            // object's origin.
            var bc = m_trans.gameObject.AddComponent<BoxCollider>();
            bc.size = Vector3.one * 8;
            bc.center = Vector3.up * 4;
            bc.isTrigger = true;
        }
    }
}
