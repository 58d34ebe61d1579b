/*
 * Keeps an edge-of-screen arrow for one role. LateUpdate removes the arrow when the role is gone,
 * hides it when the role is blocked or on screen, and otherwise pins it to the nearest screen
 * border and turns it toward the role. Two static counters shared by all instances track enabled
 * and visible arrows: SetUIVisible keeps the visible count in step, and OnEnable and OnDisable
 * keep the enabled count. HasEnemyOnScreen reads both so other HUD code can tell that some tracked
 * role is not shown by an arrow.
 */
using UnityEngine;

public class HUDRadarArrow : MonoBehaviour
{
    public UISprite m_arrow;
    BaseRole m_role;
    GameObject m_go;
    Camera m_gameCam;
    bool m_isVisible;
    static int s_survivalArrowCnt = 0;
    static int s_activeArrowCnt = 0;
    public static bool HasEnemyOnScreen
    {
        get
        {
            // True when at least one enabled arrow is currently hidden. With 3 enabled and 1
            // visible, 3 - 1 = 2 gives true.
            if (s_survivalArrowCnt > 0 && (s_survivalArrowCnt - s_activeArrowCnt) > 0)
            {
                return true;
            }
            return false;
        }
    }
    float m_size = 40f;
    float pixelSizeAdjustment = 1f;

    public void SetData(BaseRole role, int mode = 1)
    {
        m_role = role;
        SetUIVisible(false);

        if (m_arrow != null)
        {
            m_arrow.gameObject.SetActive(m_isVisible);
        }
    }

    void SetUIVisible(bool val)
    {
        // Only a real change touches the counter, so repeated calls with the same value cannot
        // skew s_activeArrowCnt.
        if (m_isVisible != val)
        {
            m_isVisible = val;
            if (m_arrow != null)
            {
                m_arrow.gameObject.SetActive(m_isVisible);
            }
            if (val)
            {
                s_activeArrowCnt++;
            }
            else
            {
                s_activeArrowCnt--;
            }
        }
    }

    void Remove()
    {
        SetUIVisible(false);
        ObjectPool.Destroy(gameObject);
    }

    void OnDisable() 
    {
        SetUIVisible(false);
        s_survivalArrowCnt--;
    }

    void OnEnable()
    {
        s_survivalArrowCnt = s_survivalArrowCnt + 1;
    }

    void Awake()
    {
        m_go = gameObject;
        // The fixed 40 by 40 size set after MakePixelPerfect is what remains, and the centered
        // pivot makes the later rotation turn about the middle.
        m_arrow.MakePixelPerfect();
        m_arrow.pivot = UIWidget.Pivot.Center;
        m_arrow.width = (int)m_size;
        m_arrow.height = (int)m_size;
    }

    void Start() 
    {
        UIHelper.SetUISpriteTexture(m_arrow, "ui_war_tishitou");
    }

    void LateUpdate()
    {
        //1.判断role实例是否有效
        if (m_role == null || m_role.isdeath || m_role.transform == null)
        {
            Remove();
            return;
        }

        if (!m_role.CanTriggerEvent())
        {
            SetUIVisible(false);
            return;
        }

        //2.判断role是否在摄像机范围内
        m_gameCam = MainThread.instance.m_cameraCtrl.currentCamera;
        if (m_gameCam == null)
        {
            SetUIVisible(false);
            return;
        }

        Vector3 pos = m_role.transform.position;
        Vector3 viewPos = m_gameCam.WorldToViewportPoint(pos);
        // Behind the camera the projection is mirrored, so x becomes 1 - x and y becomes -y,
        // pointing the arrow toward the side the role is really on.
        if (viewPos.z < 0)
        {
            viewPos.x *= -1;
            viewPos.y *= -1;
            viewPos.x++;
        }
        bool show = false;
        //使用视口
        if (viewPos.z < 0 || (viewPos.z > 0 && (viewPos.x < 0 || viewPos.x > 1 || viewPos.y < 0 || viewPos.y > 1) ))
        {
            show = true;
        }
        else
        {
            show = false;
        }

        if (MainTime.instance.IsGuoChangePlaying())
        {
            show = false;
        }

        SetUIVisible(show);
        if (!show)
        {
            return;
        }

        // Viewport coordinates are centered on the screen and scaled to UI pixels. A role at
        // viewport 1.3, 0.5 on a 1920 by 1080 camera with adjustment 1 clamps to 1, 0.5 and lands
        // at 960, 0.
        pixelSizeAdjustment = UIRoot.list.Count == 0 ? 1f : UIRoot.list[0].pixelSizeAdjustment;
        Vector2 pixelSize = new Vector2(m_gameCam.pixelWidth * pixelSizeAdjustment, m_gameCam.pixelHeight * pixelSizeAdjustment);

        viewPos.x = Mathf.Clamp01(viewPos.x);
        viewPos.y = Mathf.Clamp01(viewPos.y);

        viewPos.x -= 0.5f;
        viewPos.y -= 0.5f;
        viewPos.x *= pixelSize.x;
        viewPos.y *= pixelSize.y;

        float angle = 0f;
        Vector2 offset = OffsetPosition(
            CreateRect(viewPos.x, viewPos.y, m_size, m_size),
            CreateRect(0f, 0f, pixelSize.x, pixelSize.y), ref angle);
        offset.x += viewPos.x;
        offset.y += viewPos.y;
        m_go.transform.localPosition = offset;
        m_go.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
    }

    Rect CreateRect(float x, float y, float width, float height)
    {
        return new Rect(x - width * 0.5f, y - height * 0.5f, width, height);
    }

    /// <summary>
    /// Pushes rect back inside maxRect and records the side it crossed. Continuing the example, the
    /// 40-wide rect at x 960 spans 940 to 980 and overshoots 960 by 20, so x moves to 940 with
    /// angle 180. The y checks run last and override the angle at corners.
    /// </summary>
    Vector2 OffsetPosition(Rect rect, Rect maxRect, ref float angle)
    {
        angle = 0f;
        Vector2 offset = Vector2.zero;

        if (maxRect.xMin > rect.xMin)
        {
            offset.x += maxRect.xMin - rect.xMin;
            angle = 0.0f;
        }

        if (maxRect.xMax < rect.xMax)
        {
            offset.x -= rect.xMax - maxRect.xMax;
            angle = 180.0f;
        }

        if (maxRect.yMin > rect.yMin)
        {
            offset.y += maxRect.yMin - rect.yMin;
            angle = 90.0f;
        }

        if (maxRect.yMax < rect.yMax)
        {
            offset.y -= rect.yMax - maxRect.yMax;
            angle = -90.0f;
        }

        return offset;
    }
}
