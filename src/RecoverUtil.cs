using UnityEngine;
using System;

/// <summary>
/// 道具能量恢复工具类
/// </summary>
public class RecoverUtil 
{
	/// <summary>
	/// 判断是否能恢复
	/// </summary>
	/// <param name="pushTime">推送时间</param>
	/// <param name="leftTime">当前能量倒计时</param>
	/// <param name="num">当前能量</param>
	/// <param name="recoverTime">恢复时间间隔</param>
	///<param name="recoverMaxLimit">能量上限</param>
	public static bool IsRecovering(DateTime pushTime, int leftTime, int num, int recoverTime, int recoverMaxLimit)
	{
		if (recoverMaxLimit < 0)
			return true;
		
		if (num >= recoverMaxLimit)
			return false;
		
		// Energy is full at pushTime + leftTime + (max - num - 1) * recoverTime. Example: num 3,
		// max 5, interval 60, leftTime 20 gives full 80 s after pushTime. A negative max means no
		// limit, so energy always keeps recovering.
		return pushTime + new TimeSpan(((recoverMaxLimit - num - 1) * recoverTime + leftTime) * 10000000L) >= ServerTimeSynch.GetServerTime();
	}
	
	/// <summary>
	/// 获取恢复动画倒计时
	/// </summary>
	/// <param name="pushTime">推送时间</param>
	/// <param name="leftTime">当前能量倒计时</param>
	/// <param name="num">当前能量</param>
	/// <param name="recoverTime">恢复时间间隔</param>
	///<param name="recoverMaxLimit">能量上限</param>
	public static int GetLeftTime(DateTime pushTime, int leftTime, int num, int recoverTime, int recoverMaxLimit)
    {
        DateTime lastRecoverTime = GetLastDate(pushTime, leftTime, num, recoverTime, recoverMaxLimit);
        // Seconds until the next point, from 1 up to recoverTime. Example: 130 s since the last
        // point at interval 60 gives 60 - 10 = 50. recoverTime must not be 0.
        return recoverTime - (int)(ServerTimeSynch.GetServerTime() - lastRecoverTime).TotalSeconds % recoverTime;
    }
    
    /// <summary>
    /// 获取当前能量
    /// </summary>
    /// <param name="pushTime">推送时间</param>
    /// <param name="leftTime">当前恢复动画倒计时</param>
    /// <param name="num">当前能量</param>
    /// <param name="recoverTime">恢复时间间隔</param>
    /// <param name="recoverMaxLimit">能量上限</param>
    public static int GetNum(DateTime pushTime, int leftTime, int num, int recoverTime, int recoverMaxLimit)
    {
        if (num >= recoverMaxLimit)
            return num;
        
        DateTime lastRecoverTime = GetLastDate(pushTime, leftTime, num, recoverTime, recoverMaxLimit);

        int seconds = (int)(ServerTimeSynch.GetServerTime() - lastRecoverTime).TotalSeconds;
        // Adds one point for each full interval since the last one and clamps the result to max.
        // Example: 150 s at interval 60 with num 2 gives 4.
        return Mathf.Clamp(seconds / recoverTime + num, 0, recoverMaxLimit);
    }

    /// <summary>
    /// 获取上次恢复时间(恢复任务动画对应时间)
    /// </summary>
    /// <param name="pushTime">推送时间</param>
    /// <param name="leftTime">当前恢复动画倒计时</param>
    /// <param name="num">当前能量</param>
    /// <param name="recoverTime">恢复时间间隔</param>
    /// <param name="recoverMaxLimit">能量上限</param>
    public static DateTime GetLastDate(DateTime pushTime, int leftTime, int num, int recoverTime, int recoverMaxLimit)
    {
        // leftTime 0 or below means a point was gained at pushTime itself.
        if (leftTime <= 0)
            return pushTime;

        leftTime = UIHelper.Clamp(leftTime, 0, recoverTime);
        // Goes back by the part of the interval already used. Example: interval 60, leftTime 20
        // gives pushTime - 40 s.
        return pushTime - new TimeSpan((recoverTime - leftTime) * 10000000L);
    }
}
