/*
 * One member row of the battle list. UpdateData stores the member, activates the row, and switches
 * its UIItemEx to state 0 with icon, level, name and score, or to state 1 as an empty placeholder
 * when the member is null. A click asks the friend agent for that player's info by id.
 */
using UnityEngine;

public class GWBattleMemberItem : MonoBehaviour {
    [SerializeField]UISprite icon;
    [SerializeField]UILabel level;
    [SerializeField]UILabel name;
    [SerializeField]UILabel score;
    [SerializeField]UIItemEx itemex;
    [SerializeField]UIButton button;
    enum State{
        show,empty 
    }
    GW.MemberInfo MemberInfo;
    public void OnButtonClick(){
        if (MemberInfo != null){
            NGUIManager.instance.friendAgent.SendGetPlayInfoById(MemberInfo.id);
        } else {
            // Reached for placeholder rows, and for any row clicked after OnDisable has cleared
            // its member.
            Debuger.ErrorLog("GWBattleMemberItem.OnButtonClick MemberInfo null!");
        }
    }
    private void OnDisable()
    {
        MemberInfo = null;
    }
    public void UpdateData(GW.MemberInfo data,bool isself){
        MemberInfo = data;
        gameObject.SetActive(true);
        if (data == null){
            itemex.SetState(1,true,true);
        } else {
            string iconname = SummonerHeadPictrue.GetHeadPictureName(data.iconid, 1);
            UIHelper.SetUISpriteAtlas(icon,iconname,false);
            level.text = data.level.ToString();
            name.text = data.name;
            score.text = data.score.ToString();
            itemex.SetState(0,true,true);
        }
    }
}
