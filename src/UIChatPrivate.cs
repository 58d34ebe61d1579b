/*
 * Manages the private chat list. It uses a fixed pool of maxCount items in
 * chatPrivateShowDataList, ordered by their "dataNN" object names through SortDetail. Three
 * structures are kept in step with the pool: privateAllArray holds every message per partner id,
 * privateArrayKeyList holds the visible partner ids most recent first, and chatPrivateShowDataDic
 * maps an id to its item. InitData receives each message. Partners with no visible item go through
 * Deal and DealData, which fill free slots from the end of the pool or, when it is full, evict the
 * oldest partner and reuse an item. Known partners are moved to the top by DealBool, and messages
 * for the open conversation are also forwarded to chatPrivateContent.
 */
using UnityEngine;
using System.Collections.Generic;

    public class UIChatPrivate : MonoBehaviour
    {
        public UIChatPanel chatPanel;
        public UIScrollView view;
        public UIGrid grid;
        public UIButton button_search;
        public UIInput mInput;

    /// <summary>
    /// Pool size; chatPrivateShowDataList must already hold at least maxCount items because slots
    /// are indexed as maxCount - 1 - visible count.
    /// </summary>
    public int maxCount;
    //一个值记录上次重列表取出来时记录的

    public GameObject chatPrivateFirst;
    public UIChatPrivateContent chatPrivateContent;

        UIChatAgent chatAgent;
        int dataCount;
        /// <summary>
        /// Its order is positional: index 0 is the item reused on eviction, and filled slots occupy
        /// the tail of the list.
        /// </summary>
        public List<UIChatPrivateShowData> chatPrivateShowDataList = new List<UIChatPrivateShowData>();
        List<JSONObject> jsonList = new List<JSONObject>();
        /// <summary>
        /// Keeps each partner's full history even after the partner is evicted from the visible
        /// list, so a later message or search reopens it.
        /// </summary>
        public Dictionary<long, JSONArray> privateAllArray = new Dictionary<long, JSONArray>();  
        /// <summary>
        /// Index 0 is the most recent partner and the last entry is the one evicted when the pool
        /// is full.
        /// </summary>
        List<long> privateArrayKeyList = new List<long>(); 

        //用数据的唯一Key，找到相对应的ShowData
        //  <数据的唯一Key,当前ShowData>
        Dictionary<long, UIChatPrivateShowData> chatPrivateShowDataDic = new Dictionary<long, UIChatPrivateShowData>();


        //用于第一次打开时，是第一次打开
        public bool isFirst=true;

        /// <summary>
        /// Hidden items are ignored, so only a visible conversation with an unread marker lights
        /// the tab.
        /// </summary>
        public bool ChatPrivateButtonRedPointActive()
        {
            bool result=false;

            foreach (var chatPrivateShowDataItem in chatPrivateShowDataDic.Values)
            {
                if (chatPrivateShowDataItem.gameObject.activeSelf)
                {
                    if (chatPrivateShowDataItem.redPointTip.activeSelf)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        //for 私聊红点
        public void SetRedPointActive()
        {
            chatPanel.SetRedPointPrivate(ChatPrivateButtonRedPointActive());
        }

        #region 服务器磐相关


        
        public void Init()
        {
            // The backlog is processed only on the first call, but the online-state request for
            // every visible partner is sent on each call.
            if (isFirst)
            {
                chatAgent.DealPrivateChatArray();
                isFirst = false;
            }

            Singleton<ChatNetMessage>.Instance.SendPlayerOnlineState(privateArrayKeyList);

        }



        //取得服务器返回玩家是否在线的消息
        public void SetPlayerOnlineState(JSONObject json)
        {
            //返回的json值   <"玩家dbid",0或1>,其中0为离线，1为在线
            foreach (var keyItem in privateArrayKeyList)
            {
                if (chatPrivateShowDataDic.ContainsKey(keyItem))
                {
                    chatPrivateShowDataDic[keyItem].SetPlayerState(json.getInt(keyItem.ToString()));
                }
                else
                {
                    Debuger.LogError("出错了!chatPrivateShowDataDic不包含KEY:"+keyItem+"的数据!");
                }
            }
            
        }

        #endregion








        //在服务器返回后调用 调用Deal，得到一次处理结果，集合到List【JSONArray】中，然后显示，赋值等

        public void InitData(KeyValuePair<long, JSONObject> oneArray,JSONObject showPlayerData)
        {
            // A new partner gets an array seeded with this message before Deal, so the item it
            // initializes already contains the message.
            JSONArray newArray = null;
            if (!privateAllArray.TryGetValue(oneArray.Key, out newArray))
            {
                //没有找到Key 2个子层次，初始化，并且添加
                newArray = new JSONArray();
                newArray.put(oneArray.Value);
                privateAllArray.Add(oneArray.Key, newArray);
                //处理到showdata数据上
                Deal(oneArray, newArray, showPlayerData);
            }
            else
            {
                //有找到Key 2个子层次,添加
                newArray.put(oneArray.Value);
                //如果不是添加新的，还需要处理后面的数据哦
                if (!DealBool(oneArray,showPlayerData))
                {
                    //处理到showdata数据上
                    Deal(oneArray, newArray, showPlayerData);
                }
            }

            // Runs after every message because names and order of items may have changed.
            grid.Reposition();
            SetRedPointActive();
        }

        //取得一个key，当前是否存在在chatPrivateShowDataList中
        public void DeleteOneShowData(long deleteKey)
        {
            privateArrayKeyList.Remove(deleteKey);

            int slot = 0;
            foreach (var item in chatPrivateShowDataList)
            {
                item.gameObject.name = "data" + (slot + 1).ToString().PadLeft(2, '0');
                if (item.nowArrayKey.Key == deleteKey)
                {
                    DeleteChatPrivateShowDataDic(deleteKey);


                    item.gameObject.name = "data00";
                    item.gameObject.SetActive(false);
                    item.nowArrayKey = new KeyValuePair<long, JSONArray>();
                    break;
                }
                slot++;
            }

            chatPrivateShowDataList.Sort(SortDetail);
            grid.Reposition();
        }



        //deal

        //传一个KEY过去，然后搜集聊天信息列表，看当前的维度的信息和自己的信息的数量是否满足了要求（15条）
        //   在列表数量随便到达到15条前，还要判断要赋值的是不是已经存在的，如果存在，只用找到那个对象，换掉它在列表中的地址
        //    如果列表数量小于15条，则使用原来的list中最默认要被替换的那个对象(addList[addList.Count-1 - 列表数量])赋值，然后List添加这个数据的KEY

        //私聊当前选中的人的数据时打开的界面时，就不考虑那些考虑其他因素了
        //一.如果 当前聊天界面对象的人数是0个
        //1.如果当前正打开着界面A聊天界面，应直接接到A界面后，然后在循环列表处理，具体方法为
        //(1)首先chatPrivateShowDataList反列表中生成N个数据item，并记录到chatPrivateShowDataList中，N＝maxCount
        //(2)首先在处理数据前先删除最后一个Item，然后其余后移一位（因为ＤＥａｌ方法中　永远删除的都是第一个值） 
        //(3)调用处理数据方法

        //2.如果没有正打开界面，则生成一个聊天界面，把发送的内容传过去，然后在循环列表处理，具体方法和上面的相同
        private void Deal(KeyValuePair<long, JSONObject> oneArray, JSONArray array, JSONObject playerData)
        {
            // Both branches store the data the same way; the only difference is that a message for
            // the partner in the open conversation is also shown there immediately.
            if (chatPrivateContent.gameObject.activeSelf)
            {
                if (chatPrivateContent.nowPlayerKey == oneArray.Key)
                {
                    //直接输出到聊天界面
                    chatPrivateContent.Receive(oneArray);
                    DealData(oneArray, array, playerData);
                }
                else
                {
                    DealData(oneArray, array, playerData);
                }

                return;
            }
            DealData(oneArray, array, playerData);
            return;
        }


        void DealData(KeyValuePair<long, JSONObject> oneArray, JSONArray array, JSONObject playerData)
        {
            // Fewer visible partners than the pool size means a free slot exists; otherwise the
            // least recent partner must be evicted.
            if (privateArrayKeyList.Count < maxCount)     //小于当前最大值
            {
                DealDataA(oneArray, array, playerData);
            }
            else
            {
                DealDataB(oneArray, array, playerData);
            }
        }

        void DealDataA(KeyValuePair<long, JSONObject> oneArray, JSONArray array, JSONObject playerData)
        {

            //根据当前聊天内容的array数量进行添加,使倒数第N-nowCount个数据初始化进去即可
            chatPrivateShowDataList[maxCount - 1 - privateArrayKeyList.Count].Init(new KeyValuePair<long, JSONArray>(oneArray.Key, array), playerData);
            chatPrivateShowDataList[maxCount - 1 - privateArrayKeyList.Count].gameObject.SetActive(true);


            AddChatPrivateShowDataDic(chatPrivateShowDataList[maxCount - 1 - privateArrayKeyList.Count]);


            // The Contains check keeps a key from being listed twice.
            if (!privateArrayKeyList.Contains(oneArray.Key))
            {
                privateArrayKeyList.Insert(0, oneArray.Key);
            }

        }

        void DealDataB(KeyValuePair<long, JSONObject> oneArray, JSONArray array, JSONObject playerData)
        {
            //先删除
            DeleteChatPrivateShowDataDic(privateArrayKeyList[privateArrayKeyList.Count - 1]);

            privateArrayKeyList.RemoveAt(privateArrayKeyList.Count - 1);
            privateArrayKeyList.Insert(0, oneArray.Key);

            // The new key is already at the front of the key list when the item is reinitialized.
            DealListData(oneArray.Key, array, playerData);
        }

        //判断是否是已存在的，如果是则使他显示到第一个位置上去，并返回bool值
        bool DealBool(KeyValuePair<long, JSONObject> oneArray, JSONObject playerData)
        {
            bool result = false;
            foreach (var chatShowData in chatPrivateShowDataList)
            {
                if (chatShowData.nowArrayKey.Key == oneArray.Key)
                {
                    chatShowData.UpdateState(oneArray, playerData);

                    //添加对判断窗口是否是同一对象窗口的判断
                    if (chatPrivateContent.gameObject.activeSelf)
                    {
                        if (chatPrivateContent.nowPlayerKey == oneArray.Key)
                        {
                            if (chatPrivateContent.nowPlayerKey==oneArray.Key)
                            {
                                chatPrivateContent.Receive(oneArray);
                            }
                        }
                    }

                    // Moves the key to the front so the eviction order in DealDataB stays least
                    // recent last.
                    privateArrayKeyList.Remove(oneArray.Key);
                    privateArrayKeyList.Insert(0, oneArray.Key);
                    MoveShowDataToTop(chatShowData);

                    result = true;
                    break;
                }
            }
            return result;
        }

        //把已存在的ShowData移到可见列表的第一个位置，并按顺序重命名
        void MoveShowDataToTop(UIChatPrivateShowData showData)
        {
            // maxCount minus the visible count is the first filled slot. For example, maxCount 5
            // with 3 partners gives index 2, the topmost of slots 2 to 4.
            int index = maxCount - privateArrayKeyList.Count;
            chatPrivateShowDataList.Remove(showData);
            chatPrivateShowDataList.Insert(index, showData);
            for (int i = 0; i < chatPrivateShowDataList.Count; i++)
            {
                // Renaming every item by position makes the next SortDetail call keep exactly this
                // order.
                chatPrivateShowDataList[i].gameObject.name = "data" + i.ToString().PadLeft(2, '0');
            }
        }

        /// <summary>
        /// Names every item after its position plus one except the last, which becomes "data00", so
        /// sorting rotates the last item to the front. For example, A, B and C become data01,
        /// data02 and data00, and sort to C, A, B; C is then reinitialized for the new partner.
        /// </summary>
        void DealListData(long key, JSONArray array, JSONObject playerData)
        {
            int slot = 0;
            foreach (var chatShowDataItem in chatPrivateShowDataList)
            {
                if (slot < chatPrivateShowDataList.Count - 1)
                {
                    chatShowDataItem.gameObject.name = "data" + (slot + 1).ToString().PadLeft(2, '0');
                }
                else if (slot == chatPrivateShowDataList.Count - 1)
                {
                    chatShowDataItem.gameObject.name = "data00";
                }
                slot++;
            }

            chatPrivateShowDataList.Sort(SortDetail);
            chatPrivateShowDataList[0].Init(new KeyValuePair<long, JSONArray>(key, array), playerData);

            //初始化第一个的键值对
            AddChatPrivateShowDataDic(chatPrivateShowDataList[0]);

        }

        //添加当前数据的键值对
        void AddChatPrivateShowDataDic(UIChatPrivateShowData showData)
        {
            // A duplicate key is only logged, and the existing mapping is kept.
            if (!chatPrivateShowDataDic.ContainsKey(showData.nowArrayKey.Key))
            {
                chatPrivateShowDataDic.Add(showData.nowArrayKey.Key, showData);
            }
            else
            {
                Debuger.LogError("chatPrivateShowDataDic字典里已经有Key:" + showData.nowArrayKey.Key+"数据了，不能再添加了");
            }

        }

        void DeleteChatPrivateShowDataDic(long key)
        {
            // Removing a key that is not present does nothing.
            if (chatPrivateShowDataDic.ContainsKey(key))
            {
              chatPrivateShowDataDic.Remove(key);  
            }
            else
            {
                
            }
            
        }


        void Awake()
        {
            if (chatPanel != null)
            {
                chatAgent = MainThread.instance.nguiManager.chatAgent;
            }


            EventDelegate.Set(button_search.onClick, Search);
        }

        void Start()
        {
            // Copies the label's initial text so the input can fall back to it when empty.
            mInput.defaultText = mInput.label.text;
        }

        /// <summary>
        /// Hides the placeholder view and opens the conversation, with its stored history when the
        /// id is in privateAllArray, or with just the id and JSON data otherwise.
        /// </summary>
        public void ReceiveSearchResult(long id, JSONObject jsonObj)
        {
            chatPrivateFirst.SetActive(false);
            chatPrivateContent.gameObject.SetActive(true);

            if (privateAllArray.ContainsKey(id))
            {
                chatPrivateContent.Init(new KeyValuePair<long, JSONArray>(id, privateAllArray[id]), jsonObj);
            }
            else
            {
                chatPrivateContent.Init(id, jsonObj);
            }

        }

        void Search()
        {
            
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);

            // Surrounding spaces are trimmed, so input made only of spaces counts as empty.
            var str = mInput.value.Trim();

            if (!string.IsNullOrEmpty(str))
            {
                long id = 0;

                //是不是输入了id
                bool isId = long.TryParse(str, out id);

                // Any text that parses as a long, including one with a sign, is treated as a
                // displayed id; anything else is searched as a name with id 0.
                if (isId)
                {
                    long robotDBID = id;
                    //此处拿到了玩家输入的显示ID
                    if (!SummonerDBID.GetRobotDBIDByShow(id, out robotDBID))
                    {
                        //玩家输入的显示ID是真实玩家的ID
                        robotDBID = SummonerDBID.GetDbidByShow(id);
                    }


                    Singleton<ChatNetMessage>.Instance.SendSearchByName(robotDBID, string.Empty);
                }
                else
                {
                    Singleton<ChatNetMessage>.Instance.SendSearchByName(0, str);
                }
            }
            else
            {
                ClientCodeMessage.DefaultHint("searchplayer_cant_empty");
            }

        }

        //排序的方法
        private int SortDetail(UIChatPrivateShowData a, UIChatPrivateShowData b)
        {
            var aName = a.gameObject.name;
            var bName = b.gameObject.name;



            var aStr = aName.Substring(4);
            var bStr = bName.Substring(4);

            return int.Parse(aStr) - int.Parse(bStr);
        }


        void OnEnable()
        {
            // Re-lays out the grid whenever the tab is shown, since items may have changed while
            // it was hidden.
            grid.Reposition();
        }
    }
