/*
 * Account-entry login panel. It fills the account field from the saved UserUID preference, or from
 * the device identifier, and on the enter button it saves that value and starts LoginManager's
 * login-center coroutine on mainThread. OnEnable and OnDisable show and hide the login movie and
 * set or clear the static instance.
 */
using UnityEngine;

public class LoginAccountPanel : UIPanelBase {

	public UIButton enterButton;
	
	public UIInput userInput;

	static LoginAccountPanel instance = null;
	
	void OnEnable() {
        LoginMovie.Show();  

        instance = this; 
		if (enterButton != null) {
			enterButton.isEnabled = true;
		}
	}
	
	void OnDisable() {
        LoginMovie.Hide(); 
		instance = null;
	}

	protected override void InitImp(MainThread thread, object parms) {
		mainThread = thread;
	
		if ( enterButton != null )
		enterButton.onClick.Add( new EventDelegate( ClickEnterHandler ) );
	}
	
	public override void UpdatePanel(object parms) {
		// An empty saved preference falls back to SystemInfo.deviceUniqueIdentifier.
		userInput.value = PlayerPrefs.GetString("UserUID");
		if (string.IsNullOrEmpty(userInput.value)) {
			userInput.value = SystemInfo.deviceUniqueIdentifier;
		}
        SndManage.PlayLoginSnd(); 	
	}
	
	protected override void OnDispose() {
	}
	
	
	
	void ClickEnterHandler() {
		// An empty field shows a hint and stops before anything is saved or requested.
		if ( string.IsNullOrEmpty(userInput.value) ) {
			MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("用户账号为空！！！"), 0f);
			return;
		}
		PlayerPrefs.SetString("UserUID", userInput.value);
		// Adds one LoadingMgr reference before the request. The first three callbacks each release
		// one; the last three alternate between adding and releasing one.
		Singleton<LoadingMgr>.Instance.AddRef();
		mainThread.StartCoroutine(LoginManager.Instance.RequestLoginCenterAndLogin( userInput.value ,()=>{
			Singleton<LoadingMgr>.Instance.SubRef();
			LoginManager.Instance.WWWHttpRequestSuc();
		},()=>{
			Singleton<LoadingMgr>.Instance.SubRef();
			LoginManager.Instance.WWWHttpRequestFail();
		},()=>{
			Singleton<LoadingMgr>.Instance.SubRef();
		},()=>{
			Singleton<LoadingMgr>.Instance.AddRef();
		},()=>{
            Singleton<LoadingMgr>.Instance.SubRef();
		},()=>{
            Singleton<LoadingMgr>.Instance.AddRef();
		} ));
	}
}
