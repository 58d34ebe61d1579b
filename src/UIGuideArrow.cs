/*
 * Places a guide arrow: it rotates m_posObject by zAngle around z and puts the root centerDistance
 * to the left, raised by offDis.
 */
using UnityEngine;

//领取任务皇冠的箭头指引
public class UIGuideArrow: MonoBehaviour 
{
    public GameObject m_posObject;
    public GameObject m_rootObject;

    float m_zAngle;
    float m_centerDistance = 80;

    public void SetArrow(float centerDistance, float offDis, float zAngle)
    {
        this.m_centerDistance = centerDistance;
        this.m_zAngle = zAngle;
        m_posObject.transform.localEulerAngles = Vector3.forward * m_zAngle;
        m_rootObject.transform.localPosition = new Vector3(-m_centerDistance, offDis, 0);
    }
}
