/*
 * Names for physics and render layers and tags, plus helpers that resolve those names to layer
 * indices and apply them to roles, renderers, hierarchies and camera culling masks. A static
 * instance caches four often-used indices when the type is initialized. Every name lookup goes
 * through GetLayer, which maps unknown names to layer 0.
 */
using UnityEngine;

public class ComLayer
{
    public const string Default = "Default";
    public const string NoColRole = "noCollierRole";

    public const string ME = "me";
    public const string FRIEND = "friend";
    public const string ENEMY = "enemy";
    public const string ENEMYCollider = "enemyCollider";
    public const string ObstacleButFriend = "ObstacleButFriend";
    public const string ObstacleButEnemy = "ObstacleButEnemy";
    public const string DEAD = "dead";
    public const string BROKEN = "broken";

    public const string RenderRole = "RenderRole";
    public const string CG = "fxColEach";
    public const string FX = "fx";
    public const string DefaultLayer = "Default";
    public const string Terrains = "Terrains";
    public const string UIHight = "UI_HIGHT";
    public const string NGUI = "NGUI";
    public const string TAG_ROLE = "Player";

    public const string TAG_PATH_OBSTACLE = "pathObstale";

    /// <summary>
    /// Built during static initialization, so the cached indices reflect the layer table at the
    /// first use of ComLayer.
    /// </summary>
    public static ComLayer instance = new ComLayer();

    public int Layer_ObstacleButEnemy;
    public int Layer_Terrains;
    public int Layer_UIHight;
    public int Layer_NGUI;

    public ComLayer()
    {
        Layer_ObstacleButEnemy = GetLayer(ObstacleButEnemy);
        Layer_Terrains = GetLayer(Terrains);
        Layer_UIHight = GetLayer(UIHight);
        Layer_NGUI = GetLayer(NGUI);
    }


    public static int GetLayer(string layer)
    {
        // NameToLayer returns -1 for an unknown name. That value, or anything outside 0–31,
        // becomes 0 (the Default layer) instead of an invalid index.
        int la = LayerMask.NameToLayer(layer);
        if (la >= 0 && la <= 31)
        {
            return la;
        }
        return 0;
    }
    public static int GetMask(params string[] layerNames)
    {
        // Names that match no layer contribute no bits to the resulting mask.
        return LayerMask.GetMask(layerNames);
    }
    public static void SetRoleLayerSimple(BaseRole role, string layer)
    {
        role.baseController.gameObject.layer = ComLayer.GetLayer(layer);
    }

    public static ShareThingDelegate SetRoleLayer(BaseRole role, string layer)
    {
        // Captured now, so the restore callback puts back the layer the object had when
        // SetRoleLayer was called, not the one it has when restore runs.
        int oldLayer = role.baseController.gameObject.layer;
        // Registered under a key built from the role's objid, giving one entry per role. The first
        // callback applies the new layer and the second restores the old one.
        ShareThingDelegate del = ShareThingManage.Push(
            "role_layer_" + role.objid,
                (obj) =>
                {
                    role.baseController.gameObject.layer = ComLayer.GetLayer(layer);
                },
                (obj) =>
                {
                    role.baseController.gameObject.layer = oldLayer;
                });
        return del;
    }

    /// <summary>
    /// 隐藏主线渲染
    /// </summary>
    public static void GuoChangeHideFilter(GameObject root)
    {
        int bitMask = (1 << ComLayer.GetLayer(ComLayer.RenderRole));
        // XOR with -1 flips every bit, giving a mask with only the RenderRole bit cleared. For
        // example, if RenderRole is layer 9, 1 << 9 = 512 and the result is ~512. If the layer is
        // undefined, GetLayer returns 0 and the Default bit is cleared instead.
        bitMask = bitMask ^ -1;
        // GetComponentsInChildren without includeInactive skips cameras on inactive objects, so
        // they keep their mask.
        Camera[] cams = root.GetComponentsInChildren<Camera>();
        foreach (Camera cam in cams)
        {
            cam.cullingMask = ( bitMask ) & cam.cullingMask;
        }
    }

    public static void GuoChangeShowFilter(GameObject root)
    {
        int bitMask = (1 << ComLayer.GetLayer(ComLayer.RenderRole));

        Camera[] cams = root.GetComponentsInChildren<Camera>();
        foreach (Camera cam in cams)
        {
            // OR sets the RenderRole bit again; cameras that already had it are unchanged.
            cam.cullingMask = ( bitMask ) | cam.cullingMask;
        }
    }

    /// <summary>
    /// Only picks a layer and stores it in baseController.initLayer; the object's current layer is
    /// left alone. The checks run in order, so an enemy summon gets NoColRole and an enemy remote
    /// player gets an enemy layer.
    /// </summary>
    public static void InitRoleLayer( BaseRole role, GameObject go)
    {
        int layer ;
        if (role.m_teamFlg == 0)
        {
            layer = GetLayer(ComLayer.ME);
        }
        else
        {
            if (role is SceneAgumentation
                || role is GiantRole)
            {
                // These role types return without writing initLayer, which keeps whatever it
                // already held.
                return;
            }
            else if( role is SummonFollow)
            {
                layer = GetLayer(ComLayer.NoColRole);
            }
            else if (role.m_team == IObject.Team.Enemy && role.prototype.enemyColliderNoColliderRole)
            {
                layer = GetLayer(ComLayer.ENEMYCollider);
            }
            else if (role.m_team == IObject.Team.Enemy)
            {
                layer = GetLayer(ComLayer.ENEMY);
            }
            else if (role.HasFlag("remote_player"))
            {
                layer = GetLayer(ComLayer.NoColRole);
            }
            else if (role is Role || role.m_team == IObject.Team.Self)
            {
                layer = GetLayer(ComLayer.FRIEND);
            }
            else
            {
                // Roles that match none of the earlier tests fall back to the enemy layer.
                layer = GetLayer(ComLayer.ENEMY);
            }
        }
        role.baseController.initLayer = layer;
    }
    //设置Renderer层
    public static void SetRenderLayer(GameObject go , string layer)
    {
        Renderer[] arrRenderer = go.GetComponentsInChildren<Renderer>();
        if (arrRenderer != null)
        {
            for (int i = 0; i < arrRenderer.Length; i++)
            {
                // Only objects that carry a Renderer are changed, not their parents or siblings
                // without one.
                arrRenderer[i].gameObject.layer = GetLayer(layer);
            }
        }
    }

    //递归设置go下的所有子节点
    public static void SetLayerInHierarchy(GameObject go, int layer)
    {
        // Recurses through every child via the transform, inactive ones included. The index is
        // used as given, without a range check.
        go.layer = layer;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Transform node = go.transform.GetChild(i);
            SetLayerInHierarchy(node.gameObject, layer);
        }
    }


}
