/*
 * Registers battle prefabs with ObjectPool ahead of use. PreLoadBattleRes queues the HUD number
 * and radar arrow prefabs plus the three effect names held in the static fields, while PreLoadRes
 * queues one further prefab with its third argument set to true.
 */
using UnityEngine;
public class RoleBattleRes
{
    public static string effectChangeRole = "fx_katpai_shanyao"; 
    public static string fx_jiantou = "fx_jiantou_root";
    public static string fx_shake2_role = "fx_shake2_role";

    public static void PreLoadBattleRes(PackTool.PreLoadPrefab prload)
    {
        ObjectPool.AddPrefab(@"HUDNumber", prload, false, 20);
        ObjectPool.AddPrefab(@"HUDRadarArrow", prload, false, 10);
        ObjectPool.AddPrefab(effectChangeRole, prload, false, 1);
        ObjectPool.AddPrefab(fx_jiantou, prload, false, 1);
        ObjectPool.AddPrefab(fx_shake2_role, prload, false, 1);
    }
    public static void PreLoadRes(PackTool.PreLoadPrefab prload)
    {
        ObjectPool.AddPrefab("fx_humen_prj_root", prload, true, 1);
    }
}
