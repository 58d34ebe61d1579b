/*
 * Drives an object through a BehaviourAgent created in InitController. Update only pauses
 * animation during a game pause and does nothing below y -2000.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class DecorateController : BaseController
{
    public BehaviourAgent m_behaviourAgent;

    public void InitController(String modid, GameObject model)
    {
        this.Init(modid, model);
        m_behaviourAgent = new BehaviourAgent();
    }

    void Update()
    {
        if (MainTime.instance.IsGamePause())
        {
            anictrl.GamePause();
            return;
        }
        if (this.transform.position.y < -2000f) 
            return;
        m_behaviourAgent.Update();
    }
}
