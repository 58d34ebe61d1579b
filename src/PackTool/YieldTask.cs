/*
 * Two memberless YieldInstruction marker types whose summaries describe moving to a background
 * thread and back to the foreground.
 */
using UnityEngine;
namespace PackTool
{
    /// <summary>
    /// 推出后台线程
    /// </summary>
    public class BackgroundTask : YieldInstruction
    {
        public BackgroundTask() { }
    }
    /// <summary>
    /// 回到前台
    /// </summary>
    public class ForegroundTask : YieldInstruction
    {
        public ForegroundTask() { }
    }
}
