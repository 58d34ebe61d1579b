/*
 * Removes a destroyed obstacle's model once its death animation, plus an optional delay, has
 * finished. Init records the start time and the objects involved, and Update, called each frame,
 * calls DestroyModel once when the wait is over. DestroyModel marks the decoration as fully
 * destroyed and either hands the model to a delayed-destroy component, with its colliders turned
 * off, or destroys it at once.
 */
using UnityEngine;

public class DeadLogicObstacles
{
    private bool m_hasDestroy;
    private Collider[] m_cols;
    private GameObject m_modelObj;
    private BaseDecorate m_decorate;
    private AnimationState m_deadAnimState;
    private float m_delayDestroyTime;
    /// <summary>
    /// Clock time at Init; used as the start of the delay when there is no death animation.
    /// </summary>
    private float m_initTime;
    private ChangeEffectActive m_changeEff;
    public void Init(GameObject go, BaseDecorate decorate, AnimationState state, Collider[] cols, float delay = 0f)
    {
        m_hasDestroy = false;
        m_initTime = MainTime.instance.timePass;

        m_delayDestroyTime = delay;
        m_cols = cols;
        m_modelObj = go;
        m_changeEff = go.GetComponentInChildren<ChangeEffectActive>();
        if (m_changeEff != null)
        {
            // Switches the model's configured objects over to their death look as soon as death
            // begins.
            m_changeEff.ChangeObjectsActive();
        }
        m_decorate = decorate;
        m_deadAnimState = state;
        // With no animation and no delay the model is removed during Init itself.
        if (m_deadAnimState == null && delay == 0)
            DestroyModel();
    }

    public bool HasDestroy()
    {
        return m_hasDestroy;
    }

    public void Update()
    {
        if (m_hasDestroy)
            return;

        if (m_deadAnimState == null)
        {
            // Without an animation, destruction waits delay seconds after Init.
            if (MainTime.instance.timePass > m_initTime + m_delayDestroyTime)
                DestroyModel();
        }
        else if (m_deadAnimState.time >= m_deadAnimState.length + m_delayDestroyTime)
        {
            DestroyModel();
        }
    }

    void DestroyModel()
    {
        // Set first, so Update returns early afterwards and DestroyModel runs only once.
        m_hasDestroy = true;
        m_decorate.m_state = IObject.State.Destroy;//设置为完全销毁
        if (m_modelObj != null)
        {
            FxDelayDestroyManage fdd = m_modelObj.GetComponent<FxDelayDestroyManage>();
            if (fdd != null)
            {
                // Colliders are turned off only on the delayed path, so the model stays visible
                // but can no longer be hit.
                if (m_cols != null)
                {
                    foreach (Collider c in m_cols)
                        c.enabled = false;
                }

                fdd.DestroyDelay();
            }
            else
                AssetsUnLoadLite.Destroy(m_modelObj);
        }
    }
}
