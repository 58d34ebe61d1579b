/*
 * Holds the static configuration of each role read from the role CSV table, and looks it up by
 * role id. Init passes the fixed table path to InitImp, which clears the shared RolePrototypeList
 * and builds one RolePrototype per row. It reads columns strictly left to right with a running
 * column counter. Packed sub-fields separated by ',', '|' and ':' are parsed by nested helpers
 * such as BornData.TryParse, AttackSeq.Get, AttackInfo.Get and GetDropList. Get returns null for
 * any id that no load has added.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Csv;

public class RolePrototype { 
    public  RoleManager.RoleCategory category          ; //角色类别
    public  int         extraType         ; //额外角色小类
    public BuffDamageManage.Type m_damageType;
    public  string      id                ; // 角色ID
    public  string      name              ; // 角色配置表名字
    public  string      icon              ; // 头像资源
    /// <summary>
    /// The circle icon name is the icon name plus "_yuan", so "hero01" gives "hero01_yuan"; InitImp
    /// has already stripped any ".png" from icon.
    /// </summary>
    public  string iconCircle { get { return icon + "_yuan"; } }
    public  string      halfPicture       ; // 半身像
    public  string      modId             ; // 怪物皮肤ID
    public  string      defaultCtrl       ; // 默认控制器名（可破坏障碍物用），可以为空
    public string GetDefaultCtrl() { return defaultCtrl; }
    public  string      attributeAllot    ; //配置表配置的属性分配，属性分配说明看配置表
    public  string[]      extraSkillList    ; //额外技能列表
    public  float       moveSpeed         ; //行走速度，可以为空
    /// <summary>
    /// InitImp always allocates two slots; slots that are missing or don't parse stay 0.
    /// </summary>
    public float[] m_commonCD;  //共用CD， 第一个：小怪与召唤物共用CD， 第二个：低服精英怪不会受英雄打断 ，可以为空
    public Vector3    bornPos; // 出生位置
    /// <summary>
    /// Null when the CSV cell is empty, otherwise the cell split on ','.
    /// </summary>
    public string[]     BornAiAicions             ; // 出生时默认执行的ai动作白名单
    /// <summary>
    /// InitImp puts behit buffs whose first effect id is empty here, and those with one into
    /// m_behitEffectBuffPrototypes.
    /// </summary>
    public List<BuffPrototype>  m_behitBuffPrototypes   = new List<BuffPrototype>  (); // 角色被击Buff ID
    public List<BuffPrototype>  m_behitEffectBuffPrototypes   = new List<BuffPrototype>  (); // 角色被击产生特效的Buff 
    public List<string>  bornbuffs     = new List<string>  (); // 出生时执行的BuffID
    public List<string> activeSkills   = new List<string> (); // 角色拥有的技能
    public List<string> unactiveSkills = new List<string> (); // 角色的被动技能
    public List<AttackInfo> normalAttack = new List<AttackInfo>(); // 普通攻击
    /// <summary>
    /// Each sequence is a weight plus a list of attack indices. If the table gives none but
    /// normalAttack is non-empty, InitImp adds one weight-1 sequence covering every normal attack
    /// in order.
    /// </summary>
    public List<AttackSeq> attackSeqs = new List<AttackSeq>();
    public string       roleAI            = string.Empty; // 角色AI脚本
    public int          slaveBaseExp; // 从属动物基础经验
    /// <summary>
    /// An empty cell keeps 1, and a non-numeric one is reset to 1.
    /// </summary>
    public int m_qishenBati = 1;
    public float size = 1.0f;
    public float       hurtEffectYoff      ;// 受击光效Y轴的偏移
    public int         hurtEffectWay       ;// 沿着什么角度发射

    public float m_autoattackAngle = 45; //自动战斗的夹角
    public float m_autoattackDistance = 15;//自动战斗的距离
    public string killEffect = string.Empty;//击杀死特效
    public float killEffectRate = 1.0f;//击杀死特效大小
    public string hurtEffect = string.Empty;//受击的特效
    public float hurtEffectRate = 1.0f;//受击特效的大小
    public string lable = string.Empty;//成就统计特效
    public List<BornData> m_bornDataList = new List<BornData>();

    public int autoWander = 1;//是否自动游荡
    public float keepdistance = -1f;//巡逻范围
    public float baseCapacity = 0; //基础承载值

    public List<DropLifeAnger> m_dropList = new List<DropLifeAnger>();//掉落列表
    private int m_risk = 0; //风险值

    public bool enemyColliderNoColliderRole = false;
    public int m_triggerEventLevel = 0; //触发战斗要求的等级(大于等于这个等级才会触发战斗)

    /// <summary>
    /// Only InitImp sets it, reading the column with -1 as getFloat's fallback.
    /// </summary>
    public float fieldOfVision { get; private set; }

    public RolePrototype(string id)
    {
        this.id = id;
    }

    /// <summary>
    /// True for the BOSS category or for any category whose extraType equals jurenboss; IsJurenBoss
    /// also requires EXTRA_ROLE.
    /// </summary>
    public bool IsBossType()
    {
        return category == RoleManager.RoleCategory.BOSS || extraType == (int)ExtraRoleManage.Type.jurenboss;
    }

    public bool IsJurenBoss()
    {
        return category == RoleManager.RoleCategory.EXTRA_ROLE && extraType == (int)ExtraRoleManage.Type.jurenboss;
    }

    // 用于获得被动技能
    public SkillPrototype GetExtraSkill(SkillPrototype.SkillType type)
    {
        // 查询额外技能列表
        for (int i = 0; i < extraSkillList.Length; ++i)
        {
            // Empty slots come from splitting the cell, as "a,,b" does; they are skipped. Skills
            // are looked up at level 1, and the first whose jinengType matches is returned.
            if (extraSkillList[i] == string.Empty)
                continue;
            SkillPrototype sp = MainThread.instance.skillManager.GetSkillPrototype(extraSkillList[i], 1);
            if (sp == null)
                continue;
            if (sp.jinengType == type)
                return sp;
        }

        return null;
    }
    /// <summary>
    /// Returns null quietly when there are no entries. With entries, an out-of-range index logs an
    /// error and returns null; two entries and index 2 logs.
    /// </summary>
    public BornData GetBronData(int index)
    {
        if(m_bornDataList.Count == 0)
        {
            return null;
        }
        if(index >= 0 && index < m_bornDataList.Count)
        {
            return m_bornDataList[index];
        }
        Debuger.LogError("不存在出场方式index：" + index + ",该角色ID:" + id + "出场方式数量：" + m_bornDataList.Count);
        return null;
    }

    //克隆角色表属性
    public ComAttribute GetAttributeCopy()
    {
        // Hands out attribute.Clone() rather than the shared field. If the row named no attribute
        // set, the source is the default ComAttribute built with the prototype.
        return attribute.Clone();
    }
    
    private ComAttribute attribute = new ComAttribute();

    /// <summary>
    /// A BOSS with m_risk 20 gives 120; any other category gives just m_risk.
    /// </summary>
    public int risk
    {
        get
        {
            int n = 0;
            if (category == RoleManager.RoleCategory.BOSS)
                n += 100;
            return n + m_risk;
        }
    }

    /// <summary>
    /// Only a trailing ".png" is cut, so "ui/boss.png" becomes "ui/boss".
    /// </summary>
    public static string IconPath(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return path;
        }
        if (path.EndsWith(".png"))
        {
            path = path.Substring(0, path.Length - 4);
        }
        return path;
    }

    /// <summary>
    /// The first '|' field of a born entry is cast straight to this enum, so integers outside 0-4
    /// are kept as unnamed values.
    /// </summary>
    public enum BornType
    {
        Null = 0,
        Rise = 1,//在地面上生成
        Fall = 2,//从天而降形式
        LoopAnim = 3,//从地底出来。循环播放特效和骨骼动画
        Skill = 4,
    }

    public class BornData
    {
        public BornType bornType = BornType.Null;
        public string bornEffect = string.Empty;
        public string effAnimName = string.Empty;
        public string bornAnimation = string.Empty;
        public string bornAnim2 = string.Empty;
        public float bornDelayTime;
        public float bornCanAttackTime;
        public float bornCamFovBeginTime;
        public float bornCamFovEndTime;

        //特殊情况才要的字段
        public float showBossTipsTime = -1f;
        /// <summary>
        /// -1 means not configured; TryParse also leaves -1 when the field is absent or unparsable.
        /// </summary>
        public float bornCamToFov = -1f;

        /// <summary>
        /// Reads type|effect[:effAnim]|anim[:anim2]|delay|canAttack|fovBegin|fovEnd|bossTips|toFov,
        /// consuming fields in order through index, so a short entry keeps defaults for the tail.
        /// For example, "2|fx_fall|born|0.5|1" gives Fall, effect fx_fall, animation born, delay
        /// 0.5, can-attack time 1 and zero FOV times.
        /// </summary>
        public static BornData TryParse(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }
            string[] con = content.Split('|');
            BornData bornData = new BornData();
            int index = 0;
            int bornTypeValue = 0;
            bornData.bornType = BornType.Null;
            if (con.Length > index)
            {
                // A non-numeric type still uses up its slot, so later fields keep their positions.
                if (int.TryParse(con[index++], out bornTypeValue))
                {
                    bornData.bornType = (BornType)bornTypeValue;
                }
                else
                {
                    bornData.bornType = BornType.Null;
                }
            }
            if (con.Length > index)
            {
                // A field without ':' sets only bornEffect and leaves effAnimName empty.
                var bornEff = con[index++].Split(':');
                if (bornEff != null && bornEff.Length > 0)
                {

                    bornData.bornEffect = bornEff[0];
                    if (bornEff.Length > 1)
                    {
                        bornData.effAnimName = bornEff[1];
                    }
                }
            }
            
            if (con.Length > index)
            {
                var bornAni = con[index++].Split(':');
                if (bornAni != null && bornAni.Length > 0)
                {

                    bornData.bornAnimation = bornAni[0];
                    if(bornAni.Length > 1)
                    {
                        bornData.bornAnim2 = bornAni[1];
                    }
                }
            }
           
            if (con.Length > index)
            {
                if (!float.TryParse(con[index++], out bornData.bornDelayTime))
                {
                    bornData.bornDelayTime = 0;
                }
            }

            // Of all the fields, only this one logs a warning on a bad value.
            if (con.Length > index)
            {
                if (!float.TryParse(con[index++], out bornData.bornCanAttackTime))
                {
                    bornData.bornCanAttackTime = 0;
                    Debuger.LogWarning("角色表出生参数配置不正确，出生能被击时间填错，参数：" + content);
                }
            }
            else
            {
                bornData.bornCanAttackTime = 0;
            }

            if (con.Length > index)
            {
                if (!float.TryParse(con[index++], out bornData.bornCamFovBeginTime))
                {
                    bornData.bornCamFovBeginTime = 0;
                }
            }
            else
            {
                bornData.bornCamFovBeginTime = 0;
            }
            
            if(con.Length > index)
            {
                if (!float.TryParse(con[index++], out bornData.bornCamFovEndTime))
                {
                    bornData.bornCamFovEndTime = 0;
                }
            }
            else
            {
                bornData.bornCamFovEndTime = 0;
            }
            // A missing or bad boss-tips time stays -1, unlike the 0 used by the timing fields
            // before it.
            if (con.Length > index)
            {
                if (!float.TryParse(con[index++], out bornData.showBossTipsTime))
                {
                    bornData.showBossTipsTime = -1f;
                }
            }
            else
            {
                bornData.showBossTipsTime = -1f;
            }
            //不配置默认取bornCamFovEndTime
            bornData.bornCamToFov = -1;
            if(con.Length > index)
            {
                if(!float.TryParse(con[index++], out bornData.bornCamToFov))
                {
                    bornData.bornCamToFov = -1;
                }
            }
            return bornData;
        }
    
    }

    /// <summary>
    /// GetDropList creates these, keeping an entry only when its drop prototype exists and its
    /// percent parses.
    /// </summary>
    public class DropLifeAnger
    {
        public int percent;//掉装备几率
        public RoleDropPrototype info;//原型
    }

    public class AttackInfo
    {
        public string id;
        public float comboTime = 0.3f;
        /// <summary>
        /// Splits on ',' into entries, and each entry on '|' into an id and an optional combo time.
        /// "atk1|0.5,atk2" yields atk1 at 0.5 and atk2 at the 0.3 default. Empty ids are dropped.
        /// The combo part is read only when an entry has exactly two pieces, and a non-numeric one
        /// leaves 0, because TryParse writes 0 on failure.
        /// </summary>
        public static List<AttackInfo> Get(string str)
        {
            List<AttackInfo> ls=new List<AttackInfo>();
            string[] arr = str.Split(',');
            for (int i = 0; i < arr.Length; i++)
            {
                string[] ss = arr[i].Split('|');
                if (!string.IsNullOrEmpty(ss[0]))
                {
                    AttackInfo info=new AttackInfo();
                    info.id = ss[0];
                    if (ss.Length == 2)
                    {
                        float.TryParse(ss[1], out info.comboTime);
                    }
                    ls.Add(info);
                }
            }
            return ls;
        }
    }

    public class AttackSeq
    {
		public List<int> m_seq=new List<int>();
        public int m_weight = 1;
        /// <summary>
        /// Expects weight:i,j,k, so "3:0,1,2" gives weight 3 and sequence 0,1,2. Without exactly
        /// one ':' it returns null with no log, and empty cells drop out this way. A bad weight or
        /// index logs the role id and returns null.
        /// </summary>
        public static AttackSeq Get(string str,string id)
        {
            AttackSeq seq = new AttackSeq();

            var arr = str.Split(':');
            if (arr.Length == 2)
            {
                if(!int.TryParse(arr[0], out seq.m_weight))
                {
                    Debuger.LogError("角色表 攻击序列出错1 id=" + id);
                    return null;
                }

                string[] tmparr = arr[1].Split(',');
                foreach (var per in tmparr)
                {
                    int tmp;
                    if (!int.TryParse(per, out tmp))
                    {
                        Debuger.LogError("角色表 攻击序列出错2 id=" + id);
                        return null;
                    }
                    seq.m_seq.Add(tmp);
                }
                return seq;
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Keyed by role id; InitImp clears it before reloading.
    /// </summary>
    public static Dictionary<string, RolePrototype> RolePrototypeList = new Dictionary<string, RolePrototype>();
    public static void InitImp(string url)
    {
        RolePrototypeList.Clear();

        // 读角色表
        CsvReader reader = new CsvReader();
        reader.LoadURL(url, ',', false, true);
        RolePrototype rp = null;
        int n = 0;
        // Each row is one role, and n is the running column index. The reads below must follow the
        // table's column order, so adding or removing one shifts every later column.
        for (int i = 0; i < reader.getYCount(); ++i )
        {
            n = 0;
            string id = reader.getStr(i,n++);
            // For a duplicate id the first row wins; the later row is logged and skipped whole.
            if (RolePrototypeList.ContainsKey(id))
            {
                Debuger.LogError(string.Format("重复定义角色，角色id:{0} repeat", id));
                continue;
            }

            rp = new RolePrototype(id);
            RolePrototypeList.Add(id, rp);
            rp.id = id;//id equal
            
            rp.name = reader.getStr(i, n++);
            rp.icon = reader.getStr(i, n++);
            rp.icon = RolePrototype.IconPath(rp.icon);
            rp.modId = reader.getStr(i, n++);
            n += 1; // 跳过skin
            rp.halfPicture = reader.getStr(i, n++);
            if (rp.halfPicture.EndsWith(".png"))
            {
                rp.halfPicture = rp.halfPicture.Substring(0, rp.halfPicture.Length - 4);
            }

            rp.m_damageType = BuffDamageManage.GetIndex(reader.getStr(i, n++));
            rp.lable = reader.getStr(i, n++);
            rp.category = RoleManager.SwitchRoleCategory(reader.getStr(i, n++)); //角色分类
            
            // An unknown category is only logged, and the row still loads as NULLTYPE.
            if (rp.category == RoleManager.RoleCategory.NULLTYPE)
            {
                Debuger.LogError("角色类型设置有误 id=" + rp.id);
            }

            string str = reader.getStr(i, n++);
            // An empty or bad value leaves 0, since int.TryParse writes 0 on failure.
            int.TryParse(str, out rp.extraType);

            rp.roleAI = reader.getStr(i, n++);
            // 出生Ai动作 以 , 隔开
            string bornAiActions = reader.getStr(i, n++);
            rp.BornAiAicions = null;
            if (!string.IsNullOrEmpty(bornAiActions))
            {
                rp.BornAiAicions = bornAiActions.Split(',');
            }
            rp.fieldOfVision = reader.getFloat(i, n++, -1);

            var pptName = reader.getStr(i, n++);
            if (false == string.IsNullOrEmpty(pptName))
            {
                // With no set named, the default ComAttribute from the field initialiser stays.
                rp.attribute = Config.instance.GetAttributeData(pptName); // 根据属性集名字载入各属性值
            }
            rp.attributeAllot = reader.getStr(i, n++);

            // The position is set only when TryFloats returns exactly three values; otherwise
            // bornPos stays at the zero vector.
            float[] fs = CsvReader.TryFloats(reader.getStr(i, n++), ',');
            if (fs.Length == 3)
            {
                rp.bornPos.x = fs[0];
                rp.bornPos.y = fs[1];
                rp.bornPos.z = fs[2];
            }
            
            rp.moveSpeed = reader.getFloat(i, n++, 0); 
            string[] commonCDs = reader.getStr(i, n++).Split('|');
            // "1.5|3" fills both slots. "" gives one empty piece that fails to parse, leaving 0.
            rp.m_commonCD = new float[2];
            for (int j = 0; j < commonCDs.Length; j++)
            {
                float.TryParse(commonCDs[j] , out rp.m_commonCD[j]);
            }

            // 攻击序列
            string[] attackSeqsStr = reader.getStr(i, n++).Split('|');
            // Sequences are separated by '|', so "2:0,1|1:2" gives two of them; pieces that
            // AttackSeq.Get rejects are skipped.
            foreach (var seqstr in attackSeqsStr)
            {
                AttackSeq as1 = AttackSeq.Get(seqstr,rp.id);
                if (as1 != null)
                {
                    rp.attackSeqs.Add(as1);
                }
            }
            str = reader.getStr(i, n++);
            rp.normalAttack =AttackInfo.Get(str);//获取table表下主角角色 普通攻击技能名,可以为空

            // 技能信息
            str = reader.getStr(i, n++);  // 读人物技能
            string[] strs = str.Split(',');
            foreach (string skillName in strs)
            {
                if (!string.IsNullOrEmpty(skillName))
                {
                    rp.activeSkills.Add(skillName);
                }
            }

            // 被动技能
            str = reader.getStr(i, n++);
            strs = str.Split(',');
            foreach (string skillName in strs)
            {
                if (!string.IsNullOrEmpty(skillName))
                {
                    rp.unactiveSkills.Add(skillName);
                }
            }

            // 额外技能列表
            rp.extraSkillList = reader.getStr(i, n++).Split(',');

            n++; // skillAi 目前没使用

            str = reader.getStr(i, n++); // bornbuff
            strs = str.Split(',');
            foreach (string buffName in strs)
            {
                if (buffName != string.Empty)
                {
                    rp.bornbuffs.Add(buffName);
                }
            }

            rp.m_autoattackAngle = reader.getFloat(i, n++,rp.m_autoattackAngle);//自动战斗的夹角
            rp.m_autoattackDistance = reader.getFloat(i, n++, rp.m_autoattackDistance);//自动战斗的距离
            str = reader.getStr(i, n++);
            GetDropList(str, ref rp.m_dropList);//装备掉落配置

            rp.m_triggerEventLevel = reader.getInt(i, n++, 0);//配置触发剧情事件等级（大于等于配置的等级才会触发）

            // Each behit buff id is resolved through the buff manager at load time, so any id the
            // manager cannot find is logged as missing. Buffs with an empty type are logged and
            // dropped.
            strs = reader.getStr(i, n++).Split(',');
            foreach(var T in strs)
            {
                if (string.IsNullOrEmpty(T))
                    continue;
                BuffPrototype behitBuff = AllConfigLoad.instance.buffManager.GetBuffPrototype(T);
                if (behitBuff != null)
                {
                    if(string.IsNullOrEmpty(behitBuff.type))
                    {
                        Debuger.LogError("状态类型出错 id=" + T);
                        continue;
                    }
                    // A buff with no effect ids, or an empty first one, goes to the plain list;
                    // any other goes to the effect list.
                    if (behitBuff.effectIDs == null || string.IsNullOrEmpty(behitBuff.effectIDs[0]))
                    {
                        rp.m_behitBuffPrototypes.Add(behitBuff);
						
                    }
                    else
                    {
                        rp.m_behitEffectBuffPrototypes.Add(behitBuff);
                    }
                }
                else
                {
                        Debuger.LogError("角色表配置的手机状态没有找到，受击状态id: " + T + ", 角色ID: " + rp.id);
                }
            }
        
            
            // The kill effect needs exactly name|scale; any other shape keeps the empty effect and
            // 1.0 scale.
            strs = reader.getStr(i, n++).Split('|');
            if (strs.Length == 2)
            {
                rp.killEffect = strs[0];
                float.TryParse(strs[1], out rp.killEffectRate);
            }
            
            strs = reader.getStr(i, n++).Split('|');
        
            // Reads name|scale|yOffset plus an optional fourth field for the way; fewer than three
            // pieces leave all four unchanged.
            if (strs.Length >= 3)
            {
                rp.hurtEffect = strs[0];
                float.TryParse(strs[1], out rp.hurtEffectRate);
                
                float.TryParse(strs[2], out rp.hurtEffectYoff);
            }

            if (strs.Length >= 4)
            {
                int.TryParse(strs[3], out rp.hurtEffectWay);
            }

            str = reader.getStr(i , n++);
            if (!string.IsNullOrEmpty(str))
            {
                if(!int.TryParse(str, out rp.m_qishenBati))
                {
                    rp.m_qishenBati = 1;
                }
            }
            str = reader.getStr(i, n++);
            // Born entries are separated by ','. The list's capacity is set to the entry count
            // first, then trimmed to how many actually parsed.
            rp.m_bornDataList.Clear();
            if (!string.IsNullOrEmpty(str))
            {
                string[] bornData = str.Split(',');
                rp.m_bornDataList.Capacity = bornData.Length;
                foreach(var T in bornData)
                {
                    BornData data = BornData.TryParse(T);
                    if(data != null)
                    {
                        rp.m_bornDataList.Add(data);
                    }
                }
                rp.m_bornDataList.Capacity = rp.m_bornDataList.Count;
            }
            rp.m_risk = reader.getInt(i, n++, 0);
            rp.keepdistance = reader.getFloat(i, n++, -1);
            rp.baseCapacity = reader.getFloat(i, n++, 0);
            // With three normal attacks and no sequences, this adds sequence 0,1,2 with weight 1.
            if(rp.attackSeqs.Count == 0 && rp.normalAttack.Count != 0 )
            {
                //给个默认值
                AttackSeq tmp = new AttackSeq();
                for(int j = 0; j < rp.normalAttack.Count;j++)
                {
                    tmp.m_seq.Add(j);
                }
                rp.attackSeqs.Add(tmp);
            }
            str = reader.getStr(i, n++);
            if(!string.IsNullOrEmpty(str))
            {
                // A non-numeric size gives 0, not 1.0, because TryParse writes 0 on failure.
                float.TryParse(str, out rp.size);
            }
            if(!int.TryParse(reader.getStr(i, n++), out rp.autoWander))
            {
                rp.autoWander = 1;
            }

            // Only the exact text "1" turns this on.
            rp.enemyColliderNoColliderRole = reader.getStr(i, n++) == "1" ? true : false;
        }
    }

    /// <summary>
    /// Parses dropId,percent entries separated by '|'; "d1,30|d2" keeps d1 at 30 and skips d2
    /// because it has no percent. Entries whose drop id has no prototype are also skipped. Results
    /// are appended to the given list, whose capacity is then trimmed.
    /// </summary>
    public static void GetDropList(string text, ref List<DropLifeAnger> droplist)
    {
        if (!string.IsNullOrEmpty(text))
        {
            string[] drops = text.Split('|');
            for (int i = 0; i < drops.Length; i++)
            {
                DropLifeAnger dropdata = new DropLifeAnger();
                string[] drop = drops[i].Split(',');
                dropdata.info = RoleDropPrototype.Get(drop[0]);
                if (dropdata.info != null && drop.Length == 2 && int.TryParse(drop[1], out dropdata.percent))
                {
                    droplist.Add(dropdata);
                }
            }
            droplist.Capacity = droplist.Count;
        }
    }

    /// <summary>
    /// Null or empty ids return null silently; unknown ids log an error and return null.
    /// </summary>
    public static RolePrototype Get(string roleid)
    {
        if(string.IsNullOrEmpty(roleid))
        {
            return null;
        }
        RolePrototype rp = null;
        if (RolePrototypeList.TryGetValue(roleid, out rp))
            return rp;
        
        Debuger.LogError(string.Format("RolePrototype id:{0} not find!", roleid));
        return null;
    }

    /// <summary>
    /// Returns an empty string rather than null when the role is unknown.
    /// </summary>
    public static string GetRoleHalfPicture(string roleid)
    {
        RolePrototype rolePrototype = Get(roleid);
        if (rolePrototype != null)
            return rolePrototype.getHalfPicture;
        return string.Empty;
    }

    public string getHalfPicture
    {
        get
        {
            return halfPicture;
        }
    }

    //获取普通攻击,只缓取第一个,可以为null
    public string GetNormalAttack()
    {
        if (normalAttack.Count > 0)
        {
            return normalAttack[0].id;
        }
        return null;
    }

    /// <summary>
    /// Gives the index of the first matching name in activeSkills, so the result follows table
    /// order; -1 when absent.
    /// </summary>
    public int GetSkillIdByName(string skillName)
    {
        for (int i = 0; i < activeSkills.Count; ++i)
        {
            if (activeSkills[i] == skillName)
                return i;
        }
        return -1;
    }

    public static void Init()
    {
        InitImp("Data/Config/role/Character.csv");
    }

    /// <summary>
    /// Extra roles are excluded when they are the pveprogress type or a trap type. Any other
    /// category is excluded when its enum value is at or above DISPEL, which depends on
    /// RoleCategory's numeric order. Everything else counts.
    /// </summary>
    public static bool IsAddToProgress(RolePrototype prototype)
    {
        if (prototype.category == RoleManager.RoleCategory.EXTRA_ROLE) //额外角色
        {
            if (prototype.extraType == (int)ExtraRoleManage.Type.pveprogress || 
                ExtraRoleManage.IsTrap(prototype.extraType)) //无进度，陷阱
            {
                return false;
            }
        }
        else if ((int)prototype.category >= (int)RoleManager.RoleCategory.DISPEL)//无进度
        {
            return false;
        }
        return true;
    }
}
