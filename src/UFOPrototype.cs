/*
 * Builds one flying-object (UFO) definition from a CSV row and answers questions about it at
 * runtime. The constructor reads the row's columns in a fixed order through a column counter,
 * parses the packed cell formats, and copies event groups from the skill manager into the two
 * event lists. The query methods pick a model by fashion, scale the spawn offset by the role's
 * size, test the lifetime, and decide when to destroy the object based on its skill and model.
 */
using UnityEngine;
using Csv;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

//ufo的数据
public class UFOPrototype
{
    //data
    public string id = string.Empty;
    public string name = string.Empty;
    public string model = string.Empty;
    public string[] type;
    public Vector3 position = Vector3.zero;
    public Vector3 modelAngle = Vector3.zero;
    public Vector3 moveAngle = Vector3.zero;
    public Vector3 size = Vector3.one;
    public bool particleScale = false;
    public float speed = 0.0f;
    /// <summary>
    /// Stored in seconds; -1 is kept as a marker meaning the object never times out (see
    /// IsTimeFinish).
    /// </summary>
    public ObscuredFloat lifeTime;
    /// <summary>
    /// Both follow flags default to true and only the mode part of the bind column changes them.
    /// </summary>
    public bool m_rotateFollowBone = true;
    public bool m_moveFollowBone = true;
    public string m_bindBone = null;
    public int m_relativePos = 0;
    public bool m_isBornPos = false;
    /// <summary>
    /// True when the relative-rotation column is empty or 0.
    /// </summary>
    public bool m_relativeRot = true;
    public int m_destroyType = 0;
    public static class DestroyType { public const int ByEvent = 1; } // m_destroyType: 1 ends with the skill (IsNeedDestroy)
    /// <summary>
    /// The 0.1 default holds only when the path-event column has no second part.
    /// </summary>
    public float m_pathNodeCreateDistance = 0.1f;
    public string m_eventgroundid = null;
    public string m_patheventgroundid = null;

    public List<EventPrototype> eventprototypes = new List<EventPrototype>();
    public List<EventPrototype> pathEventprototypes = new List<EventPrototype>();
    /// <summary>
    /// Maps a fashion name to the model that replaces the base model while that fashion is worn.
    /// </summary>
    public Dictionary<string, string> fashionChangeFx = new Dictionary<string, string>();



    public string finishUFOId = null;



