/*
 * Shows one selectable head: SetData stores the head id and sets the icon sprite, cleared when no
 * picture name exists, and a click passes the stored id to the callback given to Init.
 */
using System;
using UnityEngine;
public class UISummonerHeadItem : MonoBehaviour
{
	public UISprite sprite_frame;
	public UISprite sprite_icon;
	public UIButton button;
    private Action<string> onChangeHead;
    private string headId;

    public void Init(Action<string> onChangeHead)
	{
        this.onChangeHead = onChangeHead;
		EventDelegate.Add(this.button.onClick, new EventDelegate.Callback(this.OnButtonClick));
	}

	public void SetData(string headId)
	{
        this.headId = headId;
        string headPictureName = SummonerHeadPictrue.GetHeadPictureName(headId, 1);
        if (!string.IsNullOrEmpty(headPictureName))
        {
            this.sprite_icon.spriteName = headPictureName;
        }
        else
        {
            this.sprite_icon.spriteName = null;
        }
	}

    private void OnButtonClick()
    {
        if (this.onChangeHead != null)
        {
            this.onChangeHead(this.headId);
        }
    }
}
