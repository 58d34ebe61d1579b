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

    // A fighter as the battle sees it: a prototype, the buff agent and the attribute agent, with
    // its attributes by index (ATTRIBUTEINDEX layout) and full hp.
    class Fighter : Role
    {
        public Fighter(string id, params (int index, float value)[] attributes)
        {
            m_roleModel = new BaseRoleModel(new RolePrototype(id));
            buffAgent = new BuffRoleAgent(this);
            m_attriAgent = new RoleAttributeAgent(null);
            m_attriAgent.SetRole(this);
            ComAttribute attribute = new ComAttribute();
            foreach (var a in attributes)
            {
                attribute.SetAttribute(a.index, a.value);
            }
            m_attriAgent.SetFinalAttribute(attribute);
        }
    }

    // Damage.DamageCalculate with no random spread: the defence is taken off the attack, but a hit
    // never falls below attack * fix; a critical hit multiplies by criticalTimes + critical damage.
    [Fact]
    public void DefenceAndCriticalDecideTheHit()
    {
        ConfigBattle config = ConfigBattle.instance;
        float min = config.m_floatMinRate, max = config.m_floatMaxRate;
        config.m_floatMinRate = config.m_floatMaxRate = 1f;
        try
        {
            Fighter attacker = new Fighter("attacker", (1, 100f));
            Fighter critAttacker = new Fighter("crit", (1, 100f), (7, 2f), (9, 0.5f));
            Fighter soft = new Fighter("soft", (0, 1000f), (2, 30f));
            Fighter hard = new Fighter("hard", (0, 1000f), (2, 300f));

            Damage hit = Damage.DamageCalculate(attacker, false, 0, 0f, 1f, soft, null);
            Assert.Equal(70, hit.damage);
            Assert.False(hit.isCritical);
            Assert.Same(attacker, hit.source);

            Assert.Equal(10, Damage.DamageCalculate(attacker, false, 0, 0f, 1f, hard, null).damage);

            Damage crit = Damage.DamageCalculate(critAttacker, false, 0, 0f, 1f, soft, null);
            Assert.True(crit.isCritical);
            Assert.Equal((int)(70 * (config.m_criticalTimes + 0.5f)), crit.damage);
        }
        finally
        {
            config.m_floatMinRate = min;
            config.m_floatMaxRate = max;
        }
    }

    // ObjectHelp.GetDirEnemy (the flying blade's search ahead) casts a ray along the heading and one
    // 0.4 to either side of it: a foe 0.4 beside a heading along the z axis or the x axis, off the
    // middle ray, is found by a side ray.
    [Fact]
    public void DirectionSearchSweepsBesideAnAxisHeading()
    {
        EngineLoop.Reset();
        LayerMask.SetLayerName(12, "enemy");
        try
        {
            GameObject wolfGo = new GameObject("wolf");
            wolfGo.layer = 12;
            Fighter wolf = new Fighter("wolf");
            wolfGo.AddComponent<RoleController>().character = wolf;
            wolfGo.GetComponent<CharacterController>().radius = 0.1f;

            wolfGo.transform.position = new Vector3(0.4f, 0f, 5f);
            Assert.Same(wolf, ObjectHelp.GetDirEnemy(Vector3.zero, Vector3.forward, 0f, 10f));
            wolfGo.transform.position = new Vector3(5f, 0f, -0.4f);
            Assert.Same(wolf, ObjectHelp.GetDirEnemy(Vector3.zero, Vector3.right, 0f, 10f));
        }
        finally
        {
            LayerMask.SetLayerName(12, null);
            EngineLoop.Reset();
        }
    }

    // ObjectHelp.GetDynamicY: the height at a point is 1.5 above the highest surface the downward ray
    // meets there, a step standing on the ground as well.
    [Fact]
    public void DynamicHeightStandsAboveTheHighestSurface()
    {
        EngineLoop.Reset();
        BoxCollider ground = new GameObject("ground").AddComponent<BoxCollider>();
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        ground.size = new Vector3(10f, 1f, 10f);
        BoxCollider step = new GameObject("step").AddComponent<BoxCollider>();
        step.transform.position = new Vector3(0f, 1.5f, 0f);

        Assert.Equal(3.5f, ObjectHelp.GetDynamicY(0f, 0f));
        Assert.Equal(1.5f, ObjectHelp.GetDynamicY(3f, 3f));
        EngineLoop.Reset();
    }

    // The rigidbody mover: an extra speed set with no run speed (a skill's push) frees the body and
    // drives it at that speed, the vertical still from m_yoff.
    [Fact]
    public void RigidbodyMoverCarriesTheExtraSpeed()
    {
        EngineLoop.Reset();
        GameObject go = new GameObject("pushed");
        RoleController ctrl = go.AddComponent<RoleController>();
        RoleMoveControl move = new RoleMoveControl1(ctrl);
        move.m_agentsteering = go.AddComponent<SteeringAgentComponent>();

        move.MoveUpdate();
        move.SetExtraSpeed(new Vector3(3f, 0f, 0f), 1f);
        move.MoveUpdateLate(new Fighter("pushed"));
        Rigidbody body = go.GetComponent<Rigidbody>();
        Assert.False(body.isKinematic);
        Assert.Equal(new Vector3(3f, ctrl.m_yoff, 0f), body.velocity);
        EngineLoop.Reset();
    }

    // The AI's hp condition ("生命", "min,max" of the hp ratio), made by the factory from its
    // table row, fires only while the role's hp is inside the range.
    [Fact]
    public void HpConditionFiresWhenHpFallsIntoItsRange()
    {
        RoleAIManage.ConditionPrototype row = new RoleAIManage.ConditionPrototype();
        row.m_type = "生命";
        row.m_para = "0,0.3";
        AIConditionBase condition = AIConditionFactory.Create(row);
        Assert.True(condition.OnCreate(row.m_para));

        Fighter role = new Fighter("monster", (0, 200f));
        Assert.False(condition.IsMeet(role));
        role.hp = 60;
        Assert.True(condition.IsMeet(role));
        role.hp = 61;
        Assert.False(condition.IsMeet(role));
    }

    // A scene-logic file, read by XMLParser into SceneLogicConfig: each element fills its object,
    // enums by name, lists split, actions kept in the area or check they stand in, and the first of
    // two refresh points with one id kept.
    [Fact]
    public void SceneLogicFileFillsItsConfig()
    {
        string xml = @"<SceneLogicConfig totalTime='90' RadarMode='1' SceneSkillNpcid='boss'>
  <HangingData m_mode='Guard' m_refreshID='r1' m_guardDistance='2.5'/>
  <BornData m_position='1,0,2' m_direction='0,90,0' m_bornMothed='1'/>
  <StartActivate id='r1'/>
  <Refresh id='r1' npcids='m1,m2' team='Neutral_Enemy' maxNum='3' positions='1,0,1;2,0,2' json='{""setBorn"":{""setBorn"":{""index"":2}}}'/>
  <Refresh id='r1' npcids='other'/>
  <Area id='a1' type='Round' ori='5,0,5' radius='3'>
    <Action type='ActivaRefresh' delay='1.5' p1='r1'/>
  </Area>
  <Check name='c1'>
    <Event type='NpcIDDead' param1='m1' isOr='false'/>
    <Action type='Win' p1='true'/>
  </Check>
  <Path name='p1' radius='1' Points='0,0,0;3,0,4'/>
</SceneLogicConfig>";
        SceneLogicConfig config = new SceneLogicConfig();
        XMLParser.parseXMLFile(new SceneLogicHandler(config), xml);

        Assert.Equal(90f, config.totalTime);
        Assert.Equal(1, config.RadarMode);
        Assert.Equal("boss", config.SceneSkillNpcid);
        Assert.Equal(SceneLogicConfig.AutoPlayMode.Guard, config.HangingData.m_mode);
        Assert.Equal(2.5f, config.HangingData.m_guardDistance);
        Assert.Equal(new Vector3(1, 0, 2), config.BornList[0].m_position);
        Assert.Equal(1, config.BornList[0].m_bornMothed);
        Assert.Equal(new[] { "r1" }, config.StartActivateList);

        SceneLogicConfig.Refresh refresh = config.RefreshList["r1"];
        Assert.Single(config.RefreshList);
        Assert.Equal(new[] { "m1", "m2" }, refresh.npcids);
        Assert.True(refresh.isEnemy);
        Assert.Equal(3, refresh.maxNum);
        Assert.Equal(new Vector3(2, 0, 2), refresh.positions[1]);
        Assert.Equal(2, MonsterParam.TryGetBornMothed(refresh));
        Assert.Equal(string.Empty, refresh.flag);

        SceneLogicConfig.Area area = config.mAreaList["a1"];
        Assert.Equal(SceneLogicConfig.Area.Type.Round, area.type);
        Assert.Equal(3f, area.radius);
        SceneLogicConfig.Action activate = Assert.Single(area.actionList.actionList);
        Assert.Equal(SceneLogicConfig.ActionType.ActivaRefresh, activate.type);
        Assert.Equal(1.5f, activate.delay);
        Assert.Equal("r1", activate.param1);

        SceneLogicConfig.Check check = Assert.Single(config.CheckList);
        Assert.Equal("c1", check.name);
        SceneLogicConfig.Event dead = Assert.Single(check.evList);
        Assert.Equal(SceneLogicConfig.EventType.NpcIDDead, dead.type);
        Assert.Equal("m1", dead.param1);
        Assert.False(dead.isOr);
        Assert.Equal(SceneLogicConfig.ActionType.Win, Assert.Single(check.actionList.actionList).type);

        Assert.Equal(new Vector3(3, 0, 4), config.GetPath("p1").Points[1]);
    }
}
