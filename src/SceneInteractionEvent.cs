/*
 * Groups the typed action lists of one scene interaction event and drives them as a single unit.
 * Init must run first: it flattens the five serialized lists into one base-typed list in a fixed
 * order (play-anim, time-scale, cam-anim, set-cam, fog). Play then re-initializes every action,
 * and Update is polled to fire each pending action once CanAction allows it. Both return true only
 * when every action in the flattened list counts as done.
 */
using System.Collections.Generic;

[System.Serializable]
public class SceneInteractionEvent
{
    public bool m_show;
    public string m_eventName = string.Empty;
    public List<SceneInteractionActionPlayAnim> m_actionList = new List<SceneInteractionActionPlayAnim>();
    public List<SceneInteractionActionTimeScale> m_timeScaleList = new List<SceneInteractionActionTimeScale>();
    public List<SceneInteractionActionCamAnim> m_camAnimList = new List<SceneInteractionActionCamAnim>();
    public List<SceneInteractionActionSetCam> m_setCamList = new List<SceneInteractionActionSetCam>();
    public List<SceneInteractionActionGlobalFog> m_setFogList = new List<SceneInteractionActionGlobalFog>();

    /// <summary>
    /// Filled only by Init, and Play and Update read nothing else, so changes to the public lists
    /// take effect only after Init runs again.
    /// </summary>
    private List<SceneInteractionActionBase> m_allActionList = new List<SceneInteractionActionBase>();

    public void Init()
    {
        m_allActionList.Clear();
        foreach (SceneInteractionActionPlayAnim action in m_actionList)
        {
            m_allActionList.Add(action);
        }
        foreach (SceneInteractionActionTimeScale action in m_timeScaleList)
        {
            m_allActionList.Add(action);
        }
        foreach (SceneInteractionActionCamAnim action in m_camAnimList)
        {
            m_allActionList.Add(action);
        }
        foreach (SceneInteractionActionSetCam action in m_setCamList)
        {
            m_allActionList.Add(action);
        }
        foreach (SceneInteractionActionGlobalFog action in m_setFogList)
        {
            m_allActionList.Add(action);
        }
    }

    public bool Play()
    {
        // True when every action reports HasAction right after its Init; an empty list gives 0 ==
        // 0 and returns true.
        int complete = 0;
        foreach (SceneInteractionActionBase action in m_allActionList)
        {
            action.Init();
            if (action.HasAction())
            {
                complete++;
            }
        }
        if (complete == m_allActionList.Count)
        {
            return true;
        }

        return false;
    }

    public bool Update()
    {
        // An action counts if HasAction is already true or if CanAction lets it fire on this call;
        // with 4 actions and one still waiting, complete is 3 and the result is false.
        int complete = 0;
        foreach (var action in m_allActionList)
        {
            if (action.HasAction())
            {
                complete++;
            }
            else
            {
                if (action.CanAction())
                {
                    action.Action();
                    complete++;
                }
            }
        }

        if (complete == m_allActionList.Count)
        {
            return true;
        }

        return false;
    }
}
