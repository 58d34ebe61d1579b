/// <summary>
/// A summon that follows its master, set up from CreateSummonFollowCxt, which adds follow ranges, a
/// follow offset and a copy flag. After the base setup the summon is made immune to events, and its
/// "援军控制" HelperController is given the master, the offset and the ranges, using copy mode when
/// isCopy is set. OnUpdate sends it back to that controller whenever it is in "仇恨寻路" with no hatred
/// target.
/// </summary>
public class CreateSummonFollowCxt : CreateSummonCxt
{
    public float maxfollowRange;
    public float minfollowRange;
    public float offsetDis;
    public float offsetAngle;
    public bool isCopy;
}

/// <summary>
/// 跟着函数：会经常变动是否召唤成功，进入寻路状态后再次召唤会出问题
/// </summary>
public class SummonFollow : Summon
{
    protected CreateSummonFollowCxt Cxt
    {
        get { return m_cxt as CreateSummonFollowCxt; }
    }

    public bool IsCopyMasterSkill
    {
        get { return Cxt.isCopy; }
    }

    public SummonFollow(CreateSummonFollowCxt cxt)
        : base(cxt)
    {
        SetCurFashion(cxt.master, cxt.prototype.id);
        SetCanBeTriggerEvent(false);
    }

    protected override void AfterCreateGO()
    {
        base.AfterCreateGO();

        // Turns on event immunity after the base setup has run.
        buffAgent.ChangeBuffType(BuffBaseAgent.Type.ImmuneEvent, 1);

        HelperController un = (HelperController)baseController.controller.GetController("援军控制");
        un.SetHelperController(this, Cxt.master,
            Cxt.offsetDis, Cxt.offsetAngle);
        un.SetFollowRange(Cxt.maxfollowRange, Cxt.minfollowRange);

        if (Cxt.isCopy)
        {
            un.UseCopyMode();
        }
        baseController.controller.SetBornAndDefaultCtrl("援军控制", "出生");
    }

    public override void OnUpdate()
    {
        // On that frame the base update, including any first-skill or UI-skill logic, is skipped.
        if (baseController.controller.GetCurStateName() == "仇恨寻路" && this.m_hartred.GetTarget() == null)
        {
            baseController.controller.ForceChangeController("援军控制", null);
        }
        else
        {
            base.OnUpdate();
        }
    }

    public override bool IsAddHatredWhenHurt()
    {
        return false;
    }
}
