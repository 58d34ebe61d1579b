/*
 * Runs a timed battle against a single coffer boss and reports the damage dealt. Load shows the
 * level panel and the coffer panel, polling each frame until each exists. OnFinishLoad then sets
 * the camera, creates the boss and enters Prepare. Prepare pauses game time and plays the 3-2-1
 * countdown. About 4.5 seconds later, Fighting resumes time and starts the fight clock. The
 * player's death or running past cofferLevelTime leads to End, after a 3 second delay. During
 * Fighting, queued DropGold entries are spent one at a time to show gold earned from the boss's
 * lost HP. End sends the damage once, and WaitToEnd stages the victory scene and opens the score
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelLogicQiyuCoffer : LevelLogicBattle
{
    public enum State
    {
        Prepare,
        Fighting,
        End,
    }

    public enum Result
    {
        Unknown,
        Win,
        Lost,
    }

    /// <summary>
    /// Set only by Load; IsLoadFinish reports it so the level is not finished until the coffer
    /// panel has been found.
    /// </summary>
    bool isLoadDone = false;
    /// <summary>
    /// Makes EnterEnd send the finish message at most once; reset in EnterPreare.
    /// </summary>
    bool endSent = false;
	/// <summary>
	/// OnUpdate does nothing on its very first call and only flips this flag.
	/// </summary>
	bool firstUpdate = false;

    public QiyuCofferRole boss;
    /// <summary>
    /// Logic time at which Fighting began; zero is treated by OnUpdate as "fight not started", so
    /// the time limit is not checked.
    /// </summary>
    public float startFightTime = 0f;

    List<DropGold> dropGold = new List<DropGold>();
    /// <summary>
    /// Real time of the last gold drop; a new drop may start only after DROP_DUR seconds have
    /// passed since it.
    /// </summary>
    float lastDropTime = 0f;
    /// <summary>
    /// Overwritten by the dur of each drop taken from the queue, so the gap before the next drop
    /// comes from the previous entry; e.g. an entry with dur 5 keeps the next drop back 5 seconds.
    /// </summary>
    float DROP_DUR = 3f;
    float starPrepareTime = 0f;
    /// <summary>
    /// Seconds waited after starting the countdown before switching to Fighting.
    /// </summary>
    float PLAY_321_DUR = 4f;
    public UIPanelQiyuCofferDuplicate ui = null;

    UIGameLevelPanel levelPanel;

    public State state = State.Prepare;
    public Result result = Result.Unknown;

    public LevelLogicQiyuCoffer() : base()
    {
    }

    /// <summary>
    /// Panels are opened in order, and each is polled once per frame until GetPanel returns it, so
    /// ui is assigned only after the coffer panel exists.
    /// </summary>
    public override System.Collections.IEnumerator Load()
    {
        isLoadDone = false;
        MainThread.instance.nguiManager.ShowPanel("game_level", string.Empty, false);
        while (MainThread.instance.nguiManager.GetPanel("game_level") == null)
        {
            yield return 0;
        }

        MainThread.instance.nguiManager.ShowPanel("qiyuCofferDuplicate", string.Empty, false);
        while (MainThread.instance.nguiManager.GetPanel("qiyuCofferDuplicate") == null)
        {
            yield return 0;
        }
        ui = MainThread.instance.nguiManager.GetPanel("qiyuCofferDuplicate") as UIPanelQiyuCofferDuplicate;
        isLoadDone = true;
    }

    public override bool IsLoadFinish()
    {
        return isLoadDone;
    }

    public override void OnFinishLoad()
    {
        base.OnFinishLoad();

        MainThread.instance.m_cameraCtrl.SetCamera(GameCameraController.Type.Zhaodou);

        SetTimeData();

        // init ui
        levelPanel = MainThread.instance.nguiManager.GetPanel("game_level") as UIGameLevelPanel;
        levelPanel.jindu.gameObject.SetActive(false);
        levelPanel.fujiang.comboParent.SetActive(false);

        {
            // The boss is created as an enemy and its room data gives the spawn point (0, 15, 0),
            // facing forward at unit scale; LoadMonsterEnd is registered as the load callback.
            boss = RoleManager.CreateRole(QiyuConfig.BOSS_ID, IObject.Team.Enemy) as QiyuCofferRole;
            boss.m_roomData = new Room.MonsterData();
            boss.m_roomData.npcid = QiyuConfig.BOSS_ID;
            boss.m_roomData.createParam = string.Empty;

            boss.m_roomData.pos = new Vector3(0f, 15f, 0f);
            boss.m_roomData.rot = Vector3.forward;
            boss.m_roomData.scale = Vector3.one;
            boss.m_roomData.loadFun = LoadMonsterEnd;
            boss.m_roomData.loadFunp = null;
            boss.m_roomData.team = IObject.Team.Enemy;
        }

        // Entering Prepare pauses time and starts the intro coroutine that later moves to
        // Fighting.
        GotoState(State.Prepare);
    }

    /// <summary>
    /// Ignores both arguments and always adds the boss field to the current room's HP display list.
    /// </summary>
    void LoadMonsterEnd(IObject role, object p)
    {
        MainThread.instance.roomManager.GetCurrentRoom().mSceneLogic.AddToShowHpNpcList(boss);
    }

    public override void OnUpdate()
    {
		if (!firstUpdate)
		{
			firstUpdate = true;
			return;
		}
        // Time limit check on the logic clock; e.g. with cofferLevelTime 60 and startFightTime 10,
        // the loss path starts once logicTimePass passes 70.
        if (state == State.Fighting && (startFightTime != 0) && MainTime.instance.logicTimePass - startFightTime > QiyuConfig.cofferLevelTime)
        {
            GotoEnd(false);
        }

        // Starts a drop attempt whenever the interval has elapsed; DropGoldOnce does nothing while
        // the queue is empty.
        if (state == State.Fighting && Time.realtimeSinceStartup - lastDropTime > DROP_DUR)
        {
            MainThread.instance.StartCoroutine(DropGoldOnce());
        }

        // A winning End is not sent from GotoState; it is sent here once the current drop interval
        // has elapsed, so a gold drop in progress is given its time first. endSent keeps this to
        // one send.
        if (state == State.End && Time.realtimeSinceStartup - lastDropTime > DROP_DUR)
        {
            EnterEnd();
        }
    }

    /// <summary>
    /// Player death counts as a loss through the same delayed end path as a timeout.
    /// </summary>
    public override void OnPlayerDead()
    {
        Debuger.LogError("LevelLogicQiyuCoffer.OnPlayerDead()");
        GotoEnd(false);
    }

    /// <summary>
    /// Only logs an error; this level's outcome is driven through GotoEnd instead.
    /// </summary>
    public override void OnWinLost(bool win)
    {
        Debuger.LogError("LevelLogicQiyuCoffer.OnWinLost() 应该不会被触发却触发了");
    }

    /// <summary>
    /// Calls outside Fighting are ignored; the state stays Fighting during the 3 second wait in
    /// CoGotoEnd.
    /// </summary>
    public void GotoEnd(bool win)
    {
        if (state != State.Fighting)
            return;

        RoomRoot.instance.StartCoroutine(CoGotoEnd(win));
    }

    /// <summary>
    /// Waits 3 seconds, then records the result and moves to End.
    /// </summary>
    public System.Collections.IEnumerator CoGotoEnd(bool win)
    {
        if (state != State.Fighting)
            yield break;

        yield return new WaitForSeconds(3f);

        result = (win ? Result.Win : Result.Lost);
        GotoState(State.End);
    }

    /// <summary>
    /// Fighting can be entered only from Prepare, and End only from Fighting; other requests leave
    /// the state unchanged, while Prepare is always re-entered.
    /// </summary>
    void GotoState(State s)
    {
        switch (s)
        {
            case State.Prepare:
                EnterPreare();
                break;

            case State.Fighting:
                if (state != State.Prepare)
                {
                    break;
                }
                state = s;
                EnterFighting();
                break;

            case State.End:
                if (state != State.Fighting)
                {
                    break;
                }
                state = s;

                // A loss is sent at once; a win waits for OnUpdate to call EnterEnd.
                if (result == Result.Lost)
                {
                    EnterEnd();
                }
                break;
        }
    }

    /// <summary>
    /// Pauses game time if not already paused and resets result and endSent, so a new round can end
    /// and send again.
    /// </summary>
    void EnterPreare()
    {
        if (!MainTime.instance.IsGamePause())
        {
            MainTime.instance.SetGamePauseButAni();
        }

        state = State.Prepare;
        result = Result.Unknown;
        endSent = false;

        starPrepareTime = Time.realtimeSinceStartup;
        OnPlayIntro();
    }

    void OnPlayIntro()
    {
        if (!MainTime.instance.IsGamePause())
        {
            MainTime.instance.SetGamePauseButAni();
        }
		MainThread.instance.StartCoroutine(WaitToFight());
    }

    /// <summary>
    /// Waits 0.5 seconds, plays the countdown, then waits PLAY_321_DUR (4 seconds) before Fighting,
    /// about 4.5 seconds after Prepare.
    /// </summary>
    System.Collections.IEnumerator WaitToFight()
    {
        yield return new WaitForSeconds(0.5f);

        MainThread.instance.nguiManager.battleAgent.Play321Fight();
        yield return new WaitForSeconds(PLAY_321_DUR);
        GotoState(State.Fighting);
    }

    /// <summary>
    /// startFightTime is read from the same logic clock that OnUpdate compares against
    /// cofferLevelTime.
    /// </summary>
    void EnterFighting()
    {
        MainTime.instance.ResumeGamePause();

        state = State.Fighting;
        result = Result.Unknown;

        startFightTime = MainTime.instance.logicTimePass;
    }

    void EnterEnd()
    {
        if (endSent)
            return;
        endSent = true;
        if (!MainTime.instance.IsGamePause())
        {
            MainTime.instance.SetGamePauseButAni();
        }
        // Damage is max_hp minus current hp, clamped to 0 if hp exceeds max_hp; e.g. max 1000 and
        // hp 400 gives 600.
        int damage = boss.max_hp < boss.hp ? 0 : boss.max_hp - boss.hp;
        MainThread.instance.nguiManager.qiyuAgent.SendCofferFinish(damage);
    }

    /// <summary>
    /// Stops the gold animation and closes the level panel, then waits 0.3 seconds. If a scene end
    /// object exists, it stages a victory scene with a copy of the player and waits 2 seconds. In
    /// every case it then opens the score panel.
    /// </summary>
    public System.Collections.IEnumerator WaitToEnd()
    {
        ui.StopGoldAni();
        MainThread.instance.nguiManager.ClosePanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GAME_LEVEL));

        yield return new WaitForSeconds(0.3f);

        {
            GameObject sceneEnd = UILevelAgent.GetSceneEndPrefab();
            if (sceneEnd != null)
            {
                HUDRoot.HideHUD();
                Role player = MainThread.instance.roleManager.battlePlayer;
                player.buffAgent.RemoveAllTempBuff();
                
                GameObject scene;
                // A prefab is instantiated under the scene cache transform; otherwise the existing
                // scene object is simply activated.
                if(SceneCameraAwake.EndingGoIsPrefab(sceneEnd.name))
                {
                    scene = Object.Instantiate(sceneEnd) as GameObject;
                    scene.transform.parent = PackTool.SceneDestroy.GetDefault().cacheTrans;
                }
				else
				{
					scene = sceneEnd;
					scene.SetActive(true);
				}

                // The copy of the player's controller object has its RoleController disabled, and
                // any child named fx_humen_prj_root(Clone) is hidden.
                GameObject mod = Object.Instantiate(player.baseController.gameObject) as GameObject;
                mod.GetComponent<RoleController>().enabled = false;
                mod.SetActive(true);
                Transform modTran = mod.transform;

                for (int i = 0, imax = modTran.childCount; i < imax; ++i)
                {
                    GameObject modChild = modTran.GetChild(i).gameObject;
                    if (modChild.name == "fx_humen_prj_root(Clone)")
                    {
                        modChild.SetActive(false);
                    }
                }

				MainThread.instance.nguiManager.ClosePanelImmediate("xinTongShengLi");

                // 把场景和主角的位置错开, 表演结算界面
                {
                    Transform sceneTran = scene.transform;
                    modTran = mod.transform;
                    if (SceneCameraAwake.EndingGoIsPrefab(sceneEnd.name))
                    {
                        // 远离场景, 然后把主角放到场景的相机目录下
                        sceneTran.position = Vector3.right * 30000f;
                    }

					// When the camera bone exists, it is tagged MainCamera and the player copy is
					// parented under [Camera] with zeroed local position and rotation and unit
					// scale.
					Transform tc = scene.transform.FindChild("[Camera]/mod_katelinna_jingtou@victory_c/c_bone");
                    if (tc != null)
                    {
                        tc.GetComponent<Camera>().tag = "MainCamera";
                        modTran.parent = scene.transform.FindChild("[Camera]");
                        modTran.localPosition = new Vector3(0, 0, 0);
                        modTran.localEulerAngles = new Vector3(0, 0, 0);
                        modTran.localScale = Vector3.one;
                    }
                    else
                    {
						Debuger.LogError("场景的结束预制体的相机没有放在[Camera]/mod_katelinna_jingtou@victory_c/c_bone 之下，会导致结算界面不能震动");
                    }

					Transform tcHero = scene.transform.FindChild("[Camera]/mod_katelinna_jingtou@victory_c/c_hero");
                    if (tcHero != null)
                    {
                        tcHero.GetComponent<Camera>().depth = 2f;
                    }

                    // 关掉渲染主角之外的其它部分
                    Transform[] ts = Object.FindObjectsOfType(typeof(Transform)) as Transform[];
                    foreach (Transform t in ts)
                    {
                        if (t.parent != null || modTran == t || scene == t.gameObject)
                        {
                            continue;
                        }
                        string name = t.gameObject.name;

                        // 场景控制的特效..
                        if (
                            name == "MapScene" ||
                            name == "[NpcRoot]" ||
                            name.StartsWith("fx_") ||
                            name.StartsWith("mod_") ||
                            name == "[ExtraObjRoot]" ||
                            name.StartsWith("Atlas-")
                            )
                        {
                            t.gameObject.SetActive(false);
                        }
                    }

                    // 启动动作..
                    Animation modAni = modTran.Find("model").GetComponent<Animation>();
                    modAni.transform.localPosition = Vector3.zero;
                    modAni.playAutomatically = false;
                    modAni.cullingType = AnimationCullingType.AlwaysAnimate;

                    SndManage.PlaySndWord(player.prototype.id, SndManage.SndWordType.Win, null);

                    RoomRoot.instance.StartCoroutine(UILevelAgent.PlayVictorAni(modAni));
                }
                yield return new WaitForSeconds(2.0f);
            }
        }
        {
            // Stars are fixed at 3, and time is capped at the level limit; e.g. a limit of 60 and
            // a time pass of 72.8 give min(60, 72) = 60.
            UIPanelLevelScoreNew2.ScoreCxt cxt = new UIPanelLevelScoreNew2.ScoreCxt();
            cxt.star = 3;
            cxt.deadCount = MainThread.instance.roleManager.battlePlayer.m_battleTeam.battleLogic.GetDeadCount();
            cxt.deadCountLimit = 0;
            cxt.time = Mathf.Min(QiyuConfig.cofferLevelTime, (int)LevelLogicManage.instance.m_curlogic.GetTimePass());
            cxt.threeStarTime = QiyuConfig.cofferLevelTime;
            cxt.gold = 0;
            cxt.exp = 0;
            cxt.oldlv = GameData.instance.summoner.lvBeforeReward;
            cxt.oldExp = GameData.instance.summoner.expBeforeReward;
            // The gold item is added to the drop list only when QiyuAgent.obtainGold is nonzero.
            if (QiyuAgent.obtainGold != 0)
            {
                cxt.dropItems.Add(new UIPanelLevelScoreNew2.ItemData("30001", QiyuAgent.obtainGold));
            }

            // Closing the score panel calls ChangeZhucheng.
            cxt.end = () => { MainThread.instance.ChangeZhucheng(); };

            UIPanelLevelScoreNew2.Open(cxt);
        }
    }

    void OnClickRewardOk()
    {
        MainTime.instance.ResumeGamePause();
        MainThread.instance.ChangeZhucheng();
    }

    /// <summary>
    /// Queues a drop and starts it at once if the interval has elapsed during Fighting;
    /// lastDropTime is set before starting, so OnUpdate does not start a second drop in the same
    /// interval.
    /// </summary>
    public void AddDropGoldList(DropGold gold)
    {
        dropGold.Add(gold);
        if (Time.realtimeSinceStartup - lastDropTime > DROP_DUR && state == State.Fighting)
        {
            lastDropTime = Time.realtimeSinceStartup;
            MainThread.instance.StartCoroutine(DropGoldOnce());
        }
    }

    /// <summary>
    /// One queued gold drop; dur becomes the wait before the next drop.
    /// </summary>
    public class DropGold
    {
        public int gold = 0;
        public float dur = 3f;

        public DropGold(int gold, float dur)
        {
            this.gold = gold;
            this.dur = dur;
        }
    }
    /// <summary>
    /// Plays the fx_jinbi_new effect at the boss and takes the oldest queued entry. It computes
    /// lost HP as a whole percentage, e.g. max 1000 and hp 250 give 750 * 100 / 1000 = 75. It
    /// passes that to CofferDropGold and animates the returned amount.
    /// </summary>
    System.Collections.IEnumerator DropGoldOnce()
    {
        if (dropGold.Count != 0)
        {
            lastDropTime = Time.realtimeSinceStartup;

			ObjectPool.LoadPrefab(
                "fx_jinbi_new",
				null, 
				null, 
                boss.model.transform.position, 
                new Quaternion(0f, 0f, 0f, 0f), 
                true);

            DropGold drop = dropGold[0];
            dropGold.RemoveAt(0);
            DROP_DUR = drop.dur;

            int maxHp = boss.max_hp;
            int hp = boss.hp;
            int hpCut = maxHp < hp ? 0 : maxHp - hp;
            int gold = MainThread.instance.nguiManager.qiyuAgent.CofferDropGold(hpCut * 100 / maxHp);
            ui.PlayGoldAni2(gold);
        }
        yield return 0;
    }
}
