/*
 * A debug component that exposes public static switches and ids, plus a sound page for playing
 * FMOD events by path or from per-bank lists. SndPartUI draws the page on each GUI pass, lazily
 * building s_eventPathsDict from the loaded banks, and shows a draggable bank window. Picking a
 * bank opens a second window listing that bank's events. Playback goes through PlaySndAndEffect,
 * which either plays at once, waits in a coroutine on RoomRoot, or first loads an effect prefab
 * and then plays from the load callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using FMOD.Studio;
using System;
using System.Text.RegularExpressions;

public class ComGMTest : MonoBehaviour
{
    public static bool s_plotDebug = false;

    public static string skillEventGroupId = string.Empty;
    public static string skillEventId = string.Empty;

    public static string ufoId = string.Empty;
    public static string ufoMod = string.Empty;
    public static bool s_effectHit = true;
    public static bool s_effectHitUI = true;
    public static bool s_modelEffect = true;
    public static bool s_roleExtraEffect = true;
    private static string s_gmCmd = string.Empty;
    public static bool s_showTools = false;
    public static bool s_execGm = false;
    public static Type s_showType = Type.Level;

    public UILabel m_fps;
    public UILabel m_speed;
    public UILabel m_show;

    public static ComGMTest instance = null;

    public enum Type
    {
        None,
        Snd,
        Level,
        Battle,
        Mem,
        Sys,
        Effect,
    }

    #region 声音相关

    public static Dictionary<string, List<string>> s_eventPathsDict = null;

    private List<string> m_eventList = null;

    private bool m_showEventList = false;

    private string m_bankName = string.Empty;

    private string m_curEventName = string.Empty;

    /// <summary>
    /// Window rectangles are stored in unscaled units and multiplied by the GUI scale only when
    /// drawn.
    /// </summary>
    private Rect m_eventListRect = new Rect(500, 150, 480, 500);
    private Rect m_bankListRect = new Rect(890, 90, 233, 640);

    private string m_moveSpeedStr = string.Empty;
    #endregion


    private static bool isCreate = false;
    #region 播放音效
 
    public string m_sndEventPath = "event:/";
    public string m_sndEffectName = string.Empty;
    public string m_sndDelayTime = string.Empty;

    #endregion

    /// <summary>
    /// Only sets isCreate. The instance is not assigned here, so DestroySelf does nothing until the
    /// instance is set elsewhere.
    /// </summary>
    public static void Create()
    {
        if (isCreate)
        {
            return;
        }
        isCreate = true;
    }

    /// <summary>
    /// Resets isCreate only when an instance exists, which lets Create run again afterwards.
    /// </summary>
    public static void DestroySelf()
    {
        if (instance != null)
        {
            isCreate = false;
            GameObject.Destroy(instance.gameObject);
            instance = null;
        }
    }
    
    /// <summary>
    /// ConditionalAttribute removes every call to these methods, including evaluation of the
    /// arguments, unless COM_DEBUG is defined. The bodies are empty either way.
    /// </summary>
    [Conditional("COM_DEBUG")]
    public static void LogAI(string msg)
    {
    }

    [Conditional("COM_DEBUG")]
    public static void SetLog(string msg)
    {
    }

    [Conditional("COM_DEBUG")]
    public static void Log(object msg, bool withDebug = false)
    {
        
    }

    #region 音效页

    private void SndPartUI(float w)
    {
        // Until the bank list loads, each call only retries initialization and draws nothing. The
        // page stays blank while FMOD is uninitialized or has no banks.
        if (s_eventPathsDict == null)
        {
            InitSnd();
            return;
        }

        Rect sndNameLableRect = new Rect(50f * w, 300 * w, 100 * w, 32 * w);
        GUI.Label(sndNameLableRect, "声音：");
        Rect sndNameRect = new Rect(120 * w, 300 * w, 320 * w, 32 * w);
        m_sndEventPath = GUI.TextField(sndNameRect, m_sndEventPath);
        // Removes every character except digits, comma, colon, slash and the A-z range. That range
        // also admits a few punctuation marks, such as underscore and square brackets.
        m_sndEventPath = Regex.Replace(m_sndEventPath, @"[^A-z,:,/,0-9]", string.Empty);
        Rect sndBtnRect = new Rect(450f * w, 300 * w, 100 * w, 42 * w);
        if (GUI.Button(sndBtnRect, "播放"))
        {
            float time = 0;
            // An unparsable delay leaves time at zero, which plays immediately.
            float.TryParse(m_sndDelayTime, out time);
            PlaySndAndEffect(m_sndEventPath, m_sndEffectName, time);
        }

        // The effect and delay fields sit 45 and 90 scaled units below the sound field, reusing
        // the same rectangles shifted down.
        sndNameLableRect.y += 45 * w;
        GUI.Label(sndNameLableRect, "特效：");
        sndNameRect.y += 45 * w;
        m_sndEffectName = GUI.TextField(sndNameRect, m_sndEffectName);

        sndNameLableRect.y += 45 * w;
        GUI.Label(sndNameLableRect, "延时：");
        sndNameRect.y += 45 * w;
        m_sndDelayTime = GUI.TextField(sndNameRect, m_sndDelayTime);

        Rect bankListRect = new Rect(m_bankListRect.x * w, m_bankListRect.y * w, m_bankListRect.width * w, m_bankListRect.height * w);
        bankListRect = GUI.Window(0, bankListRect, DrawBankListWindow, "BankList");
        // Dividing back by the scale keeps a drag stored in unscaled units. With w = 2, a window
        // stored at x 890 draws at 1780; if dragged to 1800, it is stored as 900.
        m_bankListRect = new Rect(bankListRect.x / w, bankListRect.y / w, bankListRect.width / w, bankListRect.height / w);

        // The event window opens only after a bank button has been clicked.
        if (m_showEventList && m_eventList != null)
        {
            Rect eventListRect = new Rect(m_eventListRect.x * w, m_eventListRect.y * w, m_eventListRect.width * w, m_eventListRect.height * w);
            eventListRect = GUI.Window(1, eventListRect, DrawModelListWindow, m_bankName);
            m_eventListRect = new Rect(eventListRect.x / w, eventListRect.y / w, eventListRect.width / w, eventListRect.height / w);
        }
    }

    private void InitSnd()
    {
        // If FMOD is not initialized yet, nothing happens and the next GUI pass tries again.
        if (FMOD_StudioSystem.instance.HasInit())
        {
            LoadAllBanksEventsPaths();
        }
    }

    private Vector2 m_selectlistScollPos = Vector2.zero;
    private Vector2 m_listScollPos = Vector2.zero;
    private Vector2 m_animListScollPos = Vector2.zero;

    private void DrawBankListWindow(int windowId)
    {
        m_selectlistScollPos = GUILayout.BeginScrollView(m_selectlistScollPos);

        TextAnchor tempStyle = GUI.skin.button.alignment;
        // Left-aligns button text for the list and restores it afterwards, because GUI.skin is
        // shared by all other GUI drawing.
        GUI.skin.button.alignment = TextAnchor.MiddleLeft;

        foreach (var kv in  s_eventPathsDict)
        {
            if (GUILayout.Button(kv.Key))
            {
                m_bankName = kv.Key;
                m_eventList = kv.Value;
                m_showEventList = true;
            }
        }
        GUI.skin.button.alignment = tempStyle;

        GUILayout.EndScrollView();
        GUI.DragWindow();
    }

    private void DrawModelListWindow(int windowID)
    {
        // X hides the window but keeps the selected bank and its list.
        if (GUILayout.Button("X", GUILayout.ExpandWidth(false)))
        {
            m_showEventList = false;
        }

        m_listScollPos = GUILayout.BeginScrollView(m_listScollPos);

        TextAnchor tempStyle = GUI.skin.button.alignment;
        GUI.skin.button.alignment = TextAnchor.MiddleLeft;
        foreach (var eventPath in m_eventList)
        {
            if (eventPath.Equals(m_curEventName))
            {
                GUI.color = Color.green;
            }
            if (GUILayout.Button(eventPath))
            {
                PlayEvent(eventPath);
            }
            // Colour is reset after every button, so only the entry equal to m_curEventName is
            // tinted green.
            GUI.color = Color.white;
        }
        
        GUI.skin.button.alignment = tempStyle;

        GUILayout.EndScrollView();
        GUI.DragWindow();
    }

    private void PlaySndAndEffect(string sndEvent, string effectName, float delay)
    {
        if (string.IsNullOrEmpty(effectName))
        {
            if (delay <= 0)
            {
                PlayEvent(sndEvent);
            }
            else
            {
                // The coroutine runs on RoomRoot.instance rather than on this component, so it
                // needs that object to exist and stay active.
                RoomRoot.instance.StartCoroutine(PlaySndEvent(sndEvent, delay));
            }
        }
        else
        {
            // The sound event and delay travel to the load callback as an object array.
            // LoadSndEffectEnd reads them back by position and casts them, so their order and
            // types must match.
            ObjectPool.LoadPrefab(effectName, LoadSndEffectEnd, new object[]{sndEvent, delay}, true);
        }
    }

    private void LoadSndEffectEnd(GameObject go, object para)
    {
        object[] objs = (object[])para;
        string sndEffect = (string)objs[0];
        // Unboxing needs the stored value to be exactly a float, which PlaySndAndEffect supplies.
        float delay = (float)objs[1];
        // A missing prefab still plays the sound, then logs an error.
        if (go == null)
        {
            if (delay <= 0)
            {
                PlayEvent(sndEffect);
            }
            else
            {
                RoomRoot.instance.StartCoroutine(PlaySndEvent(sndEffect, delay));
            }
            Debuger.LogError("没有找到声音效果对象");
            return;
        }
        if (delay <= 0)
        {
            PlayEvent(sndEffect);
        }
        else
        {
            RoomRoot.instance.StartCoroutine(PlaySndEvent(sndEffect, delay));
        }
    }
    private IEnumerator PlaySndEvent(string eventPath, float delay)
    {
        // WaitForSeconds counts scaled game time, so a time scale of zero stalls playback.
        yield return new WaitForSeconds(delay);
        PlayEvent(eventPath);
    }
    private void PlayEvent(string eventPath)
    {
        // Playback is skipped while no FMOD listener exists; otherwise the sound plays at the
        // listener's position.
        if (FMOD_Listener.sListener != null)
        {
            FMOD_StudioSystem.instance.PlayOneShot(eventPath, SndManage.ListenerPosition);
        }
    }

    private void LoadAllBanksEventsPaths()
    {
        Bank[] banks = null;
        FMOD.RESULT result = FMOD_StudioSystem.System.getBankList(ref banks);
        // A version mismatch returns before the dictionary is created, leaving it null, so the
        // sound page keeps retrying.
        if (result == FMOD.RESULT.ERR_VERSION)
        {
            UnityUtil.LogError("These banks were built with an incompatible version of FMOD Studio.");
            return;
        }
        UnityUtil.Log("get banks: " + (banks!=null?"suceeded" : "failed!!"));
        // An empty or missing bank list also leaves the dictionary null.
        if (banks == null || banks.Length == 0)
        {
            return;
        }
        // Assigned before filling, so from here on the UI sees a non-null dictionary, even if no
        // bank ends up listed.
        ComGMTest.s_eventPathsDict = new Dictionary<string, List<string>>();

        foreach (Bank bank in banks)
        {
            EventDescription[] events = null;
            result = bank.getEventList(ref events);

            if (events != null && events.Length > 0)
            {
                List<string> pathList = new List<string>();

                foreach (EventDescription eventScript in events)
                {
                    string eventpath = string.Empty;
                    // Events whose path query reports a version error are left out; any other
                    // result still adds the path string.
                    if (eventScript.getPath(ref eventpath) != FMOD.RESULT.ERR_VERSION)
                    {
                        pathList.Add(eventpath);
                    }
                }

                string bankPath = string.Empty;
                bank.getPath(ref bankPath);

                // Banks with no events, no path, or a path already added are not listed.
                if (!string.IsNullOrEmpty(bankPath) && !ComGMTest.s_eventPathsDict.ContainsKey(bankPath))
                {
                    ComGMTest.s_eventPathsDict.Add(bankPath, pathList);
                }
            }
        }
    }
    #endregion
}
