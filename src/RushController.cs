/*
 * Pushes a role forward along its facing for a set distance and time, optionally with a vertical
 * arc on the model, during a skill. OnInitState reads the parameters (distance, collision type,
 * time, move type, optional finish type and text, optional height) and sets the role's layer.
 * Update applies each step until the acceleration move finishes, or, in Collider mode, until the
 * role has been blocked for over 0.3 seconds. It then exits and runs the finish event. OnExitState
 * restores the model position and releases the layer.
 */
using UnityEngine;

public class RushController : Controller
{
    private enum ColliderType
    {
		//碰到物体停止
        Collider = 0,
		//穿过
        Through = 1,
		//碰到物体停止但不同样技能
        ColliderNoFinish = 2
    }

    public const string ST_NAME = "前进";
    private AccelerationMove m_move = new AccelerationMove();
    private ParabolicMove m_ymove = new ParabolicMove();
    private float y_len;
    private float m_colliderTime = 0;
    private int m_finishType;
    private string m_finishPara;
    ColliderType m_colliderType;
    private ShareThingDelegate m_layerRes;

    public RushController()
    {

    }

    private void Init(float distance, float t_len, int moveType)
    {
        // When no time is given, t = sqrt(2d/a) with a = 100, the time to cover d from rest; d = 2
        // gives sqrt(0.04) = 0.2 s.
        float a = 100;
        if (t_len <= 0 && distance != 0)
            t_len = Mathf.Sqrt(distance * 2 / a);
        // Uses local forward; Update multiplies the z step by the role's world forward.
        m_move.PlaySpeed(distance, t_len, (AccelerationMove.Type)moveType, Vector3.forward);
        if (y_len != 0)
        {
            m_ymove.PlaySpeed(0, y_len, 0, t_len, (AccelerationMove.Type)moveType, baseController.transform.forward);
        }
    }

    public override void OnInitState(string preCtrl, object[] para)
    {
        y_len = 0;
        // Parameter 7, when present, is the arc height; it must be read before Init, which starts
        // the vertical move only when it is nonzero.
        if (para.Length > 6)
        {
            y_len = (float)para[6];
        }
        Init((float)para[0], (float)para[2], (int)para[3]);
        m_colliderType = (ColliderType)(int)para[1];
        if (m_colliderType == ColliderType.Through)
        {
            m_layerRes = baseController.character.SetRoleLayer("noCollierRole");
        }
        else
        {
            m_layerRes = baseController.character.SetRoleLayer("Default");
        }
        // Finish type and finish text come as a pair in parameters 5 and 6.
        if (para.Length > 4)
        {
            m_finishType = (int)para[4];
            m_finishPara = (string)para[5];
        }
        else
        {
            m_finishType = 0;
            m_finishPara = string.Empty;
        }        
    }
    public override void Update()
    {
        bool isFinish = false;
        if (m_move.IsFinish())
        {
            isFinish = true;
        }
        else
        {
            //参考HalfAccelerationController:Update()
            Vector3 dir = baseController.transform.forward;
            float len = m_move.UpdateMove().z;
            if (y_len != 0)
            {
                Vector3 pos = baseController.character.model.transform.localPosition;
                pos.y += m_ymove.UpdateMove().y;
                baseController.character.model.transform.localPosition = pos;
            }
            m_baseController.movectrl.SetMovement(dir * len);

            // Only the Collider type accumulates blocked time, and any frame without a collision
            // resets the timer.
            if ((m_baseController.movectrl.IsColliderOther()) && m_colliderType == ColliderType.Collider)
            {
                m_colliderTime += Time.deltaTime;
                if (m_colliderTime > 0.30f)
                {
                    isFinish = true;
                }
            }
            else
                m_colliderTime = 0;
        }

        if (isFinish)
        {
            ExitController();
            FinishEvent();
        }
    }

    private void FinishEvent()
    {
        Skill skill = baseController.character.skillAgent.GetCurSkill();
        if (skill != null)
        {
            // Type 1 stops the current skill and type 2 plays the event group named by the finish
            // text; other values do nothing.
            if (m_finishType == 1)
            {
                baseController.character.skillAgent.StopSkill();
            }
            else if (m_finishType == 2)
            {
                EventManage.PlayEventGrounp(skill, baseController.character, m_finishPara);
            }
        }
    }

    public override void OnExitState(string nextCtrl)
    {
        if (y_len != 0)
        {
            baseController.character.model.transform.localPosition = baseController.character.m_roleModel.m_modelInitPos;
        }
        //还原层
        m_layerRes.Release();
    }

    public override bool OnChangeController(string ctrlname, object[] para)
    {
        //此控制器执行的技能期间不能被打断
        return false;
    }
}
