/*
 * On the first OnGUI call, applies the assigned font to the current GUI skin, then disables and
 * destroys itself so this runs once.
 */
using UnityEngine;

public class GUIInit : MonoBehaviour 
{
	public Font DefaultFont;
	//如果采用这种，就会在GUI.skin在设置为null的时候出错，但是中文会显示正常
	void OnGUI()
	{
		if(DefaultFont != null && GUI.skin != null)
			GUI.skin.font = DefaultFont;
		enabled = false;
		Destroy(this);
	}
}
