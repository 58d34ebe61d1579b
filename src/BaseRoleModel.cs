/*
 * Holds the scene objects of one role. SetModel takes an instantiated root and looks up its named
 * children: model, Title, damagefx, damageNumfx and touch. InitModel then places the root, creates
 * the skill agent and a RoleController, sizes the colliders, and finishes layers, parenting and AI
 * in ResetModel. SetModel must run first, because InitModel and the collider code read transform
 * and model, and GetYOff and FindBone need followBone and model. Clear and DestroyModel drop the
 * per-role references so the object can be set up again.
 */
using System.Collections.Generic;
using UnityEngine;




public class BaseRoleModel
{
    public const float CC_MIN_RADIUS = 1f;    //角色控制器最小半径
    public const float CC_HEITGH = 8f;        //角色控制器默认身高
    BaseRole m_role;

    
    public RolePrototype prototype;                                   //角色体型
    public Transform transform;                                      //roleroot

    public GameObject model;                                         //先获得model 再去查找虚框 和回头血位置 获得动画list

    public Transform testAngle;                                      //实例技能测试角度
    public Transform title;
    public Transform damageNumTrans;
    public Transform damageFxTrans;
    public GameObject touchBlock;

    public RoleFollowBone followBone;                        //角色头顶 上面的解释称号 回头血名称 需要的transform 

    public RoleController baseController;       //角色脚步控制器

    public float m_beHitDistance;         //判断被击中的距离，当角色控制器半径有了之后赋值

    public RoleRenderManage m_renderManage;
    public ModelMsgBase m_modelmsg;

    public Vector3 m_modelInitPos = new Vector3();

    public SkillBaseAgent skillAgent;  //技能系统

    public RoleAIAgent m_roleAI = null;     //角色AI系统
    
    /// <summary>
    /// Cache of FindBone results keyed by bone name; neither Clear nor DestroyModel empties it.
    /// </summary>
    Dictionary<string, Transform> m_bones = new Dictionary<string, Transform>();
    public BaseRoleModel(RolePrototype prototype)
    {
        this.prototype = prototype;
    }

    /// <summary>
    /// Only drops the references; the AI, controller and skill agent are not destroyed here, and a
    /// null m_roleAI makes the next ResetModel build a new AI.
    /// </summary>
    public void Clear()
    {
        m_roleAI = null;
        this.baseController = null;
        this.skillAgent = null;
    }

    /// <summary>
    /// Destroys the model's object (the one given to SetModel) and forgets it.
    /// </summary>
    public void DestroyModel()
    {
        if (transform != null)
        {
            Object.Destroy(transform.gameObject);
        }
        transform = null;
        model = null;
        Clear();
    }

    public void SetModel(GameObject obj, BaseRole role)
    {
        if (role == null)
        {
            Debuger.LogError("SetModel role null error");
            return;
        }
        if (obj == null || obj.transform == null)
        {
            Debuger.LogError("SetModel obj null error");
            return;
        }
        if (prototype == null)
        {
            Debuger.LogError("SetModel prototype null error");
            return;
        }
        // The root is stored before the child lookups and stays stored even when later children
        // are missing; only the three checks above leave this object untouched.
        transform = obj.transform;
        Transform hidden = transform.FindChild("model");

        if (hidden != null && hidden.gameObject != null)
        {
            model = hidden.gameObject;
            m_modelInitPos = model.transform.localPosition;
            // Props, traps and neutral-team roles render on the "Default" layer and all others on
            // "RenderRole"; the role's m_isMe flag is passed along as well.
            m_renderManage = new RoleRenderManage(model, role.m_isMe, (ExtraRoleManage.IsPropOrTrap(role.prototype) || role.m_team == IObject.Team.Neutral) ? "Default" : "RenderRole");
        }
        else
            Debuger.LogError("模型缺少model层, 模型id:" + prototype.modId);

        title = transform.FindChild("Title");

        if (title != null)
        {
            followBone = new RoleFollowBone(this);
        }
        else
            Debuger.LogError("模型缺少Title层, 模型id:" + prototype.modId);

        this.damageFxTrans = transform.FindChild("damagefx");
        this.damageNumTrans = transform.FindChild("damageNumfx");
        // Without a damageNumfx child, damage numbers use the Title transform, which may itself be
        // null.
        if (this.damageNumTrans == null)
        {
            this.damageNumTrans = title;
        }

        Transform t = transform.FindChild("touch");
        if (t != null)
        {
            this.touchBlock = t.gameObject;
        }
        else
        {
            this.touchBlock = null;
        }
    }

    private void SetTouchBlock()
    {
        if(this.touchBlock == null)
        {
            return;
        }
        // The touch block only reports contacts if it has a Collider; that collider becomes a
        // trigger, gets a BaseColliderMsg (an existing one is reused), and the controller keeps it
        // as colliderTriggerMsg. This runs from CreateController once baseController is set.
        Collider touchCollider = this.touchBlock.GetComponent<Collider>();
        if (touchCollider != null)
        {
            touchCollider.isTrigger = true;
            BaseColliderMsg msg = this.touchBlock.GetComponent<BaseColliderMsg>();
            if (msg == null)
            {
                msg = this.touchBlock.AddComponent<BaseColliderMsg>();
            }
            this.baseController.colliderTriggerMsg = msg;
        }

    }

