/*
 * World boss battle state whose entry, exit and per-frame hooks are all empty overrides, so it
 * changes nothing by itself.
 */
using UnityEngine;

// 世界boss战斗控制状态
public class WorldBossBattleController : Controller
{
    public const string ST_NAME = "世界boss";

    public WorldBossBattleController()
    {

    }
    public override void OnInitState(string preCtrl, object[] para)
    {
        
    }

    public override void OnExitState(string nextCtrl=null)
    {
    }

    public override void Update()
    {

    }
}
