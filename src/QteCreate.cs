/*
 * Singleton that runs the full-screen QTE against one enemy. PlayQte stores the enemy and starts a
 * coroutine that waits while the scene logic stops actions, then loads the HUD prefab. The load
 * callback checks the enemy and battle state again, puts the UI under the HUD root, zooms the
 * camera, and freezes the enemy in its death animation. The static QteInput and QteDamage forward
 * to the instance: true input starts playback and false hides the UI. QteDamage kills the enemy,
 * spawns a coin effect and destroys the UI. These statics use s_instance directly, so they need
 * Instance to have been created and fail after Destroy.
 */
using UnityEngine;

public class QteCreate
{
    public const string QTE_UI = "HUDQteScreen";
    private static QteCreate s_instance = null;
    public static QteCreate Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new QteCreate();
            return s_instance;
        }
    }
    /// <summary>
    /// Set only when a load passes every check in SQteFullScreenAsyn; the other methods skip the UI
    /// call while it is null.
    /// </summary>
    private HUDQteScreen qteScript = null;
    private BaseRole m_enemy;

    private void ScreenQteDamage()
    {
        if (null != m_enemy && m_enemy.afterCreateAndAlive)
        {
            // Damage of hp + 1 is always more than the remaining hp.
            Damage damage = new Damage(MainThread.instance.roleManager.battlePlayer, m_enemy.hp + 1, true, false, null);
            m_enemy.GotoDead(damage, false);

            // Passes the enemy to the callback, so the effect follows this enemy even if m_enemy
            // changes before loading ends.
            ObjectPool.LoadPrefab("fx_jinbi_newB", OnPrefabLoadEnd, new object[] { m_enemy }, true);
        }

        if (qteScript != null)
        {
            qteScript.SetDestroy();
        }
    }

    private void OnPrefabLoadEnd(GameObject go, object p)
    {
        var temp = p as object[];
        var m_enemy = (IObject)temp[0];        

        // The enemy may be gone by the time the effect loads; the effect is then returned through
        // ObjectPool instead of being placed.
        if (m_enemy.transform == null)
        {
            ObjectPool.Destroy(go);
            return;
        }
        SndManage.PlayGameEventSnd(SndManage.GameEventSndType.ui_more_golds);
        go.transform.position = m_enemy.transform.position;
        EffectFollowBone.AddFollow(go, m_enemy.transform, true);
    }

    private void ScreenQtePlay()
    {
        if (null != m_enemy)
        {
            // Stops the enemy from reacting to events, switches its controller, ends the idle loop
            // and turns off its AI while the QTE plays.
            m_enemy.SetCanBeTriggerEvent(false);
            m_enemy.baseController.controller.ForceChangeController("空", null);
            m_enemy.baseController.AniPlayDaijiLoop(false);
            m_enemy.aiAgent.SetAiActve(false);
        }
        else
        {
            Debuger.LogError("ScreenQtePlay没有找到敌人m_enemy为空！");
        }

        if (qteScript != null)
        {
            qteScript.StartPlaying();
        }
    }

    private void CloseScreenQte()
    {
        if (qteScript != null)
        {
            qteScript.SetDisactive();
        }

    }

    private void DestroyScreenQte()
    {
        if (qteScript != null)
        {
            qteScript.SetDestroy();
        }
    }
    

    public void PlayQte(BaseRole enemy)
    {
        m_enemy = enemy;
        RoomRoot.instance.StartCoroutine(LoadQtePrefab());
    }

    private System.Collections.IEnumerator LoadQtePrefab()
    {
        // Checks again each frame; the prefab load starts only once the current room's scene logic
        // is absent or no longer stopping actions.
        while (MainThread.instance.roomManager.GetCurrentRoom().mSceneLogic != null && MainThread.instance.roomManager.GetCurrentRoom().mSceneLogic.IsStopSceneAction)
        {
            yield return 0;
        }
        ObjectPool.LoadPrefab(QTE_UI, SQteFullScreenAsyn,null,true);
    }

    private void SQteFullScreenAsyn(GameObject go, object p)
    {
        if (go == null)
        {
            Debuger.LogError("HUDQteScreen资源加载不到");
            return;
        }
        // The load is asynchronous, so the enemy, the player's state or the battle state may have
        // changed since PlayQte.
        if (null == m_enemy || !(MainThread.instance.roleManager.battlePlayer.afterCreateAndAlive) || !LevelLogicManage.instance.IsBattleState())
        {
            Debuger.LogWarning("qte的敌人对象已经删除，或主角已死，或已不在战斗");
            ObjectPool.Destroy(go);
            return;
        }

        GameObject qteUI = go;
        Transform qteRoot = qteUI.transform;
        // Local transform is reset after parenting so the UI sits at the HUD root's origin with no
        // leftover rotation or scale.
        qteRoot.parent = HUDRoot.go.transform;

        qteRoot.localPosition = Vector3.zero;
        qteRoot.localRotation = Quaternion.identity;
        qteRoot.localScale = Vector3.one;
        qteScript = qteUI.GetComponent<HUDQteScreen>();

        if (qteScript != null)
        {
            // Guide-type rooms call FovChange with different arguments.
            if (MainThread.instance.roomManager.isYinDaoType)
            {
                MainThread.instance.m_cameraCtrl.FovChange(m_enemy.transform, 20, 3, 6, 0.05f, false, 0, 0);
            }
            else
            {
                MainThread.instance.m_cameraCtrl.FovChange(m_enemy.transform, 20, 3, 3, 0.1f, false, 0, 0);
            }            
            // Sets the NoDamage buff type, disables AI, forces the "QTE" controller and holds the
            // "siwang" animation on its last frame before showing the tips.
            m_enemy.buffAgent.SetBuffType(BuffBaseAgent.Type.NoDamage, 1);
            m_enemy.aiAgent.SetAiActve(false);
            m_enemy.baseController.controller.ForceChangeController("QTE", null);
            m_enemy.baseController.GetAniCtrl().Play("siwang", WrapMode.ClampForever, true, true);
            qteScript.PlayQteTips(m_enemy);
        }
        else//bug ,如果ui脚本没有
        {
            ObjectPool.Destroy(go);
        }
    }

    /// <summary>
    /// Stops the speed change, kills the enemy, destroys the UI and stops the QTE background sound.
    /// </summary>
    public static void QteDamage()
    {
        MainTime.instance.PlayGuoChange(false);
        s_instance.ScreenQteDamage();
        SndManage.StopQteBg();
    }

    public static void QteInput(bool input)
    {
        if (input)
        {
            s_instance.ScreenQtePlay();            
        }
        else
        {
            s_instance.CloseScreenQte();
        }
    }

    /// <summary>
    /// Drops the singleton; the next Instance access creates a fresh one with no enemy or UI.
    /// </summary>
    public static void Destroy()
    {
        s_instance = null;
    }
}
