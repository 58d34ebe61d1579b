/*
 * Shows a pooled gold pickup popup. SetGoldNumber fills the label, replays the alpha and position
 * tweens from their start, and schedules PoolDel, which hides the root and hands the object back
 * to ObjectPool after m_autoDestroyTime seconds.
 */
using UnityEngine;

public class HUDGoldPickTips : MonoBehaviour
{
    public GameObject m_rootObj;
	public UILabel m_goldNum;
    public UISprite m_icon;
    public float m_autoDestroyTime = 2f;
    GameObject m_go;

    TweenAlpha m_ta;
    TweenPosition m_tp;
	// Use this for initialization
	void Awake () {
        m_go = gameObject;
        m_rootObj.SetActive(false);
        m_ta = m_rootObj.GetComponent<TweenAlpha>();
        m_tp = m_rootObj.GetComponent<TweenPosition>();        
	}

    public void SetIcon(string icon)
    {
        if (m_icon != null && m_icon.spriteName != icon)
        {
            UIHelper.SetItemIcon(m_icon, icon);
        }
    }

    public void SetGoldNumber(int num)
    {        
        m_rootObj.SetActive(true);
        // NGUI color markup followed by a plus sign, so 25 becomes [ffe84b]+25.
        m_goldNum.text = "[ffe84b]+" + num;

        m_ta.ResetToBeginning();
        m_ta.PlayForward();
        m_tp.ResetToBeginning();
        m_tp.PlayForward();

        Invoke("PoolDel", m_autoDestroyTime);
    }


    void OnDisable() 
    {
        // Drops a pending PoolDel so that an object disabled early is not destroyed again later.
        CancelInvoke();
    }
    void PoolDel()
    {
        m_rootObj.SetActive(false);
        ObjectPool.Destroy(m_go);
    }
}
