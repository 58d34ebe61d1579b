using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Reads a scene-logic file (Data/Config/room/&lt;logicFile&gt;.xml) into a SceneLogicConfig. Each
/// element fills one object of the config, and each attribute the public field of that object
/// with the same name:
///   &lt;SceneLogicConfig RadarMode="2" totalTime="60" SceneSkillNpcid="..." ...&gt;   the config itself
///     &lt;HangingData m_mode="Guard" m_refreshID="r1"/&gt;                  AutoPlayData
///     &lt;BornData m_position="x,y,z" m_direction="x,y,z" m_bornMothed="0"/&gt;   one of BornList
///     &lt;StartActivate id="r1"/&gt;  &lt;SceneAnim name="..."/&gt;               StartActivateList, SceneAnimsName
///     &lt;NpcidExistMax npcid="..." num="3"/&gt;  &lt;NpcidLimitMax npcid="..." num="5"/&gt;
///     &lt;Refresh id="r1" npcids="a,b" positions="x,y,z;x,y,z" json="{...}" .../&gt;   RefreshList
///     &lt;SkillRefresh id="s1" skillid="..." startPos="x,y,z" .../&gt;         SkillRefreshList
///     &lt;Area id="a1" type="Round" ori="x,y,z" bounds="cx,cy,cz,sx,sy,sz" ...&gt;   mAreaList
///       &lt;Action type="ActivaRefresh" delay="0" p1="r1" p2=""/&gt;          the area's actions
///     &lt;/Area&gt;
///     &lt;Check name="..."&gt;&lt;Event type="EnterTime" param1="5" isOr="true"/&gt;&lt;Action .../&gt;&lt;/Check&gt;
///     &lt;Path name="p1" radius="1" Points="x,y,z;x,y,z"/&gt;                  PathList
/// Enums are given by member name (or number), lists of words by commas, lists of points by
/// semicolons; an action's and an event's parameters stay strings (SceneLogic reads them by the
/// type its action needs). A string field the element leaves out is empty.
/// </summary>
public class SceneLogicHandler : XMLHandlerReg
{
    SceneLogicConfig mConfig;
    SceneLogicConfig.ActionList mActions;
    SceneLogicConfig.Check mCheck;

    public SceneLogicHandler(SceneLogicConfig config)
    {
        Reset(config);
        RegElementStart("SceneLogicConfig", (e, a) => SetFields(mConfig, a));
        RegElementStart("HangingData", (e, a) => SetFields(mConfig.HangingData, a));
        RegElementStart("BornData", (e, a) => mConfig.BornList.Add(SetFields(new SceneLogicConfig.BornData(), a)));
        RegElementStart("StartActivate", (e, a) => mConfig.StartActivateList.Add(a.getValue("id")));
        RegElementStart("SceneAnim", (e, a) => mConfig.SceneAnimsName.Add(a.getValue("name")));
        RegElementStart("NpcidExistMax", (e, a) => Add(mConfig.NpcidExistMaxList, a.getValue("npcid"), a.getValueAsInteger("num", 0), e));
        RegElementStart("NpcidLimitMax", (e, a) => Add(mConfig.NpcidLimitMaxList, a.getValue("npcid"), a.getValueAsInteger("num", 0), e));
        RegElementStart("Refresh", OnRefresh);
        RegElementStart("SkillRefresh", OnSkillRefresh);
        RegElementStart("Area", OnArea);
        RegElementStart("Check", OnCheck);
        RegElementStart("Event", OnEvent);
        RegElementStart("Action", OnAction);
        RegElementStart("Path", OnPath);
    }

    /// <summary>
    /// Reads the next file into config.
    /// </summary>
    public void Reset(SceneLogicConfig config)
    {
        mConfig = config;
        mActions = null;
        mCheck = null;
    }

    public override void elementEnd(string element)
    {
        // Actions belong to the Area or Check they stand in.
        if (element == "Area" || element == "Check")
        {
            mActions = null;
            mCheck = null;
        }
    }

    void OnRefresh(string element, XMLAttributes attributes)
    {
        SceneLogicConfig.Refresh refresh = SetFields(new SceneLogicConfig.Refresh(), attributes);
        Add(mConfig.RefreshList, refresh.id, refresh, element);
    }

