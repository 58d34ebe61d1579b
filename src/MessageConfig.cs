/*
 * Keeps two pieces of static network state: a set of module and command keys loaded from a CSV
 * filter table, which isIgnore checks, and a capped cache of recent outgoing packets, along with
 * the highest server sequence number seen, for reconnecting. CurrentServerSeq is advanced by
 * SocketClient's receive thread. isVaild accepts a server sequence only if it lies between the
 * oldest and newest cached packet. GetFailPacket then returns the cached packets newer than that
 * sequence. Clear resets the sequence and the cache together.
 */
using System.Collections.Generic;
/// <summary>
/// 消息配置类
/// </summary>
public class MessageConfig {
    /// <summary>
    /// 客服端缓存协议包的最大量
    /// </summary>
    public const int sMaxCacheNum = 10;
    /// <summary>
    /// 协议过滤表
    /// </summary>
    static Dictionary<long, bool> sConfigList = new Dictionary<long, bool>();
    /// <summary>
    /// Oldest entry is First and newest is Last; isVaild treats First as the lowest seq and Last as
    /// the highest, so packets must be added in increasing seq order.
    /// </summary>
    static LinkedList<Packet> LastPacketList = new LinkedList<Packet>();
    ///协议的服务器序号
    public static int CurrentServerSeq = 0;
    /// <summary>
    /// 初始化表
    /// </summary>
    public static void Init()
    {
        // Clearing first lets Init run again as a full reload, so rows removed from the CSV do not
        // stay in the filter.
        sConfigList.Clear();
        
        Csv.CsvReader csvr = new Csv.CsvReader();
        csvr.LoadURL("Data/Config/protocolFilter.csv", ',', false, true);

        for (int i = 0; i < csvr.getYCount(); i++)
        {
            // Column 1 is the module and column 2 the command; they are combined with the same
            // GetCMDKey format that NetDispatcher uses for its handler table.
            int table = csvr.getInt(i, 1, 0);//模块表示
            int cmd = csvr.getInt(i, 2, 0);//协议号
            long key = NetCore.NetDispatcher.GetCMDKey(cmd, (byte)table);

            // The indexer is used instead of Add, so a duplicated CSV row overwrites the entry
            // instead of throwing.
            sConfigList[key] = true;
        }
    }

    /// <summary>
    /// 是否忽略
    /// </summary>
    /// <param name="moudle"></param>
    /// <param name="cmdid"></param>
    /// <returns></returns>
    public static bool isIgnore(byte moudle, int cmdid)
    {
        long key = NetCore.NetDispatcher.GetCMDKey(cmdid, moudle);

        // Only the presence of the key matters, since every stored value is true.
        if (sConfigList.ContainsKey(key))
        {
            return true;
        }

        return false;
    }


    ///-----------------------以下代码用于断线重连但机制，缓存发送给服务器的消息------------------- 
    ///-----------------------协议带有passward，否则无法实现---------------------------------------
    /// <summary>
    /// 清理全部的缓存(复位)
    /// </summary>
    public static void Clear()
    {
        CurrentServerSeq = 0;
        LastPacketList.Clear();
    }

    /// <summary>
    /// 添加相关协议到缓存链表中
    /// </summary>
    /// <param name="packet"></param>
    public static void AddLastPacket(Packet packet)
    {
        // The loop removes the oldest entries until the count is below the cap, so with 10 already
        // cached the first is dropped and the list holds 10 again after the add.
        while (LastPacketList.Count >= sMaxCacheNum)
        {
            LastPacketList.RemoveFirst();
        }
        LastPacketList.AddLast(packet);
    }

    /// <summary>
    /// 判断接受到的消息是否在客户端正确的消息序列内
    /// </summary>
    /// <param name="seq"></param>
    public static bool isVaild(int seq)
    {
        // With nothing cached, no sequence can be checked, so any seq is rejected.
        if (LastPacketList.Count == 0)
        {
            Debuger.LogError("客户端缓存的协议为空，却判断重连服务器seq是否有效!seq:" + seq);
            return false;
        }

        // Example: with cached seqs 5 through 14, seq 3 fails the lower check, 15 fails the upper
        // check, and 5, 10 or 14 pass.
        LinkedListNode<Packet> node = LastPacketList.First;

        //服务器的seq 序列号比 客服端 缓存最小的序列号 还小 说明断线期间刚好超出了seq 缓存的范围
        if (seq < node.Value.seq)
        {
            Debuger.LogError("断线重连:服务器下发的seq序号，客户端缓存的数据已清除，不允许重连!seq:" + seq + " cache seq:" + node.Value.seq);
            return false;
        }

        node = LastPacketList.Last;

        //服务器序号 大于 客服端 序号， 应该出错了
        if (seq > node.Value.seq)
        {
            Debuger.LogError("断线重连:服务器下发的seq序号，大于客户端缓存的协议的最大序号,应该是服务器逻辑错误!不允许重连!seq:" + seq + " cache seq:" + node.Value.seq);
            return false;
        }


        return true;
    }

    /// <summary>
    /// 获取从服务器返回错误，到客户端缓存协议的最新序号
    /// </summary>
    /// <param name="seq">服务器返回的错误序号</param>
    /// <returns></returns>
    public static List<Packet> GetFailPacket(int seq)
    {
        List<Packet> list = new List<Packet>();

        // Every entry is scanned and those with seq strictly greater than the argument are kept in
        // cache order: with cache 5..14 and seq 11 the result is 12, 13, 14, and seq 14 or higher
        // gives an empty list.
        for (LinkedListNode<Packet> node = LastPacketList.First; node != null; node = node.Next)
        {
            if (node.Value.seq > seq)
            {
                list.Add(node.Value);
            }
        }

        return list;
    }

}
