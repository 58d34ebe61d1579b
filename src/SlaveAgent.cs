/*
 * Registers two network handlers on the dispatcher singleton when constructed, and passes each
 * received packet, unchanged, to its own SlaveLuckyDrawAgent: one handler for draw-panel data, one
 * for draw results.
 */
using UnityEngine;

public class SlaveAgent
{
    public SlaveLuckyDrawAgent luckyDrawAgent;

    public SlaveAgent()
    {
        luckyDrawAgent = new SlaveLuckyDrawAgent();
        //抽奖
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage(3,
            5, ReceivePubsDataResult);
        Singleton<NetCore.NetDispatcher>.Instance.registerMessage(4,
            5, ReceiveDrawResult);
    }
    void ReceivePubsDataResult(Packet message)
    {
        luckyDrawAgent.ReceiveDrawPanelData(message);
    }

    void ReceiveDrawResult(Packet message)
    {
        luckyDrawAgent.ReceiveLuckyDrawResult(message);
    }

}
