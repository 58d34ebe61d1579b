/*
 * One tile of the ten-item reveal. SetData shows the item's icon and hides both animators. Play
 * turns the animators on with a sound, and 1.5 s later End calls the owner's callback once.
 * SetLayer offsets the widget depths so tiles stack in a fixed order.
 */
using UnityEngine;
using System;

public class UITenDrawItem : MonoBehaviour
{
    public UISprite sprite_frame;
    public UIButton button_frame;
    public UIClipSprite sprite_icon;
    public UIItemIcon itemIcon;
    public UISpriteEx texture_icon;
    public UILabel label_name;
    public UILabel label_count;
    public Animator anim;
    public Animator shadowAnim;

    private UIPanelDraw.GetItem item;

    Action onPlayEnd;

    public UIPanel changeFxPanel;

    void Awake()
    {
        anim.gameObject.SetActive(false);
        shadowAnim.gameObject.SetActive(false);
    }

    public void SetLayer(int index)
    {
        // The icon sits at depth 2, the frame at 3 and the texture icon at 4, each above index;
        // index 6 gives 8, 9 and 10.
        sprite_frame.depth = 3 + index;
        sprite_icon.depth = 2 + index;
        texture_icon.depth = 4 + index;
    }

    string tempID;
    ItemPrototype prototype;
    public void SetData(UIPanelDraw.GetItem item,Action onPlayEnd = null)
    {
        this.onPlayEnd = onPlayEnd;
        anim.gameObject.SetActive(false);
        shadowAnim.gameObject.SetActive(false);
        this.item = item;
        // isSlave chooses which of the two icon widgets is visible.
        sprite_icon.gameObject.SetActive(!item.isSlave);
        texture_icon.gameObject.SetActive(item.isSlave);
        itemIcon.Init(item.itemId, item.count);
    }

    public void Play()
    {
        StartPlay();
    }

    void StartPlay()
    {
        anim.gameObject.SetActive(true);
        shadowAnim.gameObject.SetActive(true);
        SndManage.PlayUISnd(SndManage.UISndType.ui_gear_lp);

        // CancelInvoke drops a pending End from an earlier Play, so replaying restarts the 1.5 s
        // wait.
        CancelInvoke();
        Invoke("End", 1.5f);
    }

    void End()
    {
        if(onPlayEnd != null)
        {
            onPlayEnd();
            onPlayEnd = null;
        }
    }
}
