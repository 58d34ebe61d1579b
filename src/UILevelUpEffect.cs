/*
 * Plays a level-up sound and effect on a single NGUI panel. The panel is created lazily under "UI
 * Root" and carries this component. Two seconds later it fires a guide event when the current room
 * is a Routines scene. If "UI Root" is not found, instance returns null. OnDestroy clears the
 * static so the next access builds a new panel.
 */
using UnityEngine;

public class UILevelUpEffect:MonoBehaviour
{
    static UIPanel effectPanel;
    static UILevelUpEffect _instance;
    static PanelDepth panelDepth; 
    public static UILevelUpEffect instance
    {
        get{
            if (null == _instance)
            {
                CreatePanel();
            }
            return _instance;
        }
    }

    static void CreatePanel()
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        if (null != uiRoot)
        {
            panelDepth = new PanelDepth();
            effectPanel = NGUITools.AddChild<UIPanel>(uiRoot);
            effectPanel.gameObject.name = "levelUpEffectPanel";
            effectPanel.transform.localPosition = new Vector3(0, 15, 0);
            panelDepth.InitDefaultDepth(effectPanel.cachedGameObject, true);
            // Offsets the panel depth by 102 from the value InitDefaultDepth set.
            panelDepth.AddDepth(102);
            _instance = effectPanel.gameObject.AddComponent<UILevelUpEffect>();            
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }

    public void ShowLevelUpEffect()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_player_levelUp);
        UIHelper.ShowUIEffect(effectPanel, "fx_ui_dengjitisheng");
        // Invoke looks the method up by name, so this string must match SendUpdateLevelEvent.
        Invoke("SendUpdateLevelEvent", 2);
    }

    void SendUpdateLevelEvent()
    {
        // Only Routines scenes fire guide_playerLevelChange; elsewhere the delayed call does
        // nothing.
        if(MainThread.instance.roomManager.GetCurrentRoom().mMapLevelInfo.sceneType == MapLevelInfo.SceneType.Routines)
        {
            CE.GlobalEventSet.FireEvent(CE.eEventType.guide_playerLevelChange, null);
        }
    }
}
