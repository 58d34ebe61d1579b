/*
 * Appends chat bubbles to a scroll view and stacks each one below the last. It picks the
 * own-message or other-player prefab by comparing the sender's name with the local battle player's
 * name. nextDownPositionY is the running y for the next bubble: Awake saves its inspector value,
 * and each bubble lowers it by its height plus normalVerticalY. Placement is put off by one frame
 * in a coroutine.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using PackTool;

public class UIElvasChatLayout : MonoBehaviour
{
    public UIScrollView talkView;
    public UIWidget dragArea;

    [Pack]
    public UIChatTipMsg myselfMsg;
    [Pack]
    public UIChatTipMsg playerMsg;

    public float myselfPositionX;
    public float playerPositionX;
    public float normalVerticalY;
    public float nextDownPositionY;

    public UIElvasChatContent chatContent;

    /// <summary>
    /// Starting y of the first bubble, used to measure how tall the stack has grown.
    /// </summary>
    private float firstPositionY;

    public static Bounds nowBounds;
    void Awake()
    {
        firstPositionY = nextDownPositionY;
    }

    public void AddDown(MsgData msgData, Action<string, linkContentType> aic)
    {
        UIChatTipMsg tipMsg = null;
        bool isMyMsg;
        if (msgData.playerName == MainThread.instance.roleManager.battlePlayer.name)
        {
            GameObject msg = NGUITools.AddChild(talkView.gameObject, myselfMsg.gameObject);
            chatContent.DealCacheObjList(msg);
            tipMsg = msg.GetComponent<UIChatTipMsg>();
            isMyMsg = true;
        }
        else
        {
            GameObject msg = NGUITools.AddChild(talkView.gameObject, playerMsg.gameObject);
            chatContent.DealCacheObjList(msg);
            tipMsg = msg.GetComponent<UIChatTipMsg>();
            isMyMsg = false;
        }
        tipMsg.EditText(msgData, isMyMsg);
        tipMsg.InitElvasAc(aic);
        float positionX = 0;
        if (tipMsg.playerType == UIChatTipMsg.PlayerType.Myself)
        {
            // Own bubbles are right-aligned, with myselfPositionX as their right edge, so their
            // left x is that value minus the frame width: 300 - 120 = 180.
            positionX = myselfPositionX - tipMsg.m_frameWidth;
        }
        else
        {
            positionX = playerPositionX;
        }
        StartCoroutine(UpdatePanel(tipMsg, positionX));
    }

    private void UpdatePanelD(UIChatTipMsg tipMsg, float x)
    {
        tipMsg.transform.localPosition = new Vector3(x, nextDownPositionY, 0);
        nextDownPositionY -= (tipMsg.m_frameHeight + normalVerticalY);
        if (UIViewIsMore.OneViewGetResult(talkView))
        {
            talkView.SetDragAmount(0, 1, false);
        }
    }

    private IEnumerator UpdatePanel(UIChatTipMsg tipMsg, float x)
    {
        yield return 0;
        bool isMoveAll = UIViewIsMore.OneViewGetResult(talkView);
        tipMsg.transform.localPosition = new Vector3(x, nextDownPositionY, 0);
        talkView.UpdateScrollbars();
        // A bubble no taller than the clip region scrolls to the bottom only when
        // UIViewIsMore.OneViewGetResult returns true. A taller bubble moves the view up by the
        // stack height so far, capped at the clip height.
        if (tipMsg.m_frameHeight <= talkView.panel.baseClipRegion.w)
        {
            if (UIViewIsMore.OneViewGetResult(talkView))
            {
                talkView.SetDragAmount(0, 1, false);
            }
        }
        else
        {
            float tempPositionY = Mathf.Abs(nextDownPositionY - firstPositionY) < talkView.panel.baseClipRegion.w ? (firstPositionY - nextDownPositionY) : talkView.panel.baseClipRegion.w;
            Vector3 pos = Vector3.up * tempPositionY;
            talkView.MoveRelative(pos);
        }
        // The next slot moves down only after placement, so this bubble's own height sets the gap
        // to the next one.
        nextDownPositionY -= (tipMsg.m_frameHeight + normalVerticalY);
    }
}

public class MsgData
{
    public string playerName = string.Empty;
    public string editContent = string.Empty;
    public string time = string.Empty;

    public List<string> linkList = new List<string>();
    public List<string> linkDetailList = new List<string>();
}
