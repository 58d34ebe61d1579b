using SimpleAI.Navigation;
using UnityEngine;
using Xunit;

[Collection("EngineLoop")]
public class BattleTests
{
    // ComLayer.SetRoleLayer and the scene-action stop share one stack a tag: the newest holder's
    // setting is in force, releasing it re-applies the one below, and the original comes back only
    // when the last holder lets go.
    [Fact]
    public void SharedRoleLayerIsRestoredOnlyWhenTheLastHolderReleases()
    {
        string layer = "Default";
        ShareThingDelegate through = ShareThingManage.Push("role_layer_test", o => layer = "noCollierRole", o => layer = "Default");
        ShareThingDelegate hidden = ShareThingManage.Push("role_layer_test", o => layer = "Hide", o => layer = "Default");
        Assert.Equal("Hide", layer);

        hidden.Release();
        Assert.Equal("noCollierRole", layer);

        through.Release();
        Assert.Equal("Default", layer);
        Assert.Null(ShareThingManage.GetManage("role_layer_test"));
    }

    // The level's path object (PathInit) with ground everywhere and a wall across the middle but for
    // a gap at its end: an agent sent to a point behind the wall walks round it through the gap and
    // never steps on a blocked cell.
    [Fact]
    public void AgentWalksRoundAWallToItsTarget()
    {
        EngineLoop.Reset();
        // Built inactive, as a prefab is: the grid's size is set before its Awake.
        GameObject pathGo = new GameObject("path_test");
        pathGo.SetActive(false);
        PathGridComponent gridComponent = pathGo.AddComponent<PathGridComponent>();
        gridComponent.m_numberOfRows = 20;
        gridComponent.m_numberOfColumns = 20;
        gridComponent.m_cellSize = 1f;
        pathGo.AddComponent<PathManagerComponent>();
        pathGo.AddComponent<ObstacleGridComponent>();
        pathGo.AddComponent<PathInit>();
        pathGo.SetActive(true);
        EngineLoop.Step();

        PathGrid grid = PathInit.s_grid.PathGrid;
        for (int c = 0; c < 20; c++)
        {
            for (int r = 0; r < 20; r++)
            {
                grid.SetTerrainsSolidity(c, r, true);
            }
        }
        for (int c = 0; c < 17; c++)
        {
            grid.SetFixSolidity(c, 10, true);
        }
        PathInit.s_obstacle.Init();
        Assert.True(PathInit.IsPosObstacle(new Vector3(5.5f, 0, 10.5f)));
        Assert.False(PathInit.IsPosObstacle(new Vector3(18.5f, 0, 10.5f)));

        GameObject target = new GameObject("target");
        target.transform.position = new Vector3(2.5f, 0, 15.5f);
        GameObject agentGo = new GameObject("agent");
        agentGo.transform.position = new Vector3(2.5f, 0, 4.5f);
        NavigationAgentComponent agent = agentGo.AddComponent<NavigationAgentComponent>();
        SteeringAgentComponent steering = agentGo.GetComponent<SteeringAgentComponent>();
        agentGo.GetComponent<PathAgentComponent>().m_pathManager = PathInit.s_pathManage;
        steering.m_targetIsMove = false;
        agent.MoveToGameObject(target, 10000f);
        steering.StartSteering();

        bool crossedWall = false;
        bool reached = EngineLoop.RunUntil(() =>
        {
            crossedWall |= PathInit.IsPosObstacle(agentGo.transform.position);
            return steering.IsFinish();
        }, 2000);

        Assert.True(reached);
        Assert.False(crossedWall);
        Assert.True(Vector3.Distance(agentGo.transform.position, target.transform.position) < 0.2f);
        EngineLoop.Reset();
    }
}
