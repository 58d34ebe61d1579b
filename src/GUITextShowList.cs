/*
 * Wraps GUITextShow so the texts and buttons added through one instance are tracked together and
 * can be handed back at once.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 字体显示的类，可以使用AddText（）函数添加文字信息在屏幕上显示，它是不断的添加的
/// 使用时调用AddText的函数会返回相应的ShowText值，这些值在加入到该类中，可以用Release的方法将所有的text进行移除
/// 必须在不在使用是移除本类中的字体，否则会影响游戏运行 
/// </summary>
public class GUITextShowList 
{
	List<GUITextShow.TextInfo> textList = new List<GUITextShow.TextInfo>();
	
	public GUITextShow.TextInfo AddText(string text)
	{
		GUITextShow.TextInfo info = GUITextShow.AddText(text);
		textList.Add(info);
		return info;
	}

	public GUITextShow.TextInfo AddButton(string text, GUITextShow.OnButtonClick click,object p = null)
	{
		GUITextShow.TextInfo info = GUITextShow.AddButton(text, click, p,-1);
		textList.Add(info);
		return info;
	}

	public void Release()
	{
		// Passes the tracked list to CannelList; the list is not cleared here, so a second call
		// passes the same entries again.
		GUITextShow.CannelList(textList);
	}
}
