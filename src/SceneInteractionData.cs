/*
 * Holds named transform snapshots for a scene. Each TransformData's Init copies world position,
 * Euler angles and lossy scale from its object, and keeps the serialized values when no object is
 * set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SceneInteractionData
{

    [Serializable]
    public class TransformData
    {
        public Transform m_dataObject;
        public string m_dataName = string.Empty;
        public Vector3 m_position = Vector3.zero;
        public Vector3 m_direction = Vector3.zero;
        public Vector3 m_scale = Vector3.one;

        public void Init()
        {
            if(m_dataObject != null)
            {
                m_position = m_dataObject.position;
                m_direction = m_dataObject.eulerAngles;
                m_scale = m_dataObject.lossyScale;
            }
        }
    }

    public List<TransformData> m_transformDatas = new List<TransformData>();
}
