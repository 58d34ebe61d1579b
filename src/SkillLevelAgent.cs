/*
 * Handles skill levelling for one role, plus the static table lookups behind it. SkillLevelAgent
 * wraps the role's RoleDataSkill, sends upgrade and reset requests over the socket, and applies
 * the server replies in static handlers registered by Init, refreshing the skill panel, attributes
 * and hint flags. Its CanUp, CanUpMaterial and CanUpgrade checks query
 * SkillLevelEventPrototypeNew, which loads the skill level CSV into a table keyed by skill id and
 * then by level. The upgrade reply finds its role through the static roleID_Selected, so that
 * field must name the role before the reply arrives.
 */
using System.Collections.Generic;

// ********技能升级类***************
// 负责技能升级、技能材料检测等功能
public class SkillLevelAgent
{
    public RoleDataSkill skilldata;
    public UIPanelSkillNew2 panelSkillNew2;
    public string skillID_Selected;
    public int skillLV_Selected;
    /// <summary>
    /// Static and shared by all agents: the upgrade reply handler uses it to decide which role's
    /// agent to update.
    /// </summary>
    public static string roleID_Selected;

    /// <summary>
    /// Must run once before any reply arrives. The upgrade reply is registered under the same (7,
    /// 2) pair that RequestUpgrade sends, and the reset reply under the same (53, 2) pair as
    /// SendResetSkill.
    /// </summary>
    public static void Init(){
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage(7, 2, ReceiveUpgradeResult);
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage(53, 2, OnResetSkill);
    }

    /// <summary>
    /// With a nonzero code nothing happens, not even the flag refresh at the end. With code 0 the
    /// agent is looked up from roleID_Selected, not from the reply.
    /// </summary>
    public static void ReceiveUpgradeResult(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if(code == 0)
        {

            string roleID = roleID_Selected;
            RoleData roleData = GameData.instance.summoner.GetRoleDataByRoleID(roleID);
            SkillLevelAgent slAgent = roleData.skillLevelAgent;

            JSONObject jsonObj = packet.jsonObj.getJSONObject("content");
            bool success = jsonObj.getBoolean("success");
            int skillPoint = jsonObj.getInt("skillPoint");
            string skillID = jsonObj.getString("skillId");
            int skillLevel = jsonObj.getInt("skillLevel");    

            if(success)
            {
                // 升级成功
                int index = slAgent.GetSkillByName(skillID);
                // A skill id unknown to the role is ignored silently.
                if(index!=-1)
                {
                    // Learning a skill (level 1) stores a local bool keyed by the skill's slot
                    // index.
                    if (skillLevel == 1)
                    {
                        LocalDataGlobal.instance.SetBool("skill"+index,true);
                    }
                    slAgent.SetSkillLevel(index, skillLevel);

                    // Each item in the three skill trees refreshes its state, and items whose
                    // FreshState returns true get the upgrade effect.
                    for (int i = 0; i < slAgent.panelSkillNew2.skillTreeFir.Count; i++)
                    {
                        if (slAgent.panelSkillNew2.skillTreeFir.GetItem<UISkillItem>(i).FreshState())
                        {
                            slAgent.panelSkillNew2.PlayUpEffect(slAgent.panelSkillNew2.skillTreeFir.GetItem<UISkillItem>(i));
                        }
                    }
                    for (int i = 0; i < slAgent.panelSkillNew2.skillTreeSec.Count; i++)
                    {
                        if (slAgent.panelSkillNew2.skillTreeSec.GetItem<UISkillItem>(i).FreshState())
                        {
                            slAgent.panelSkillNew2.PlayUpEffect(slAgent.panelSkillNew2.skillTreeSec.GetItem<UISkillItem>(i));
                        }
                    }
                    for (int i = 0; i < slAgent.panelSkillNew2.skillTreeThi.Count; i++)
                    {
                        if (slAgent.panelSkillNew2.skillTreeThi.GetItem<UISkillItem>(i).FreshState())
                        {
                            slAgent.panelSkillNew2.PlayUpEffect(slAgent.panelSkillNew2.skillTreeThi.GetItem<UISkillItem>(i));
                        }
                    }
                    slAgent.panelSkillNew2.ResetView();
                    slAgent.panelSkillNew2.FreshReset();
                    // 播放升级特效
                    UIPanelHintEffect.HintType type = new UIPanelHintEffect.HintType();
                    type.effectPanel = null;
                    type.effectType = UIPanelHintEffect.EffectType.SkillUpgrade;
                    type.onCloseCallback = null;
                    type.itemIDAndCount = null;
                    UIPanelBase.Show<UIPanelHintEffect>(type,false);
                    SndManage.PlayUISnd(SndManage.UISndType.ui_gear_lp);

                    // A newly learned skill is set to level 1 on every role's agent at the same
                    // slot index, not only on the selected role.
                    if (skillLevel == 1)
                    {
                        foreach (var rd in GameData.instance.summoner.roleDataList.Values)
                        {
                            rd.skillLevelAgent.SetSkillLevel(index, skillLevel);
                        }
                    }

                    slAgent.m_roledata.m_attriAgent.RefreshRoleAttribute(true);

                    // 刷新红点
                    MainThread.instance.nguiManager.heroInfoAgent.CheckTabFlagPrompt();
                }
            }
            else
            {
                Debuger.LogError("升级失败!!!");
            }
            // The hero flag in the main city is updated after every code-0 reply, whether the
            // upgrade succeeded or not.
            bool showflag = GameData.instance.summoner.CanStrong();
            if (showflag)
            {
                MainThread.instance.nguiManager.mainCityAgent.ShowFlag(SystemManager.SystemEnum.hero);
            }
            else
            {
                MainThread.instance.nguiManager.mainCityAgent.HideFlag(SystemManager.SystemEnum.hero);
            }
        }
    }

