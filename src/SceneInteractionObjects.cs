/*
 * Registers a scene's transform data and interaction events in static dictionaries on Awake,
 * clearing them first, so the latest Awake replaces any earlier registration. PlayEvent starts an
 * event by name. An event whose Play returns true is done at once; otherwise it is tracked, and
 * Update advances it each frame until its Update returns true. Tracking pauses while the game is
 * stopped, and pressing Space plays m_testEventName.
 */
using GUIEditor;
using PackTool;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// -地图剧情编辑器
/// </summary>
[AddComponentMenu("场景交互编辑组件/SceneInteractionObjects")]
public class SceneInteractionObjects : MonoBehaviour
{
    private static Dictionary<string, SceneInteractionData.TransformData> s_transformDataDict = new Dictionary<string, SceneInteractionData.TransformData>();
    private static Dictionary<string, SceneInteractionEvent> s_interactionEventDict = new Dictionary<string, SceneInteractionEvent>();
    private static Dictionary<string, SceneInteractionEvent> s_currentEventDict = new Dictionary<string, SceneInteractionEvent>();
    private static int s_lastTickFrame = -1;

    public string m_testEventName = string.Empty;
    public SceneInteractionData m_sceneData = new SceneInteractionData();
    public List<SceneInteractionEvent> m_eventList = new List<SceneInteractionEvent>();

    /// <summary>
    /// Unknown names are ignored, with no sound. A play that finishes at once also drops any
    /// earlier tracking of the same event. The object sound with the event's name plays in either
    /// case.
    /// </summary>
    public static void PlayEvent(string eventName)
    {
        if (s_interactionEventDict.ContainsKey(eventName))
        {
            if (s_interactionEventDict[eventName].Play())
            {
                if (s_currentEventDict.ContainsKey(eventName))
                {
                    s_currentEventDict.Remove(eventName);
                }
            }
            else if(!s_currentEventDict.ContainsKey(eventName))
            {
                s_currentEventDict.Add(eventName, s_interactionEventDict[eventName]);
            }

			SndManage.PlayObjectSnd(eventName, null);
        }
    }

    private void CollectEvents()
    {
        // Dictionary.Add throws on a repeated data or event name, which stops the rest of the
        // registration.
        s_transformDataDict.Clear();
        foreach (var kvp in m_sceneData.m_transformDatas)
        {
            s_transformDataDict.Add(kvp.m_dataName, kvp);
        }

        s_currentEventDict.Clear();
        s_interactionEventDict.Clear();
        foreach (var kvp in m_eventList)
        {
            kvp.Init();
            s_interactionEventDict.Add(kvp.m_eventName, kvp);
        }
    }

    void Awake()
    {
        CollectEvents();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            PlayEvent(m_testEventName);
        }

        if (MainTime.instance.IsGameStop())
        {
            return;
        }

        if (s_currentEventDict.Count == 0)
        {
            return;
        }

        // Tracked events are shared, so they advance only once per frame across all instances.
        if (s_lastTickFrame == Time.frameCount)
        {
            return;
        }
        s_lastTickFrame = Time.frameCount;

        // Finished keys are collected first because removing from a dictionary while enumerating
        // it invalidates the enumerator.
        removeKeys.Clear();
        foreach (var kvp in s_currentEventDict)
        {
            if(kvp.Value.Update())
            {
                removeKeys.Add(kvp.Key);
            }
        }
        if(removeKeys.Count > 0)
        {
            foreach (var key in removeKeys)
            {
                s_currentEventDict.Remove(key);
            }
        }
    }


    private List<string> removeKeys = new List<string>();
}
