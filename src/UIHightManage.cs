/*
 * Whenever the 0.1 CheckInterval passes, puts this object and its children back on Layer_UIHight
 * if the object has left it.
 */
using UnityEngine;

public class UIHightManage : MonoBehaviour
{
    CheckInterval m_interval = new CheckInterval(0.1f);
	void Update ()
    {
        if (m_interval.Check() && gameObject.layer != ComLayer.instance.Layer_UIHight)
        {
            NGUITools.SetLayer(gameObject, ComLayer.instance.Layer_UIHight);
        }
	}
}