    void ResetModel()
    {
        ComLayer.InitRoleLayer(m_role, transform.gameObject);

        // Set after InitRoleLayer, so the root ends up on the controller's initLayer whatever that
        // call did to it.
        transform.gameObject.layer = this.baseController.initLayer;

        transform.parent = RoleManager.GetNpcRoot();
        if (m_role is Npc)
        {
            transform.gameObject.name = transform.gameObject.name + m_role.objid;
        }

        if (null == m_modelmsg && null != model)
            m_modelmsg = model.GetComponent<ModelMsgBase>();


        if (m_roleAI == null) //只new一次
        {
            m_roleAI = new RoleAIAgent(m_role);
        }

        // Relies on InitModel having called SkillBaseAgent.Create for this role just before.
        m_role.skillAgent.InitLogic();
    }

    public void InitModel(BaseRole role, Vector3 pos, Quaternion rot, bool changeModel = true)
    {
        if (this.prototype == null)
        {
            Debuger.LogError("baserolemodel prototype null");
        }
        // Needs a successful SetModel, since transform is used directly; a null prototype is only
        // logged here.
        this.transform.position = pos;
        this.transform.rotation = rot;
        this.transform.gameObject.tag = "Player";

        this.m_role = role;
        SkillBaseAgent.Create(this.m_role);
        CreateController(this.transform.gameObject, changeModel);

        ResetModel();

    }

    private bool CreateController(GameObject go, bool changeModel)
    {

        CapsuleCollider rootCollider = this.transform.GetComponent<CapsuleCollider>();

        Vector3 pos = this.transform.position;

        // A controller is added only when the root has none; otherwise baseController keeps
        // whatever reference it already held.
        if (go.GetComponent<RoleController>() == null)
        {
            this.baseController = go.AddComponent<RoleController>();
            this.baseController.character = m_role;
            this.baseController.debugRoldId = m_role.m_initPrototypeId;

            this.baseController.InitBaseController(m_role.prototype.modId, this.model);
            this.baseController.m_changemodel = changeModel;

        }


        if (this.baseController == null)
        {
            Debuger.LogError("该模型没有角色控制器 id=" + go.name);
        }
        else
        {
            this.SetTouchBlock();
        }

        if (this.baseController.enabled == false)
        {
            this.baseController.enabled = true;
        }

        //设置角色控制器参数
        float radius = this.baseController.movectrl.GetColliderRadiu();
        float heigth = this.baseController.movectrl.GetColliderHeight();
        // The summoner's role ignores the controller's collider size and takes the fixed radius 1
        // and height 8.
        if (m_role.summonerData == GameData.instance.summoner)
        {
            radius = CC_MIN_RADIUS;
            heigth = CC_HEITGH;
        }

        if (radius < CC_MIN_RADIUS)
        {
            radius = CC_MIN_RADIUS;
        }
        // Giant roles keep the controller's own collider center; all others are centered at half
        // height, e.g. height 8 gives (0, 4, 0).
        Vector3 center;
        if (m_role is GiantRole)
        {
            center = this.baseController.movectrl.GetColliderCenter();
        }
        else
        {
            center = new Vector3(0, heigth / 2f, 0);
        }

        this.baseController.movectrl.SetCollider(heigth, radius, center);

        //克隆上去的建议碰撞体将它设为trigger，只作用在动画位移上
        //radius 是 实例的半径
        float collRadius = radius;

        if (rootCollider != null)
        {
            // The root capsule is forced to at least 10 high and centered at half its height, e.g.
            // height 6 becomes 10 with center y 5. For monsters it is then switched off, though
            // its radius still sets the hit distance.
            if (rootCollider.height < 10f)
            {
                rootCollider.height = 10f;
            }
            rootCollider.isTrigger = true;
            rootCollider.center = new Vector3(rootCollider.center.x, rootCollider.height / 2, rootCollider.center.z);

            collRadius = rootCollider.radius;

            if (this.prototype.category == RoleManager.RoleCategory.MONSTER)
            {
                rootCollider.enabled = false;
            }
        }

        // The capsule's radius, or the controller radius when there is no capsule, scaled by the
        // root's x scale: radius 1.5 at scale 2 gives 3.
        m_beHitDistance = collRadius * this.transform.lossyScale.x;

        if (this.m_role is Role)
        {
            // Role instances are lifted 5 units above the start position. They also get a
            // testAngle child pushed back along local z by the attackTestAnglePos config value,
            // which must parse as a float.
            this.transform.position = pos + new Vector3(0, 5, 0);
            GameObject g = new GameObject("testAngle");
            g.transform.parent = this.transform;
            g.transform.localPosition = Vector3.zero;
            g.transform.localRotation = Quaternion.identity;
            testAngle = g.transform;
            testAngle.localPosition = new Vector3(0, 0, -float.Parse(MainThread.instance.config.GetValue("attackTestAnglePos")));
        }

        return true;
    }

    public Vector3 GetYOff(float ymul)
    {
        Vector3 pos = this.transform.position;
        // Raises the root position by the follow bone's height times ymul, e.g. height 4 and ymul
        // 0.5 add 2 to y.
        pos.y += followBone.m_height * ymul;
        return pos;
    }
    public Transform FindBone(string bone)
    {
        Transform tran;
        if (m_bones.TryGetValue(bone, out tran))
        {
            return tran;
        }

        // The search starts from the model's parent. The name goes by ref, so the result is cached
        // under the name as the call leaves it, and a null result is cached too.
        tran = ObjectHelp.FindBone(this.model.transform.parent, ref bone);

        m_bones.Add(bone, tran);
        return tran;
    }


}