    //允许重置技能

    public static bool CanReset(string roleId)
    {
        RoleData roleData = GameData.instance.summoner.GetRoleDataByRoleID(roleId);
        SkillLevelAgent slAgent = roleData.skillLevelAgent;
        RoleDataSkill skill = slAgent.skilldata;

        // True when any of the first three skill slots is above level 1.
        for (int i = 0; i < 3;i++ )
        {
            if (skill.GetSkillLevel(skill.GetSkillId(i))>1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sums the reset cost of the first three slots at their current level, counting only slots
    /// above level 0. It then returns the summed amount of the single material id on the return
    /// line; other materials in the list are not returned.
    /// </summary>
    public static int GetResetCost(string roleId)
    {
        RoleData roleData = GameData.instance.summoner.GetRoleDataByRoleID(roleId);
        SkillLevelAgent slAgent = roleData.skillLevelAgent;
        RoleDataSkill skill = slAgent.skilldata;
        List<CostMaterial> ret = new List<CostMaterial>();
        for (int i = 0; i < 3; i++)
        {
            string id = skill.GetSkillId(i);
            int level = skill.GetSkillLevel(id);

            if (level > 0)
            {
                CostMaterial.Add(ret,SkillLevelEventPrototypeNew.GetResetCost(id, level));
            }
        }
        return CostMaterial.GetNum(ret, "30003");
    }

    public static void SendResetSkill(string roldId)
    {
         JSONObject param = new JSONObject();
         param.put("heroId", roldId);
        MainThread.instance.net.SocketSend(new Packet(53,2,param)); 
    }

    /// <summary>
    /// Silently ignores a nonzero code or a failed result. Otherwise it applies every level in the
    /// reply's skillList to the hero named in the reply, logs ids the hero does not have, then
    /// shows a hint and refreshes attributes, the panel and tab prompts.
    /// </summary>
    static void OnResetSkill(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code != 0)
        {
            return;
        }
        JSONObject content = packet.jsonObj.getJSONObject("content");
        bool result = content.getBoolean("success");
        if (!result)
        {
            return;
        }

        string heroId = content.getString("heroId");

        JSONObject skillList = content.getJSONObject("skillList");

        RoleData roleData = GameData.instance.summoner.GetRoleDataByRoleID(heroId);
        SkillLevelAgent slAgent = roleData.skillLevelAgent;

        foreach (string tempId in JSONObject.getNames(skillList))
        {
            int level = skillList.getInt(tempId);

            int index = slAgent.GetSkillByName(tempId);
            if (index == -1)
            {
               Debuger.LogError(string.Format("找不到技能id对应的技能：{0}", tempId));
            }
            else
            {
                slAgent.SetSkillLevel(index, level);
            }
        }

        ClientCodeMessage.DefaultHint("reset_skill_1");

        //刷新英雄战斗力
        slAgent.m_roledata.m_attriAgent.RefreshRoleAttribute(true);
        slAgent.panelSkillNew2.Init(roleData);
        MainThread.instance.nguiManager.heroInfoAgent.CheckTabFlagPrompt();
    }

    SummonerDataMe m_summonerData { get { return GameData.instance.summoner; } }

    public SkillLevelAgent(RoleData roledata)
    {
        m_roledata = roledata;
        skilldata = new RoleDataSkill(roledata);
    }
    RoleData m_roledata;
    public RoleDataSkill GetRoleDataSkill()
    {
        return skilldata;
    }

    /// <summary>
    /// id is a slot index; it is mapped to a skill id before the level is stored. GetSkillLevel
    /// maps it the same way.
    /// </summary>
    public void SetSkillLevel(int id, int level)
    {
        skilldata.ImplSetSkillLevel(GetSkillId(id), level);
    }

    public string GetSkillId(int index)
    {
        return skilldata.GetSkillId(index);
    }

    public int GetSkillByName(string name)
    {
        return skilldata.GetSkillIndexByName(name);
    }

 

    /// <summary>
    /// Sends only when id is non-empty and the table has a level 1 row for it, so a skill whose
    /// table lacks level 1 is never sent. The reply is handled by ReceiveUpgradeResult.
    /// </summary>
    public void RequestUpgrade(string id,string roleID)
    {
        if (string.IsNullOrEmpty(id))
        {
            Debuger.LogError("******发送技能id未空");
            return;
        }

        if (!SkillLevelEventPrototypeNew.CheckParamsInCSV(id, 1, true))
        {
            Debuger.LogError("******发送技能id在表未空");
            return;
        }
  
        System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();
        dict.Add("heroId", roleID);     
        dict.Add("skillId", id);

        Packet p = new Packet(7, 2, new JSONObject(dict));
        MainThread.instance.net.SocketSend(p);
    }

    public int GetSkillLevel(int id)
    {
        return skilldata.GetSkillLevel(GetSkillId(id));
    }

    /// <summary>
    /// True when the role already has level lv or higher. It is also true when the skill id is not
    /// in the role's list, so an unknown skill counts as already reached.
    /// </summary>
    public bool IsUP(string id,int lv)
    {
        int level=(int)GameData.instance.summoner.level;

        int index=GetSkillByName(id);
        if (index==-1)
            return true;


       int myLevel=GetSkillLevel(index);

       if (myLevel>=lv)
       {
           return true;
       }
        return false;
    }

    /// <summary>
    /// Requires a currency id for that level and enough of that currency, and enough of every
    /// non-empty material entry. A missing table row fails at the currency step, because its
    /// currency id comes back empty.
    /// </summary>
    public bool CanUpMaterial(string id,int lv)
    {
        string needCurrencyId=SkillLevelEventPrototypeNew.GetCurrencyID(id, lv);

        if (string.IsNullOrEmpty(needCurrencyId) || !UnlockMarterial.IsEnoughCurrency(needCurrencyId))
        {
            return false;
        }

        List<string> cost = SkillLevelEventPrototypeNew.GetCost(id,lv);
        if (cost == null)
        {
            Debuger.LogError("*******skillLevelEventDataNew.csv表:id出错" + id);
            return false;
        }

        
        for (int i = 0; i < cost.Count; i++)
        {
            if (!string.IsNullOrEmpty(cost[i]) && !UnlockMarterial.IsEnough(cost[i]))
            {
                return false;
            }
        }

        return true;      
    }

    /// <summary>
    /// Rejects when level lv is already reached, or, for lv above 0, when lv-1 is not yet reached.
    /// It then requires the summoner level to be at least the row's limit. Example: at skill level
    /// 2, CanUp(id, 3) passes the first check, and a limit of 30 then needs summoner level 30. A
    /// missing row gives limit -1, which never blocks.
    /// </summary>
    public bool CanUp(string id, int lv)
    {
        if (IsUP(id,lv) ||  (lv != 0 && !IsUP(id, lv - 1)))
        {
            return false;
        }
        int levelLimit = SkillLevelEventPrototypeNew.GetLimitLevel(id, lv);
        int myLevel = (int)GameData.instance.summoner.level;
        if (levelLimit > myLevel)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 增加技能等级限制
    /// </summary>
    public bool CanUpgrade(int index)
    {
        string skillId = skilldata.GetSkillId(index);
        if (string.IsNullOrEmpty(skillId))
        {
            return false;
        }

        // Checks the next level, the current level plus one; an empty slot id returns false above.
        int skillLvl = skilldata.GetSkillLevel(skillId) + 1;
        return CanUp(skillId, skillLvl) && CanUpMaterial(skillId,skillLvl);
    }

    /// <summary>
    /// Sum of m_capacityRate over all the role's skill infos; 0 when there are none.
    /// </summary>
    public float GetCapacityRate()
    {
        float rate = 0;
        foreach (RoleDataSkill.SkillInfo info in skilldata.skillInfos.Values)
        {
            rate += info.m_capacityRate;
        }
        return rate;
    }
}

// ********技能升级初始化类****************************
// 负责从CSV表中初始化技能升级所需配置

public class SkillLevelEventPrototypeNew
{
    #region CSV表唯一默认默认数据
    //hashTable
    static Dictionary<string, Dictionary<int, DataInClass>> skillLvEventList = new Dictionary<string, Dictionary<int, DataInClass>>();

    /// <summary>
    /// One CSV row. The constructor reads columns by position, so the file's column order must
    /// match the read order below.
    /// </summary>
    public class DataInClass
    {
        public string skillID = string.Empty;
        public int level=-1;
        public int stage=-1;
        public int leveltype;//升级类型，是属性刷新升级还是普通升级
        public string iconID = string.Empty;
        public string skillName = string.Empty;
        public string descr=string.Empty;
        public string[] buffid;  

       
       
        public List<string> materialList=new List<string>(); //升级材料
        public string costCurrencyID=string.Empty;//升级消耗金币
        string[] skillBuffParams = null;
        Buff m_skillBuff;
        public int limitLevel=-1;
       
        public float capacityfix; //技能碎片
        public List<CostMaterial> resetCost;

        public DataInClass(Csv.CsvReader reader, int i)
        {
            //从csv表中读取数据
            int index = 0;
            // The first column is used only in error messages.
            string id = reader.getStr(i, index++);//标识符
            skillID = reader.getStr(i, index++);
            // Numeric columns that cannot be parsed are logged, and TryParse leaves them at 0,
            // replacing the -1 defaults.
            if (!int.TryParse(reader.getStr(i, index++), out level))
            {
                Debuger.LogError("skillLevelEventDataNew.csv表有错,等级列,ID:" + id);
            }

            if (!int.TryParse(reader.getStr(i, index++), out stage))
            {
                Debuger.LogError("skillLevelEventDataNew.csv表有错,阶段列,ID:" + id);
            }
            if (!int.TryParse(reader.getStr(i, index++), out leveltype))
            {
                Debuger.LogError("skillLevelEventDataNew.csv表有错,类型列,ID:" + id);
            }
            iconID = reader.getStr(i, index++);
            // Everything up to and including the first ':' is dropped, so a:b keeps b.
            int iconIndex = iconID.IndexOf(':');
            if (iconIndex != -1)
            {
                iconID=iconID.Substring(iconIndex+1);
            }
            skillName = reader.getStr(i, index++);
            descr = reader.getStr(i, index++);
            // Splitting on '|' always yields at least one element; an empty cell gives one empty
            // string.
            buffid = reader.getStr(i, index++).Split('|');

            string tempSkillBuffParams = reader.getStr(i, index++);
            skillBuffParams = null;
            if (!string.IsNullOrEmpty(tempSkillBuffParams))
            {
                skillBuffParams = tempSkillBuffParams.Split(';');
            }

            // Empty entries between commas are dropped, and the capacity is trimmed to the count
            // afterwards.
            string[] matellist = reader.getStr(i, index++).Split(',');
            materialList.Clear();
            materialList.Capacity = matellist.Length;
            for (int j = 0; j < matellist.Length; j++)
            {
                if (!string.IsNullOrEmpty(matellist[j]))
                {
                    materialList.Add(matellist[j]);
                }
            }
            materialList.Capacity = materialList.Count;//优化内存，使容量等于数据报错           

            costCurrencyID = reader.getStr(i, index++);
            if (!int.TryParse(reader.getStr(i, index++), out limitLevel))
            {
                Debuger.LogError("skillLevelEventDataNew.csv表有错,等级限制列,ID:" + id);
            }
            // capacityfix stays 0 when the cell is empty, with no log.
            float.TryParse(reader.getStr(i, index++), out capacityfix);
            resetCost = CostMaterial.Parse(reader.getStr(i, index++));
        }

        /// <summary>
        /// Returns null both when there are no params and when the array is empty.
        /// </summary>
        public string[] GetSkillTriggerBuffParams()
        {
            if (skillBuffParams == null || skillBuffParams.Length == 0)
            {
                return null;
            }
            
            return skillBuffParams;
        }
    }

    /// <summary>
    /// Rebuilds the whole table on each call. A repeated pair of skill id and level makes
    /// Dictionary.Add throw, so each pair must be unique in the file.
    /// </summary>
    public static void CSVLoad()
    {
        skillLvEventList.Clear();
        Csv.CsvReader reader = new Csv.CsvReader();

        reader.LoadURL("Data/Config/skill/skillLevelEventDataNew.csv", ',', false, true);

        for (int i = 0; i < reader.getYCount(); i++)
        {
            DataInClass dataInClass = new DataInClass(reader, i);
            if (!skillLvEventList.ContainsKey(dataInClass.skillID))
            {
                skillLvEventList.Add(dataInClass.skillID, new Dictionary<int, DataInClass>());
            }

            skillLvEventList[dataInClass.skillID].Add(dataInClass.level, dataInClass);
        }
    }

    /// <summary>
    /// 检查这个ID在表里是否存在，lv是否在有效范围内，0级正常处理
    /// </summary>
    /// <param name="id"></param>
    /// <param name="lv"></param>
    public static bool CheckParamsInCSV(string id, int lv, bool logError = true)
    {
        // Only an unknown id is logged; a known id that lacks lv returns false silently.
        Dictionary<int, DataInClass> list = null;
        if (skillLvEventList.TryGetValue(id, out list))
        {
            if (list.ContainsKey(lv))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (logError)
        {
            Debuger.LogError("******skillLevelEventDataNew.csv表里找不到这个ID " + id);
        }
        return false;
    }

    /// <summary>
    /// Falls back to stage 1 when the row is missing.
    /// </summary>
    public static int GetSkillStage(string id,int lv)
    {
        if (CheckParamsInCSV(id, lv))
        {
            return skillLvEventList[id][lv].stage;
        }
        return 1;
    }

    public static string GetSkillIconName(string id, int lv)
    {
        if (CheckParamsInCSV(id, lv))
        {
            return skillLvEventList[id][lv].iconID;
        }
        return string.Empty;
      
    }

    /// <summary>
    /// A row with leveltype 0 carries its own icon. Otherwise the method walks down from lv-1 to
    /// level 1 and returns the icon of the nearest row with type 0. Example: lv 4 with types 0, 0,
    /// 1, 1 for levels 1 to 4 returns level 2's icon. Each lower level must exist in the table, or
    /// the indexer throws; if no row matches, it returns empty.
    /// </summary>
    public static string GetSkillIconNameForBattle(string id, int lv, bool logError = true)
    {
        if (CheckParamsInCSV(id, lv, logError))
        {
            if (skillLvEventList[id][lv].leveltype != 0)
            {
                for (int i = lv - 1; i > 0; i--)
                {
                    if (skillLvEventList[id][i].leveltype == 0)
                    {
                        return skillLvEventList[id][i].iconID;
                    }
                }
            }
            else
            {
                return skillLvEventList[id][lv].iconID;
            }
        }


        return string.Empty;

    }

    /// <summary>
    /// A missing row is logged, and a new empty list is returned, so callers can add it without a
    /// null check.
    /// </summary>
    public static List<CostMaterial> GetResetCost(string id, int lv)
    {
        if (CheckParamsInCSV(id, lv))
        {
            return skillLvEventList[id][lv].resetCost;
        }
        Debuger.LogError("技能等级出错 id=" + id + " lv=" + lv);
        return new List<CostMaterial>();
    }

    public static string GetSkillName(string id, int lv)
    {
        if (CheckParamsInCSV(id, lv))
        {
            return skillLvEventList[id][lv].skillName;
        }
        Debuger.LogError("技能等级出错 id=" + id + " lv=" + lv);
        return string.Empty;
       
    }

    public static string GetDescription(string id, int lv)
    {
        if (CheckParamsInCSV(id, lv))
        {
            return skillLvEventList[id][lv].descr;
        }
       
        return string.Empty;
    }

    public static string[] GetBuffID(string id, int lv)
    {
        if (CheckParamsInCSV(id, lv))
        {
            return skillLvEventList[id][lv].buffid;
        }
        return null;
    }

    public static List<string> GetCost(string id, int lv)
    {
        if (CheckParamsInCSV(id, lv))
        {
            return skillLvEventList[id][lv].materialList;
        }
        return null;
       
    }

    public static string GetCurrencyID(string id, int lv)
    {
        if (CheckParamsInCSV(id, lv))
        {
            return skillLvEventList[id][lv].costCurrencyID;
        }
        return string.Empty;

    }

    public static int GetLimitLevel(string id, int lv)
    {
        if (CheckParamsInCSV(id, lv))
        {
            return skillLvEventList[id][lv].limitLevel;
        }
       
        return -1;
    }

    public static int GetLvType(string id, int lv)
    {
        if (CheckParamsInCSV(id, lv))
        {
            return skillLvEventList[id][lv].leveltype;
        }
        // -255 is returned when the row is missing.
        return -255;
    }

    /// <summary>
    /// Returns all levels of a skill keyed by level, or null for an unknown id. The dictionary
    /// returned is the live table entry.
    /// </summary>
    public static Dictionary<int, DataInClass> Get(string id)
    {
        Dictionary<int, DataInClass> list = null;
        if (skillLvEventList.TryGetValue(id, out list))
        {
            return list;
        }
        return null;
    }

    #endregion
}
