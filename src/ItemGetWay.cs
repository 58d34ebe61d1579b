/*
 * Describes how an item can be obtained and holds a list of WayStruct entries. WayStruct.Init
 * parses one slash-separated config string: fields 0 and 1 are description texts, field 3 is a
 * keyword selecting the target panel, fields 4 and 5 carry room or shop parameters, field 6 is an
 * open-condition type and field 7 its parameter. Unrecognized keywords leave panelType unchanged,
 * and a blank string resets the texts and panelType.
 */
using System;
using System.Collections.Generic;

//道具获取途径  取的是 获取途径表
public class ItemGetWay
{
    public class WayStruct
    {
        /// <summary>
        /// The trailing comments give the field-3 keyword that selects each member. None is the
        /// default and is also set for a blank config string.
        /// </summary>
        public enum PanelType
        {
            None = 0,

            Room,               //Roomid   name   room表ID
            CommonRoom,         //commonroom   name    开始房间ID    最后一个房间ID
            BossRoom,           //bossroom    开始房间ID    最后一个房间ID
            JingYingRoom,       //精英房间     开始房间ID    最后一个房间ID
            SoulCompose,        //dh_hecheng
            SoulTurn,           //dh_huahun
            Shop,               //shop  shopType(商店类型)
            ChaoShenZhiLu,      //hd_chaoshenzhilu
            AnyLevel,           //无跳转
            EquipCompose,      //zb_hecheng
            Arena,              //jingjichang
            RuneFight,          //符文抢夺
            Adventure,          //hd_tanbao
            LittleDragonFight,  //小龙对决
            EquipDecompose,     //zb_fenjie
            Team,              //hd_zuduifuben
            GoldCarbon,         //hd_jinbifuben
            UnitShop,           //铜雀台
            DamnedLand,         //hd_zuzhouzhidi
            CrossFight,         //hd_kuafuyanwu
        }

        /// <summary>
        /// Field 6 is stored as its integer plus 1, so config 0 gives GuanQia and 1 gives Level.
        /// </summary>
        public enum OpenType
        {
            None = 0,
            GuanQia,
            Level,

        }

        /// <summary>
        /// Stays at its previous value, None for a new object, when the field-3 keyword matches no
        /// branch.
        /// </summary>
        public PanelType panelType;

        public string desText1;
        public string desText2;
        public string roomId;         //Roomid   name   room表ID
        public int shopType;

        //commonroom   name    开始房间ID    最后一个房间ID
        //bossroom    开始房间ID    最后一个房间ID
        //精英房间     开始房间ID    最后一个房间ID
        public string firstRoomId;
        public string endRoomId;


        //开启方式
        public OpenType openType;

        //开启方式参数
        public string openTypeParameter;

