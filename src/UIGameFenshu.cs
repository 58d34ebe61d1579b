/*
 * Shows a score or coin counter that counts up by one per frame toward the value given to
 * SetNumber. Init chooses which icon is visible and resets both values to zero.
 */
using UnityEngine;

public class UIGameFenshu : MonoBehaviour
{
    public UILabel m_numberObj;
    public UISprite m_fenshuObj;
    public UISprite m_jinbiObj;

    bool m_active;
    int m_curNumber;
    int m_targetNumber;

    /// <summary>
    /// Only stores the target; Update walks the displayed number toward it.
    /// </summary>
    public void SetNumber(int num)
    {
        this.m_targetNumber = num;
    }

    public void Init(int type)
    {
        m_active = false;
        if(this.m_numberObj == null || this.m_fenshuObj == null || this.m_jinbiObj == null)
        {
            Debuger.LogError("UIGameFenshu初始化失败！");
            return;
        }

        this.gameObject.SetActive(true);
        // Type 0 shows the m_fenshuObj icon and type 1 shows the m_jinbiObj icon.
        switch (type)
        {
            case 0:
                m_fenshuObj.gameObject.SetActive(true);
                m_jinbiObj.gameObject.SetActive(false);
                this.m_numberObj.text = "0";
                break;
            case 1:
                m_fenshuObj.gameObject.SetActive(false);
                m_jinbiObj.gameObject.SetActive(true);
                this.m_numberObj.text = "0";
                break;
            default:
                m_active = false;
                Debuger.LogError("UIGameFenshu没定义类型："+type);
                break;
        }

        m_active = true;
        m_curNumber = 0;
        m_targetNumber = 0;
    }

    private void Update()
    {
        if (!m_active)
            return;

        // Steps one per frame, so a jump of 120 takes 120 frames. A target below the current value
        // leaves the label unchanged.
        if(m_curNumber< m_targetNumber)
        {
            m_curNumber++;
            m_numberObj.text = m_curNumber.ToString();
        }


    }

}
