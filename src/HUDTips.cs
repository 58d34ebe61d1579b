/*
 * Shows a text label and destroys its own object after destroyTime seconds.
 */
using UnityEngine;

public class HUDTips : MonoBehaviour {

    public UILabel m_tipsLabel;

	public void SetTips(string tipsText,float destroyTime) {
        m_tipsLabel.text = tipsText;

        Invoke("Del", destroyTime);
	}

	void Del() {
        Destroy(gameObject);
    }
}