        //解析几个特定格式的配置
        public void Init(string listWay)
        {
            // A string that is empty or only whitespace takes the else branch, which resets
            // panelType and both texts.
            if (listWay.Trim() != string.Empty)
            {
                // Only the whole string is trimmed. Individual fields keep their spaces, so "
                // shop" does not match the "shop" keyword.
                string[] strs = listWay.Trim().Split('/');
                desText1 = strs[0];

                if (strs.Length <= 1)
                {
                    // With a single field, only desText1 is set; everything else keeps its
                    // previous value.
                    Debuger.LogError(string.Format("ItemManager的listWay描述长度不足：{0}", listWay));
                    return;
                }

                // Fewer than four fields leaves no jump target, so parsing stops after desText2.
                // Below, index 4 and later are read without a length check. Room and shop targets
                // need at least five fields, and six for room ranges, or indexing throws
                // IndexOutOfRangeException.
                desText2 = strs[1];
                if (strs.Length <= 3)
                {
                    return;
                }
                //具体的跳转位置
                if (strs[3] == "Roomid")
                {
                    // String == compares ordinally and case-sensitively, so keywords must match
                    // exactly, for example "Roomid" but "commonroom". For example,
                    // "a/b/c/commonroom/101/110" gives CommonRoom with rooms "101" to "110" and,
                    // having six fields, openType None.
                    panelType = PanelType.Room;

                    //房间
                    roomId = strs[4];
                }
                else if (strs[3] == "commonroom")
                {
                    panelType = PanelType.CommonRoom;
                    //普通房间
                    firstRoomId = strs[4];
                    endRoomId = strs[5];
                }
                else if (strs[3] == "bossroom")
                {
                    panelType = PanelType.BossRoom;
                    //Boss房间
                    firstRoomId = strs[4];
                    endRoomId = strs[5];
                }
                else if (strs[3] == "jingyingroom")
                {
                    panelType = PanelType.JingYingRoom;
                    //精英房间
                    firstRoomId = strs[4];
                    endRoomId = strs[5];
                }
                else if (strs[3] == "dh_hecheng")
                {
                    panelType = PanelType.SoulCompose;
                    //英灵沉积碎片
                }
                else if (strs[3] == "dh_huahun")
                {
                    panelType = PanelType.SoulTurn;
                    //进入魂灵界跳转到化魂界面
                }
                else if (strs[3] == "shop")
                {
                    panelType = PanelType.Shop;
                    //如果是商店类型，就设置商店类型
                    if (!int.TryParse(strs[4], out shopType))
                    {
                        Debuger.LogError("商店类型的获取途径，商店类型配置有误:" + strs[4]);
                    }
                }
                else if (strs[3] == "hd_chaoshenzhilu")
                {
                    panelType = PanelType.ChaoShenZhiLu;
                    //超神之路
                }
                else if (strs[3] == string.Empty)
                {
                    // An empty field 3, as in "a/b/c//x", selects AnyLevel, which is different
                    // from an unrecognized keyword that leaves panelType unchanged.
                    panelType = PanelType.AnyLevel;
                    //无配置
                    //无需要跳转的功能窗口
                }
                else if (strs[3] == "zb_hecheng")
                {
                    panelType = PanelType.EquipCompose;
                    //装备合成

                }
                else if (strs[3] == "jingjichang")
                {
                    panelType = PanelType.Arena;
                    //竞技场
                }
                else if (strs[3] == "hd_fuwenqiangduo")
                {
                    panelType = PanelType.RuneFight;
                    //符文抢夺
                }
                else if (strs[3] == "hd_tanbao")
                {
                    panelType = PanelType.Adventure;
                    //探宝
                }
                else if (strs[3] == "hd_xiaolong")
                {
                    panelType = PanelType.LittleDragonFight;
                    //小龙大战
                }
                else if (strs[3] == "zb_fenjie")
                {
                    panelType = PanelType.EquipDecompose;
                    //装备分解
                }
                else if (strs[3] == "hd_zuduifuben")
                {
                    panelType = PanelType.Team;
                }
                else if (strs[3] == "hd_jinbifuben")
                {
                    panelType = PanelType.GoldCarbon;
                }
                else if (strs[3] == "unitShop")
                {
                    panelType = PanelType.UnitShop;
                    //兵魂商店
                }
                else if (strs[3] == "hd_zuzhouzhidi")
                {
                    panelType = PanelType.DamnedLand;
                    //诅咒之地
                }
                else if (strs[3] == "hd_kuafuyanwu")
                {
                    panelType = PanelType.CrossFight;
                    //跨服演武
                }

                int param;
                //开启功能类型
                if (strs.Length <= 6 || string.IsNullOrEmpty(strs[6]))
                {
                    openType = OpenType.None;
                    openTypeParameter = string.Empty;
                }
                else if (int.TryParse(strs[6], out param))
                {
                    // The cast does not check the range, so a config value of 5 stores 6, which
                    // has no named OpenType member.
                    openType = (OpenType)(param + 1);

                    // openTypeParameter is set only when an eighth field exists; otherwise it
                    // keeps its previous value.
                    if (strs.Length > 7)
                    {
                        openTypeParameter = strs[7];
                    }
                }
                else
                {
                    // A non-numeric field 6 logs an error, and openType and openTypeParameter keep
                    // their previous values.
                    Debuger.LogError("道具获取途径表，开启功能类型参数配置有误!");
                }
            }
            else
            {
                panelType = PanelType.None;
                desText1 = string.Empty;
                desText2 = string.Empty;
            }
        }
    }

    public int id;
    public string getWayId;
    public List<WayStruct> wayList = new List<WayStruct>();
}
