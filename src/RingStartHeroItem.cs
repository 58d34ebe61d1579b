/*
 * Fills one hero slot on the pre-fight panel from a RoleData, or hides go when given null; each
 * widget is optional and skipped when it is not assigned.
 */
using UnityEngine;

public class RingStartHeroItem : MonoBehaviour 
{
    public UISprite head;
    public UISprite head2;
    public UILabel name;
    public UILabel fight;
    public GameObject go;

	public void Init(RoleData rd)
	{
        if (rd == null)
        {
            if (null != go)
            {
                go.SetActive(false);
            }
            return;
        }

        if (null != go)
        {
            go.SetActive(true);
        }

		var rp = rd.m_rolePrototype;
        if (null != head)
        {
            // Uses the half picture name with _2 appended; ChargeHeadSprite is passed as the
            // callback that resizes the head.
            UIHelper.SetUISpriteTexture(head, rp.getHalfPicture + "_2", false, ChargeHeadSprite);
        }
        if (null != head2)
        {
            UIHelper.SetUISpriteTexture(head2, rp.icon);
        }
        if (null != name)
        {
            name.text = rp.name;
        }
        if (null != fight)
        {
            fight.text = rd.m_attriAgent.GetRoleCapacity().ToString();
        }
	}

    /// <summary>
    /// 改变头像大小
    /// </summary>
    private void ChargeHeadSprite()
    {
        int oldHeight = head.height;
        head.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        head.MakePixelPerfect();
        head.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
        head.height = oldHeight;
    }
}