    void OnSkillRefresh(string element, XMLAttributes attributes)
    {
        SceneLogicConfig.SkillRefresh refresh = SetFields(new SceneLogicConfig.SkillRefresh(), attributes);
        Add(mConfig.SkillRefreshList, refresh.id, refresh, element);
    }

    void OnArea(string element, XMLAttributes attributes)
    {
        SceneLogicConfig.Area area = SetFields(new SceneLogicConfig.Area(), attributes);
        Add(mConfig.mAreaList, area.id, area, element);
        mActions = area.actionList;
    }

    void OnCheck(string element, XMLAttributes attributes)
    {
        mCheck = SetFields(new SceneLogicConfig.Check(), attributes);
        mConfig.CheckList.Add(mCheck);
        mActions = mCheck.actionList;
    }

    void OnEvent(string element, XMLAttributes attributes)
    {
        if (mCheck == null)
        {
            Debuger.LogError("SceneLogicHandler: Event outside a Check");
            return;
        }
        mCheck.evList.Add(SetFields(new SceneLogicConfig.Event(), attributes));
    }

    /// <summary>
    /// The attributes of the action's json form: type, delay, p1, p2.
    /// </summary>
    void OnAction(string element, XMLAttributes attributes)
    {
        if (mActions == null)
        {
            Debuger.LogError("SceneLogicHandler: Action outside an Area or a Check");
            return;
        }
        SceneLogicConfig.Action action = new SceneLogicConfig.Action();
        action.type = (SceneLogicConfig.ActionType)ToValue(typeof(SceneLogicConfig.ActionType), attributes.getValue("type"), SceneLogicConfig.ActionType.Null);
        action.delay = attributes.getValueAsFloat("delay", 0f);
        action.param1 = attributes.getValue("p1");
        action.param2 = attributes.getValue("p2");
        mActions.actionList.Add(action);
    }

    void OnPath(string element, XMLAttributes attributes)
    {
        SceneLogicConfig.Path path = SetFields(new SceneLogicConfig.Path(), attributes);
        Add(mConfig.PathList, path.name, path, element);
    }

    /// <summary>
    /// The first entry of a key is kept; a repeated one is logged.
    /// </summary>
    static void Add<T>(Dictionary<string, T> list, string key, T value, string element)
    {
        if (list.ContainsKey(key))
        {
            Debuger.LogError("SceneLogicHandler: " + element + " id:" + key + " Repeat!");
            return;
        }
        list.Add(key, value);
    }

    static T SetFields<T>(T target, XMLAttributes attributes)
    {
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!attributes.exists(field.Name))
            {
                if (field.FieldType == typeof(string) && field.GetValue(target) == null)
                {
                    field.SetValue(target, string.Empty);
                }
                continue;
            }
            object value = ToValue(field.FieldType, attributes.getValue(field.Name), field.GetValue(target));
            field.SetValue(target, value);
        }
        return target;
    }

    /// <summary>
    /// The text as a value of type; a text that can't be read logs an error and gives def.
    /// </summary>
    static object ToValue(Type type, string text, object def)
    {
        try
        {
            if (type == typeof(string) || type == typeof(object))
                return text;
            if (type == typeof(int))
                return int.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(float))
                return float.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(bool))
                return text == "1" || (text != "0" && bool.Parse(text));
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (type == typeof(Vector3))
                return ToVector3(text);
            if (type == typeof(Bounds))
            {
                string[] v = text.Split(',');
                return new Bounds(ToVector3(v[0] + "," + v[1] + "," + v[2]), ToVector3(v[3] + "," + v[4] + "," + v[5]));
            }
            if (type == typeof(JSONObject))
                return new JSONObject(text);
            if (type == typeof(List<string>))
            {
                List<string> words = new List<string>();
                foreach (string word in text.Split(','))
                {
                    if (word.Length > 0)
                        words.Add(word);
                }
                return words;
            }
            if (type == typeof(List<Vector3>))
            {
                List<Vector3> points = new List<Vector3>();
                foreach (string point in text.Split(';'))
                {
                    if (point.Length > 0)
                        points.Add(ToVector3(point));
                }
                return points;
            }
        }
        catch (Exception)
        {
        }
        Debuger.LogError("SceneLogicHandler: can't read \"" + text + "\" as " + type.Name);
        return def;
    }

    static Vector3 ToVector3(string text)
    {
        string[] v = text.Split(',');
        return new Vector3(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture), float.Parse(v[2], CultureInfo.InvariantCulture));
    }
}
