/// <summary>
/// 障碍物，只能和敌人碰撞
/// </summary>
public class ObstacleButEnemy : Obstacles
{

    public override string GetColliderLayer()
    {
        // Puts its colliders on this layer instead of the base class's layer.
        return "ObstacleButEnemy";
    }

    public override bool IsPathSystemObstacle()
    {
        // False keeps FootprintComponent2 off its colliders.
        return false;
    }

    public override void Free()
    {
        BaseRolePool.Free(this);
    }

    public static ObstacleButEnemy Create(RolePrototype p, Room.MonsterData data)
    {
        ObstacleButEnemy obj = BaseRolePool.Create<ObstacleButEnemy>();
        // Reset clears pooled state before CreateObject reuses the instance.
        obj.Reset();
        obj.CreateObject(p, data);
        return obj;
    }
}
