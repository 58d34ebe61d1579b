/*
 * Shows cross-fight history: UpdatePanel takes a list of HistoryLong records, which
 * CrossFightAgent builds from the server reply. It sizes the item group to that list and fills one
 * UIMobaRecordItem per record with elapsed time, name, level, head, server and a result state. It
 * also wires each item's show button to request that opponent's details through
 * crossFightAgent.SendFriendInfo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UICrossRecordPanel : UIPanelBase
{
    public UIItemExGroup m_group;

    /// <summary>
    /// One history record as parsed by CrossFightAgent: isAttack and isSucce together pick the
    /// item's state.
    /// </summary>
    public class HistoryLong
    {
        public bool isAttack;
        public DateTime lastData;
        public string headIcon;
        public string levelNum;
        public string parterId;
        public string parterName;
        public bool isSucce;
        public string serveName;
    }

    #region  NGUI框架组

    /// <summary>
    /// 打开第二个界面
    /// </summary>
    public static void Open()
    {
        MainThread.instance.nguiManager.ShowPanel("CrossFightHistory", true);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="thread"></param>
    /// <param name="parms"></param>
    protected override void InitImp(MainThread thread, object parms)
    {
        // Only stores the thread; the items are built in UpdatePanel.
        mainThread = thread;
    }

    /// <summary>
    /// 进行释放操作
    /// </summary>
    protected override void OnDispose()
    {

    }
    /// <summary>
    /// 关闭操作
    /// </summary>
    public override void ClosePanel()
    {
        base.ClosePanel();
    }
    public override void OnOpenAniEnd()
    {
    }

    /// <summary>
    /// 刷新数据操作
    /// </summary>
    /// <param name="parms"></param>
    public override void UpdatePanel(object parms)
    {
        List<HistoryLong> infoLongList = new List<HistoryLong>();
        // A null parameter returns before the group is touched, leaving any previous items.
        if (parms == null)
        {
            return;
        }
        // Any other parameter type throws here.
        infoLongList = (List<HistoryLong>) parms;

        // The group is sized first so that GetItem(i) exists for every index.
        m_group.SetGroupItemCount(infoLongList.Count);
        //挂载个item脚本
        for (int i = 0; i < infoLongList.Count; i++)
        {
            HistoryLong infoL = infoLongList[i];
            UIMobaRecordItem obj = m_group.GetItem<UIMobaRecordItem>(i);

            // Elapsed seconds since the record, measured against server time; a fight 90 minutes
            // ago gives 5400.
            TimeSpan dayTime = ServerTimeSynch.GetServerTime() - infoL.lastData;
            obj.time.text = StringUtils.MinToStr((int) dayTime.TotalSeconds);
            
            obj.name.text = infoL.parterName;

            obj.lv.text = string.Format("Lv{0}", infoL.levelNum);

            string imageName = SummonerHeadPictrue.GetHeadPictureName(infoL.headIcon, (int)SummonerHeadPictrue.PictureSizeType.VeryLittle);
            UIHelper.SetUISpriteTexture(obj.head,imageName);

            obj.serve.text = infoL.serveName;

            // Own attacks show win or lose; otherwise the record is one where the player was
            // attacked, using the two defence states.
            if (infoL.isAttack)
            {
                if (infoL.isSucce)
                {
                    obj.itemEx.SetState((int)UIItemEx.ExState.EB_CrossWin);
                }
                else
                {
                    obj.itemEx.SetState((int)UIItemEx.ExState.EB_CrossLose);
                }
            }
            else
            {
                if (infoL.isSucce)
                {
                    obj.itemEx.SetState((int)UIItemEx.ExState.EB_CrossDafen);
                }
                else
                {
                    obj.itemEx.SetState((int)UIItemEx.ExState.EB_CrossBefen);
                }
            }

            // EventDelegate.Set replaces earlier handlers, so a reused item never fires an old
            // request. infoL is declared inside the loop, so each closure sends its own record's
            // parterId.
            EventDelegate.Set(obj.btnShow.onClick, delegate { MainThread.instance.nguiManager.crossFightAgent.SendFriendInfo(infoL.parterId); });
        }
        
    }
    #endregion
}
