/*
 * Polls an item's held count once a second while enabled, and when it differs from the last count
 * seen it runs the stored callback and records the new count. Init must supply the item, the
 * starting count and the callback before anything happens.
 */
using UnityEngine;
/// <summary>
/// 这个脚本是用来给每个显示商品的按钮加上的，主要是为了实时刷新
/// </summary>
public class CheckIsRefresh : MonoBehaviour {
	private string nowItemId;
	private int nowNum;
    private System.Action fun;

	public void Check(){
	   if(this.nowNum != -1 && this.nowItemId != string.Empty && this.fun != null && nowNum != UIGetItemNum.GetitemNum(nowItemId)){
			if(this.fun != null){
				this.fun();
			}
			nowNum = UIGetItemNum.GetitemNum(nowItemId);
	   }
	}

    public void Init(string itemId, int nowNum, System.Action fun)
    {
		this.nowItemId = itemId;
		this.nowNum = nowNum;
		this.fun = fun;
	}

	void Awake () {
		this.nowItemId = string.Empty;
		this.nowNum = -1;
		this.fun = null;
	}

	void OnEnable () {
		InvokeRepeating("Check", 0.2f, 1.0f);
	}

	void OnDisable(){
		this.CancelInvoke("Check");
	}
}