    /// <summary>
    /// Reads row i in strict column order: j is incremented on every read, even for empty cells, so
    /// a new column must be read at its exact position or every later field shifts.
    /// </summary>
    public UFOPrototype(CsvReader reader, int i)
    {

        int j = 0;
        this.id = reader.getStr(i, j++);
        this.name = reader.getStr(i, j++);
        this.model = reader.getStr(i, j++);
        // An empty cell still yields a one-element array holding an empty string.
        this.type = reader.getStr(i, j++).Split('|');

        // Format "x,y,z|flag": for example "2,2,2|1" gives size (2,2,2) and particleScale true.
        // Unlike the other columns this uses float.Parse, so a malformed number throws instead of
        // logging.
        string sizeStr = reader.getStr(i, j++);
        if(sizeStr != string.Empty)
        {
            string[] strs = sizeStr.Split('|');
            string[] s = strs[0].Split(',');
            size = new Vector3(float.Parse(s[0]), float.Parse(s[1]), float.Parse(s[2]));

            int va = 0;
            if (strs.Length > 1 && int.TryParse(strs[1], out va))
                particleScale = (va == 1);

        }

        // Format "bone|mode". Mode 0 turns off both following flags, 1 keeps both on, and 3 turns
        // off rotation following only. Any other mode, or a missing mode, leaves both flags true.
        string bindStr = reader.getStr(i, j++);
        if(bindStr != string.Empty)
        {
            string[] strs = bindStr.Split('|');
            m_bindBone = strs[0];
            int va;
            if (strs.Length == 2 && int.TryParse(strs[1], out va))
            {
                if (0 == va)
                {
                    m_rotateFollowBone = false;
                    m_moveFollowBone = false;
                }
                else if (1 == va)
                {
                    m_moveFollowBone = true;
                }
                else if (3 == va)
                {
                    m_rotateFollowBone = false;
                    m_moveFollowBone = true;
                }
            }
        }

        string relativePos = reader.getStr(i, j++);
        // A non-numeric value is reset to 0, the same as an empty cell.
        if (relativePos != string.Empty && !int.TryParse(relativePos, out m_relativePos))
            m_relativePos = 0;

        string positionStr = reader.getStr(i, j++);

        // Expects three comma-separated "key=value" parts, and only the text after '=' is used.
        // For example "x=1,y=a,z=2" logs an error at y and stops, so the position becomes (1,0,0).
        // Any other part count logs an error and leaves position at zero.
        if (positionStr != string.Empty)
        {
            string[] threeVec3 = positionStr.Split(',');
            string[] strs = new string[3];
            float[] vec3nums = new float[3];
            if (threeVec3.Length == 3)
            {
                for (int k = 0; k < threeVec3.Length; k++)
                {
                    strs[k] = threeVec3[k].Split('=')[1];
                    if (!float.TryParse(strs[k], out vec3nums[k]))
                    {
                        Debuger.LogError("skill.xlsx内飞出物表配置错误,飞出位置列,ID:" + id);
                        break;
                    }
                }
                position = new Vector3(vec3nums[0], vec3nums[1], vec3nums[2]);
            }
            else
            {
                Debuger.LogError("skill.xlsx内飞出物表配置错误,飞出位置列,ID:" + id);
            }
        }

        string relativeRot = reader.getStr(i, j++);
        if (relativeRot != string.Empty)
        {
            int va;
            // The sense is inverted: 0 makes rotation relative, and any other number makes it not
            // relative.
            if (int.TryParse(relativeRot, out va))
                m_relativeRot = (0 == va) ? true : false;
            else
                Debuger.LogError("skill.xlsx内飞出物表配置错误,飞出坐标角度列,ID:" + id);
        }

        string angleStr = reader.getStr(i, j++);
        if (angleStr != string.Empty)
        {
            string[] threeVec3 = angleStr.Split(',');
            string[] strs = new string[3];
            float[] vec3nums = new float[3];

            // Same "key=value" format as the position column, but the part count is not checked;
            // fewer than three parts leave the missing axes at 0.
            for (int k = 0; k < threeVec3.Length; k++)
            {
                strs[k] = threeVec3[k].Split('=')[1];
                if (!float.TryParse(strs[k], out vec3nums[k]))
                {
                    Debuger.LogError("skill.xlsx内飞出物表配置错误,模型旋转角度列,ID:" + id);
                    break;
                }
            }
            modelAngle = new Vector3(vec3nums[0], vec3nums[1], vec3nums[2]);
        }

        // The angleStr variable is reused for the next column, the move angle.
        angleStr = reader.getStr(i, j++);
        if (angleStr != string.Empty)
        {
            string[] threeVec3 = angleStr.Split(',');
            string[] strs = new string[3];
            float[] vec3nums = new float[3];

            for (int k = 0; k < threeVec3.Length; k++)
            {
                strs[k] = threeVec3[k].Split('=')[1];
                if (!float.TryParse(strs[k], out vec3nums[k]))
                {
                    Debuger.LogError("skill.xlsx内飞出物表配置错误,移动旋转角度列,ID:" + id);
                    break;
                }
            }
            moveAngle = new Vector3(vec3nums[0], vec3nums[1], vec3nums[2]);
        }

        string speedStr = reader.getStr(i, j++);
        // On a parse failure TryParse writes 0 into speed, so a bad value logs an error and leaves
        // the speed at 0.
        if (speedStr != string.Empty && !float.TryParse(speedStr, out speed))
            Debuger.LogError("skill.xlsx内飞出物表配置错误,速度列,ID:" + id);

        var lifeTimeStr = reader.getStr(i, j++);
        float lifeTimeValue;
        // The column is in milliseconds and is converted to seconds, except for -1: 1500 becomes
        // 1.5. An empty or non-numeric cell logs an error and leaves lifeTime unassigned.
        if (float.TryParse(lifeTimeStr, out lifeTimeValue))
        {
            if(lifeTimeValue != -1f)
                lifeTimeValue /= 1000f;
            lifeTime = lifeTimeValue;
        }
        else
        Debuger.LogError("skill.xlsx内飞出物表配置错误,存在最长时间列,ID:" + id);


        //事件组列
        this.m_eventgroundid = reader.getStr(i, j++);

        if (m_eventgroundid != string.Empty)
        {
            // Needs the skill manager's event groups to be loaded before rows are built; an
            // unknown id only logs an error and leaves the list empty.
            List<EventPrototype> list = AllConfigLoad.instance.skillManager.GetEventGroup(m_eventgroundid);
            if (list != null)
            {
                this.eventprototypes.AddRange(list);
            }
            else
            {
                Debuger.LogError("ufo 事件组没有:" + m_eventgroundid);
            }
        }


        string finishVoStr = reader.getStr(i, j++);
        if (finishVoStr != string.Empty)
        {
            finishUFOId = finishVoStr;
        }


        string destroyTypeStr = reader.getStr(i, j++);
        if (destroyTypeStr != string.Empty)
        {
            // A failed parse sets m_destroyType to 0, which means IsNeedDestroy never destroys the
            // object.
            if (!int.TryParse(destroyTypeStr, out m_destroyType))
            {
                Debuger.LogError("skill.xlsx内飞出物表配置错误,技能结束销毁特效列,ID:" + id);
            }
        }



        // Format "groupId|distance", for example "id|0.5". When a second part is present but does
        // not parse, TryParse overwrites the 0.1 default with 0.
        var pathevents = reader.getStr(i, j++).Split('|');
        m_patheventgroundid = pathevents[0];

        //事件组列
        if (m_patheventgroundid != string.Empty)
        {
            List<EventPrototype> list = AllConfigLoad.instance.skillManager.GetEventGroup(this.m_patheventgroundid);
            if (list != null)
            {
                this.pathEventprototypes.AddRange(list);
            }
            else
            {
                Debuger.LogError("ufo 事件组没有:" + this.m_patheventgroundid);
            }
        }

        if(pathevents.Length == 2)
        {
            float.TryParse(pathevents[1], out this.m_pathNodeCreateDistance);
        }
        fashionChangeFx.Clear();
        // Format "fashion,model|fashion,model". Pieces with fewer than two comma parts are
        // skipped, and a repeated fashion name keeps its last model.
        string[] fs = reader.getStr(i, j++).Split('|');
        foreach(string f in fs)
        {
            if (string.IsNullOrEmpty(f))
                continue;
            string[] rs = f.Split(',');
            if (rs.Length < 2)
                continue;
            fashionChangeFx[rs[0]] = rs[1];
        }

    }

