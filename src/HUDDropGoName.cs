/*
 * Keeps a name label above a world object and removes itself through ObjectPool once that object
 * is gone or inactive.
 */
using UnityEngine;

public class HUDDropGoName : MonoBehaviour {
    public UILabel m_nameLabel;

    private Transform m_followObject;
    private UIFollowTarget m_followTarget;
    public float m_height = 1f;

    public void SetName(Transform obj, string name)
    {
        m_followObject = obj;
        m_nameLabel.text = name;

        m_followTarget = GetComponent<UIFollowTarget>();
        if (m_followTarget == null)
        {
            m_followTarget = gameObject.AddComponent<UIFollowTarget>();
        }

        m_followTarget.InitFollow(false, true, false);
        m_followTarget.stayPosIfNoFollow = false;
    }


	void OnDestroy()
	{
		HUDRoot.dropNameDepth -= 2;
	}

    /// <summary>
    /// Every child sprite takes the current shared depth and the label takes the next one, so the
    /// counter rises by two, matching OnDestroy. With dropNameDepth at 10, the sprites get 10, the
    /// label gets 11, and the counter ends at 12.
    /// </summary>
    void Start()
    {
        UISprite[] sprs = gameObject.GetComponentsInChildren<UISprite>();

        if (sprs != null && sprs.Length > 0)
        {
            for (int i = 0; i < sprs.Length; i++)
            {
                sprs[i].depth = HUDRoot.dropNameDepth;
            }
        }
        HUDRoot.dropNameDepth++;

        m_nameLabel.depth = HUDRoot.dropNameDepth;

        HUDRoot.dropNameDepth++;
    }

    void Update()
    {
        if (m_followObject == null || !m_followObject.gameObject.activeSelf)
        {
            ObjectPool.Destroy(gameObject);
        }
        else
        {
            // Offset upward by m_height world units, 1 by default.
            m_followTarget.Follow(m_followObject.position + Vector3.up * m_height);
        }
    }
}
