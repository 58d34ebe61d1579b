/*
 * Shows one attribute tip as a name label, with the value label placed after the name's width plus
 * the gap.
 */
using UnityEngine;

public class UIAttriShow : MonoBehaviour {
	public UILabel titleDes;//属性名字
	public UILabel dataDes;//属性值
	public float vertical;//中间的水平间距

	public void InitData(AttributeTip.Tip tip){
		this.titleDes.text = tip.uitext;
		this.dataDes.transform.localPosition = new Vector3 (this.titleDes.width + this.vertical, this.dataDes.transform.localPosition.y, 0);
		this.dataDes.text = tip.uiValue;
	}
}
