/*
 * Shows one speaker's half-body portrait and name in a plot dialogue, on the left or right side.
 * SetShow resolves the portrait through a role prototype, then plays one of three tween sequences
 * chosen by the type string. Each sequence loads the sprite and ends in EndPlay, which runs the
 * caller's playCharacter callback and shows the name. Every finish callback removes itself so the
 * next tween does not fire it again. SetDark and SetBright switch the portrait between dimmed and
 * lit, and SetDisappear hides it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPlotHeadItem : MonoBehaviour
{
    public enum HeadSide
    {
        Left,
        Right
    }

    #region 字段
    public UISprite halfHead;
    //0到1就是灰到亮  1到0则相反
    public UIPlayTweenEx tweenEx;
    public GameObject tweenGO;
    public GameObject nameGO;
    private bool isDark;
    public UILabel nameLab;
    private HeadSide m_headSide;
    private Action m_playCharacter;
    #endregion

    private static Dictionary<string,int> cdr = null;
    private string m_headName = string.Empty;
    private void Awake()
    {
        tweenEx.resetOnPlay = true;
        tweenEx.resetIfDisabled = true;
    }
    private string currentID = "0";

    private string m_nameStr = string.Empty;

    public void Reset()
    {
        halfHead.atlas = null;
        halfHead.spriteName = string.Empty;
        currentID = "0";
        CancelInvoke();
    }

    public void SetSide(HeadSide side)
    {
        m_headSide = side;
    }

    #region 设置变亮变暗
    /// <summary>
    /// isDark guards both methods so repeated calls do not replay the tween. Dimming plays group 4
    /// and brightening plays group -4, and the name label gets a matching color tag.
    /// </summary>
    public void SetDark()
    {
        if (!isDark)
        {
            nameLab.text = "[2e5161]" + m_nameStr;
            tweenEx.tweenGroup = 4;
            tweenEx.Play(true);
            isDark = true;
        }
    }

    public void SetBright()
    {
        if (isDark)
        {
            nameLab.text = "[66ceff]" + m_nameStr;
            tweenEx.tweenGroup = -4;
            tweenEx.Play(true);
            isDark = false;
        }
    }

    #endregion

    #region 根据类型设置动画
    /// <summary>
    /// Icon "-1" maps to "zhaohuanshi_role" and "-2" to the current battle player's prototype id.
    /// An unknown prototype falls back to "tongyong_role", and if that is missing too the item ends
    /// at once through EndPlay. Any type other than "0", "1" or "2" starts no tween, so
    /// playCharacter is not called and the name stays hidden.
    /// </summary>
    public void SetShow(string type,string p_iconID, Action playCharacter, string nameStr)
    {
        string tempID = p_iconID;
        if (tempID == "-1")
        {
            tempID = "zhaohuanshi_role";
        }
        if (tempID == "-2")
        {
            tempID = MainThread.instance.roleManager.battlePlayer.prototype.id;
        }
        nameLab.text = "[66ceff]" + nameStr;
        m_nameStr = nameStr;
        m_playCharacter = playCharacter;
        currentID = tempID;
        RolePrototype proto = null;
        proto = RolePrototype.Get(currentID);
        if (proto == null)
        {
            proto = RolePrototype.Get("tongyong_role");
            if(proto == null)
            {
                Debuger.LogError("策划没配置说好的默认的tongyong_role         RolePrototype.Get方法获取的");
                EndPlay();
                return;
            }
            m_headName = proto.getHalfPicture;
        }
        else
        {
            m_headName = proto.getHalfPicture;
        }

        nameGO.SetActive(false);
        switch (type)
        {
            case "0":
                SetCommonShow();
                break;
            case "1":
                SetPlotShow();
                break;
            case "2":
                SetBossShow();
                break;
        }
    }

    void SetCommonShow()
    {
        tweenEx.tweenGroup = 5;
        EventDelegate.Add(tweenEx.onFinished, CommonEnd);
        tweenEx.Play(true);
    }
    /// <summary>
    /// Offsets the portrait by half its size, rightward on the left side and leftward on the right
    /// side; a 400 by 600 sprite on the left ends at (200, 300, 0).
    /// </summary>
    void AutoResetHeadSize()
    {
        if (this.m_headSide == HeadSide.Left)
        {
            this.halfHead.transform.localPosition = new Vector3(halfHead.width * 0.5f, halfHead.height * 0.5f, 0);
        }
        if (m_headSide == HeadSide.Right)
        {
            this.halfHead.transform.localPosition = new Vector3(-halfHead.width * 0.5f, halfHead.height * 0.5f, 0);
        }
    }

    /// <summary>
    /// When a portrait is already shown, group 1 runs first and the new sprite is swapped in only
    /// after it finishes; otherwise the sprite is set at once and group 3 plays.
    /// </summary>
    void SetPlotShow()
    {
        if (!string.IsNullOrEmpty(halfHead.spriteName))
        {
            tweenEx.tweenGroup = 1;
            EventDelegate.Add(tweenEx.onFinished, OnPlotTweenOver);
            tweenEx.Play(false);
        }
        else
        {
            UIHelper.SetUISpriteTexture(halfHead, m_headName, true, AutoResetHeadSize);

            tweenEx.tweenGroup = 3;
            EventDelegate.Add(tweenEx.onFinished, EndPlay);
            tweenEx.Play(false);
        }
    }

    void OnPlotTweenOver()
    {
        EventDelegate.Remove(tweenEx.onFinished, OnPlotTweenOver);
        UIHelper.SetUISpriteTexture(halfHead, m_headName, true, AutoResetHeadSize);

        tweenEx.tweenGroup = 3;
        EventDelegate.Add(tweenEx.onFinished, EndPlay);
        tweenEx.Play(false);
    }

    void SetBossShow()
    {
        UIHelper.SetUISpriteTexture(halfHead, m_headName, true, AutoResetHeadSize);

        tweenEx.tweenGroup = 2;
        EventDelegate.Add(tweenEx.onFinished, EndPlay);
        tweenEx.Play(true);
    }

    void CommonEnd()
    {
        EventDelegate.Remove(tweenEx.onFinished, CommonEnd);
        UIHelper.SetUISpriteTexture(halfHead,m_headName, true, AutoResetHeadSize);

        EndPlay();
    }

    /// <summary>
    /// The name shows only while the portrait is lit and its label is not empty.
    /// </summary>
    void EndPlay()
    {
        if (m_playCharacter != null)
            m_playCharacter();
        EventDelegate.Remove(tweenEx.onFinished, EndPlay);
        nameGO.SetActive(!isDark);
        if (nameLab.text == string.Empty)
            nameGO.SetActive(false);
    }

	#endregion
    public void SetDisappear()
    {
        tweenEx.tweenGroup = 1;
        tweenEx.Play(false);
        nameGO.SetActive(false);
        m_nameStr = string.Empty;
    }
}
