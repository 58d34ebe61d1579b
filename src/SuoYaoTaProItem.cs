/*
 * Holds a description label and an icon sprite assigned in the editor.
 */
using UnityEngine;

public class SuoYaoTaProItem : MonoBehaviour {

	public UILabel desc;
	public UISprite icon;
}
