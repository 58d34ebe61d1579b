/*
 * Shows a level clock as mm:ss. InitTime starts a local countdown that Update advances with
 * MainTime's logic delta. SetLeftTime switches to values pushed from outside: it stops the local
 * countdown, clamps negatives to zero and moves the progress bar to a fixed spot once.
 */
using UnityEngine;

public class UIGameTime : MonoBehaviour
{

    /*
     每一秒在ui中直接设置时间
     */
    //ui的父结点
    public GameObject offset;
    //关卡时间
    public UILabel leftTime;
    
    
    
    //进度条
    public Transform jindutiao;

    /// <summary>
    /// Once true, Update stops counting down, so external values are no longer overwritten;
    /// InitTime clears it.
    /// </summary>
    bool isSetTime = false;

    /// <summary>
    /// Makes the progress bar move only on the first SetLeftTime call.
    /// </summary>
    bool isLeftingTime = false;

    float m_timeCounter = 0;

    int m_timeSecond = -1;

    public void SetLeftTime(int time)
    {
        isSetTime = true;

        if (time < 0)
        {
            Debuger.LogError("时间为" + time + ",关卡的内倒计时不能小于0.");
            time = 0;

        }
        EditTime(time);

        if (!isLeftingTime&&jindutiao != null)
        {
            jindutiao.localPosition = new Vector3(280, 272, 0);
            isLeftingTime = true;
        }


    }


    public void InitTime(int sec)
    {
        isSetTime = false;
        m_timeCounter = 0;

        m_timeSecond = sec;

        EditTime(sec);
    }

    void EditTime(int timeSecond)
    {
        int iM = timeSecond / 60;
        int iS = timeSecond % 60;
        leftTime.text = string.Format("{0:00}:{1:00}", iM, iS);
    }

    void Update()
    {

        if (isSetTime)
        {
            return;
        }
        // The countdown stops at zero and never runs while the value is -1 or less.
        if (m_timeSecond > 0)
        {
            m_timeCounter += MainTime.instance.logicTimeDelta;
            if (m_timeCounter >= 1)
            {
                
                m_timeSecond -= 1;
                // Subtracting 1 rather than zeroing keeps the fraction. Example: a counter at 1.3
                // keeps 0.3, so the next tick comes after about 0.7 s more.
                m_timeCounter -= 1;

                EditTime(m_timeSecond);




            }
        }
    }


}
