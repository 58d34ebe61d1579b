/*
 * Singleton cache for war-studio boss model prefabs and boss item data. Boss types are queued in
 * waitingLoad with a model name. BeginLoadBossPrefab starts a coroutine on MainThread that loads
 * them one at a time: BeginLoadBossModel picks the next queued entry, PrefabLoad calls back
 * LoadModelFinished, and that stores the prefab, removes the entry and picks the next one. Once no
 * name is left, isAllModelLoaded lets the coroutine call the finished handler. Static helpers map
 * boss types to command numbers, panel names and difficulty icons.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class UIWarStudioManager
{
    public static string enableNormalSpriteName = "ui_button_anniu01";
    public static string disableNormalSpriteName = "ui_button_anniu03";
    public static string enablePressedSpriteName = "ui_button_anniu02";
    public static string disablePressedSpriteName = "ui_button_anniu03";
    public static string RedBuffModelName = "mod_huoquan_01_ui";
    public static string BlueBuffModelName = "mod_bingguan_01_ui";
    public static string BigDragonModelName = "mod_dalong_01_ui";
    public static string SmallDragonModeName = "mod_feilong_01_ui";

    public delegate void WarStudioAllModelLoadFinishedDelegate();
    /// <summary>
    /// Stored by BeginLoadBossPrefab and called once the queue is empty, or straight away when
    /// nothing was queued; each new call replaces it.
    /// </summary>
    WarStudioAllModelLoadFinishedDelegate mAllModelLoadFinishedHandle;

    public UIWarStudioData currentStudioData;
    //模型资源加载完成
    private bool isAllModelLoaded;
    /// <summary>
    /// Loaded prefabs by boss type. AddModelWithBossType refuses duplicates, so each type is loaded
    /// at most once until Clear.
    /// </summary>
    private Dictionary<WarStudioBossType, GameObject> res = new Dictionary<WarStudioBossType, GameObject>();
    //正在等待加载模型
    private Dictionary<WarStudioBossType, string> waitingLoad = new Dictionary<WarStudioBossType, string>();

    #region 当前加载的模型信息缓存
    /// <summary>
    /// The one entry in flight; None and an empty name mean nothing is loading.
    /// </summary>
    WarStudioBossType currentLoadBossType;
    public object activityBossData;
    string currentLoadModelName = string.Empty;
    #endregion
    //Bossitem data 表
    private Dictionary<WarStudioBossType, UIWarStudioBossItemData> bossItemDatas = new Dictionary<WarStudioBossType, UIWarStudioBossItemData>();
    private static UIWarStudioManager instance;
    private int loadCount;

    public static SummonerData lastRuneBossData;
    public static bool isInRuneBossTime = false;
    public static bool isInRuneBattle = false;
    public static bool isInRuneBattleWinOrLose = false;
    public static UIWarStudioRuneInfosData lastRuneOpInfos;
    public static int currentRuneBossIndex = -1;
    public static bool isLoadingWarStudioPanel = false;

    /// <summary>
    /// Created on first access and kept afterwards; Clear empties its caches but keeps the
    /// instance.
    /// </summary>
    public static UIWarStudioManager Instance {
        get {
            if (instance == null) {
                instance = new UIWarStudioManager();
            }
            return instance;
        }
    }

    public GameObject GetModelWithBossType(WarStudioBossType bossType) {
      
        GameObject bossModelPrefab = null;
        res.TryGetValue(bossType, out bossModelPrefab);

        return bossModelPrefab;
    }

    public bool AddModelWithBossType(WarStudioBossType bossType, GameObject bossModelPrefab) {
        if (bossType == WarStudioBossType.None) {
            Debuger.LogError("添加的模型类型不存在.");
            return false;
        }
        if (bossModelPrefab == null) {
            Debuger.LogError("添加的模型为NULL");
            return false;
        }
        if (res.ContainsKey(bossType)) {
            Debuger.LogError("添加的模型已存在");
            return false;
        }

        res.Add(bossType, bossModelPrefab);

        return true;
    }

    public bool HasBossModelWithBossType(WarStudioBossType bossType) {
        return res.ContainsKey(bossType);
    }

    public bool AddWaitLoadBossModel(WarStudioBossType bossType,string bossModelName) {
        // Returns false without queuing for an empty name, the None type, or a type that is
        // already loaded or already waiting.
        if (string.IsNullOrEmpty(bossModelName) || bossType == WarStudioBossType.None) {return false;}
        if (res.ContainsKey(bossType)) {return false;}
        if (waitingLoad.ContainsKey(bossType)) {return false;}
       

        waitingLoad.Add(bossType,bossModelName);

        return true;
    }

    public bool HasWaitLoadingRes() {
        return waitingLoad.Count == 0 ? false : true;
    }

    public void BeginLoadBossPrefab(WarStudioAllModelLoadFinishedDelegate loadFinishedHandle = null) {
        mAllModelLoadFinishedHandle = loadFinishedHandle;
      
        if (HasWaitLoadingRes()) {
            isAllModelLoaded = false;
            // Resets the in-flight entry before the coroutine picks the first one.
            ResetCurrentWaitLoad();
            MainThread.instance.StartCoroutine(StartLoadModel());
        } else {
            if (mAllModelLoadFinishedHandle != null) {
                mAllModelLoadFinishedHandle();
            }
        }
    }

    public IEnumerator StartLoadModel() {
        BeginLoadBossModel();
        // Checks once per frame. The flag is cleared again before the handler runs, so the next
        // batch starts from false.
        while (!this.isAllModelLoaded) {
            yield return 0;
        }
        this.isAllModelLoaded = false;
        if (mAllModelLoadFinishedHandle != null) {
            mAllModelLoadFinishedHandle();
        }
    }

    private void BeginLoadBossModel() {
        GetLoadModelName();
        if (string.IsNullOrEmpty(currentLoadModelName)) {
            isAllModelLoaded = true;
        } else {
            isAllModelLoaded = false;
            // The boss type and model name travel with the request as args, so LoadModelFinished
            // can check that the result belongs to the entry in flight.
            PackTool.PrefabLoad.Load(currentLoadModelName,LoadModelFinished, new object[] { currentLoadBossType, currentLoadModelName }, false,false);
        }
    }
    private void LoadModelFinished(GameObject bossModelPrefab, object args) {
        // A null prefab is only logged. The entry is still removed below, so a failed load is not
        // retried.
        if (bossModelPrefab == null) {
            Debuger.LogError("Load current ModelName:" + currentLoadModelName + ",current bossType:" + currentLoadBossType.ToString() + ",NULL");
        } else {
            object[] argsNew = (object[])args;
            WarStudioBossType bossType = (WarStudioBossType)argsNew[0];
            string modelName = (string)argsNew[1];
          
            if (bossType == currentLoadBossType && modelName == currentLoadModelName) {
                if (!AddModelWithBossType(currentLoadBossType, bossModelPrefab)) {
                    Debuger.LogError("添加:" + currentLoadModelName + ",失败!");
                }
            }else {
                Debuger.LogError("加载模型完成，而当前加载的名称不一致:当前加载，" + currentLoadModelName + ",完成的模型:" + modelName);
            }
           
        }
      
        // Removing the in-flight entry before picking the next one is what moves the queue
        // forward; without it GetLoadModelName would pick the same entry again and the loading
        // chain would never end.
        RemoveCurrentWaitLoad();
        BeginLoadBossModel();
    }

    private void RemoveCurrentWaitLoad() {
       
        if (currentLoadBossType != WarStudioBossType.None) {
            if (HasWaitLoadingRes()) {
                waitingLoad.Remove(currentLoadBossType);
                ResetCurrentWaitLoad();
            }
        }
    }
    private void ResetCurrentWaitLoad() {
        currentLoadBossType = WarStudioBossType.None;
        currentLoadModelName = string.Empty;
    }

    public string GetModelNameWithBossType(WarStudioBossType bossType) {
        string modelName = string.Empty;
        waitingLoad.TryGetValue(bossType, out modelName);
        return modelName;
    }

    /// <summary>
    /// Takes the first entry, in dictionary order, that has a real type and a non-empty name. When
    /// none is left, both in-flight fields stay reset and the empty name ends the loading.
    /// </summary>
    private string GetLoadModelName() {
        ResetCurrentWaitLoad();
        foreach (KeyValuePair<WarStudioBossType, string> kv in waitingLoad) {
           
            if (kv.Key != WarStudioBossType.None && !string.IsNullOrEmpty(kv.Value)) {
                currentLoadBossType = kv.Key;
                currentLoadModelName = kv.Value;
                break;
            }
        }
       
        return currentLoadModelName;
    }
   
    /// <summary>
    /// Replaces any earlier data for the same type, unlike AddModelWithBossType, which rejects
    /// duplicates.
    /// </summary>
    public bool AddBossItemData(WarStudioBossType bossType, UIWarStudioBossItemData bossItemData) {
        if (bossType == WarStudioBossType.None) { Debuger.LogError("增加的BossItem数据的类型为None"); return false;}
       
        if (bossItemData == null) {Debuger.LogError("增加的BossItemData为NULL."); return false;}
        
        UIWarStudioBossItemData cacheData = null;
        if (bossItemDatas.TryGetValue(bossType,out cacheData)) {
            bossItemDatas.Remove(bossType);
        }
        bossItemDatas.Add(bossType, bossItemData);
      
        return true;
    }

    public UIWarStudioBossItemData GetBossItemData(WarStudioBossType bossType) {
     
        UIWarStudioBossItemData bossItemData = null;

        bossItemDatas.TryGetValue(bossType,out bossItemData);

        return bossItemData;
    }

    /// <summary>
    /// The gold, escaped and small dragon bosses share command number 6; every other type gets
    /// int.MinValue.
    /// </summary>
    public static int GetSocketMsgCmdNum(WarStudioBossType bossType) {
      
        switch (bossType) {
            case WarStudioBossType.GoldBoss:
            case WarStudioBossType.EscapedBoss:
            case WarStudioBossType.SmallDragonBoss:
                  return 6;
            default:
                return int.MinValue;
        }
    }
    /// <summary>
    /// The same three boss types open the difficulty panel; every other type gets an empty name.
    /// </summary>
    public static string GetAttackOpenPanelName(WarStudioBossType bossType) {
        switch (bossType) {
            case WarStudioBossType.GoldBoss:
            case WarStudioBossType.EscapedBoss:
            case WarStudioBossType.SmallDragonBoss:
                return UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_WAR_STUDIO_CHOOSE_DIFFICULTY_PANEL);
              
            default:
                return string.Empty;
        }
    }
    /// <summary>
    /// 根据难度之返回难度选择界面的 图标的 SpriteName 名称
    /// </summary>
    public static string GetDifficultyChooseIconName(int difficulty = -1) {
       
        // Difficulties 1 to 3 map to their own gold box icons; any other value, including the
        // default -1, falls back to one shared icon.
        switch (difficulty) {
            case 1: return "ui_goldbox_1";
            case 2: return "ui_goldbox_2";
            case 3: return "ui_goldbox_3";
            default: return "ui_zhanzhengxueyuan_shuo";
        }
        
    }
    
    /// <summary>
    /// Drops cached prefabs, queued loads and item data. The in-flight fields, the loaded flag and
    /// the static rune fields are left as they are.
    /// </summary>
    public void Clear() {
        res.Clear();
        waitingLoad.Clear();
        bossItemDatas.Clear();
    }
}
