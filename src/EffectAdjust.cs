/*
 * Plain data for adjusting an effect: an integer direction, scale, position, angle and two
 * offsets. The nested enum numbers eight directions starting from 1.
 */
using UnityEngine;

/// <summary>
/// 特效调整类，整理特效时所用到的基础数据
/// </summary>
public class EffectAdjust
{
    public enum EffectDirection
    {
        RIGHT_DOWN = 1,
        LEFT_DOWN = 2,
        LEFT_UP = 3,
        RIGHT_UP = 4,
        DOWN = 5,
        LEFT = 6,
        UP = 7,
        RIGHT = 8,
    }
    //方向
    public int direction;
    //缩放
    public Vector3 scale;
    //位置
    public Vector3 position;
    //角度
    public Vector3 angle;
    //偏移
    public float horizontalOffset;
    public float verticalOffset;
}
