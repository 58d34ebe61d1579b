using UnityEngine;
using PackTool;

/// <summary>
/// 技能范围提示: how a skill shows and aims its area while it is prepared. The skill table text is
/// "pointType|length|size|minLimit|forwardIfMinLimit", pointType a number or a name of PointType:
/// Sector aims a cone (size = angle), Line a strip (size = width), Target a point picked on the ground
/// (size = the marker's diameter; a point nearer than minLimit is pushed out to minLimit, straight ahead
/// when forwardIfMinLimit is 1), Round a circle around the role. A length of 0 takes the skill's distance.
/// </summary>
public class SkillRangeTip
{
    public enum PointType
    {
        NONE = 0,
        Target = 1,
        Sector = 2,
        Line = 3,
        Round = 4,
    }

    public PointType pointType = PointType.NONE;
    public float length;
    public float size;
    public float minLimit;
    public bool forwardIfMinLimit;

    public SkillRangeTip(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        string[] strs = text.Split('|');
        PointType t;
        if (System.Enum.TryParse(strs[0].Trim(), true, out t) && System.Enum.IsDefined(typeof(PointType), t))
        {
            pointType = t;
        }
        else
        {
            Debuger.LogError("技能范围提示填错 " + text);
        }
        length = strs.Length > 1 ? Csv.Util.FloatParse(strs[1], 0) : 0;
        size = strs.Length > 2 ? Csv.Util.FloatParse(strs[2], 0) : 0;
        minLimit = strs.Length > 3 ? Csv.Util.FloatParse(strs[3], 0) : 0;
        forwardIfMinLimit = strs.Length > 4 && strs[4] == "1";
    }

    /// <summary>
    /// The tip of an event's own area (警示 event): its sector, strip or circle.
    /// </summary>
    public SkillRangeTip(SkillEffectShape shape)
    {
        length = shape.distance;
        switch (shape.shapeType)
        {
            case SkillEffectShape.ShapeType.Sector:
                pointType = PointType.Sector;
                size = shape.angle;
                break;
            case SkillEffectShape.ShapeType.Line:
                pointType = PointType.Line;
                size = shape.width;
                break;
            case SkillEffectShape.ShapeType.Round:
                pointType = PointType.Round;
                break;
        }
    }

    /// <summary>
    /// Shows the tip on trans (null when only preloading: preLoad then registers the prefab and nothing
    /// shows). pos is the aimed point; atPoint puts a sector, strip or circle there instead of on trans.
    /// </summary>
    public EffectSkillRangeTip Show(Transform trans, Vector3 pos, Skill skill, bool enemy = false, string prefabsName = null,
        PreLoadPrefab preLoad = null, float time = 0, bool noDestroy = false, bool atPoint = false)
    {
        float len = length == 0 && skill != null ? skill.skillPrototype.tipDistance : length;
        Vector3 pointOff = Vector3.zero;
        if (atPoint && trans != null)
        {
            pointOff = Quaternion.Inverse(trans.rotation) * (pos - trans.position);
            pointOff.y = 0;
        }
        switch (pointType)
        {
            case PointType.Sector:
                return EffectSkillRangeTip.ShowAngle(trans, len, size, enemy, prefabsName, preLoad, time, pointOff, noDestroy);
            case PointType.Line:
                return EffectSkillRangeTip.ShowLine(trans, len, size, enemy, prefabsName, preLoad, time, pointOff, noDestroy);
            case PointType.Target:
                return EffectSkillRangeTip.ShowTouchPoint(trans, pos, size, enemy, prefabsName, preLoad, time, Vector3.zero, noDestroy);
            case PointType.Round:
                return EffectSkillRangeTip.ShowCircle(trans, trans != null ? trans.position : pos, len, enemy, prefabsName, preLoad, time, pointOff, noDestroy);
        }
        return null;
    }
}
