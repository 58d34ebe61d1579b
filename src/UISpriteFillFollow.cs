using UnityEngine;

/// <summary>
/// Keeps follower at the edge of the fill of the horizontal filled sprite on this object, plus
/// offsetX of the sprite's width (e.g. a light running along a progress bar).
/// </summary>
public class UISpriteFillFollow : MonoBehaviour
{
    public Transform follower;
    public float offsetX = 0f;
    UISprite mSprite;

    void Update()
    {
        if (follower == null)
            return;
        if (mSprite == null)
            mSprite = GetComponent<UISprite>();
        if (mSprite == null)
            return;
        Vector3[] corners = mSprite.localCorners;
        float left = corners[0].x;
        float width = corners[2].x - left;
        Vector3 pos = follower.localPosition;
        pos.x = left + width * (mSprite.fillAmount + offsetX);
        follower.localPosition = pos;
    }
}