    /// <summary>
    /// Lists every model this object can show: all fashion overrides plus the base model. Only the
    /// base model is checked for duplicates; duplicate override values stay in the list.
    /// </summary>
    public List<string> GetMods()
    {
        List<string> ret = new List<string>(fashionChangeFx.Values);
        if (!ret.Contains(model))
            ret.Add(model);
        return ret;
    }

    public string GetFxCheckFashion(BaseRole r)
    {
        // A missing role or missing role data falls back to the base model.
        if (r == null || r.m_roledata == null)
            return model;
        return GetFxCheckFashion(r.m_roledata.GetCurFashion());
    }

    public string GetFxCheckFashion(string fashionName = "")
    {
        // An empty name or an unmapped fashion returns the base model.
        if (string.IsNullOrEmpty(fashionName)) return model;
        string ret;
        if (!fashionChangeFx.TryGetValue(fashionName, out ret)) return model;

        return ret;
    }

    public Vector3 GetPosOff(BaseRole role)
    {
        // Scales the configured spawn offset by the role prototype's size.
        return position * role.prototype.size;
    }

    /// <summary>
    /// time must be in seconds, matching lifeTime; a lifetime of -1 never finishes.
    /// </summary>
    public bool IsTimeFinish(float time)
    {
        if ((float)lifeTime == -1f)
            return false;
        return time >= (float)lifeTime;
    }

    /// <summary>
    /// Type 1 destroys the object when the skill stops playing or the model is missing or inactive.
    /// Type 2 destroys it only when the model is missing or inactive. Any other type, or a null
    /// skill, always returns false.
    /// </summary>
    public bool IsNeedDestroy(Skill skill, GameObject model)
    {
        if (skill != null)
        {

            var isNull = (model == null) || (!model.activeInHierarchy);
            if (m_destroyType == 1)
            {
                if (!skill.IsPlaying || isNull)
                    return true;
            }
            else if (m_destroyType == 2)
            {
                if (isNull)
                    return true;
            }
        }
        return false;
    }


}
