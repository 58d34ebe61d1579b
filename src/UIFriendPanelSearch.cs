/*
 * Checks text typed into the search popup and sends a find-friend request by id or by name. Input
 * made only of digits takes the id path: it must pass the show-id check, must not be the player's
 * own id, and is converted to a database id before sending. Any other input must pass the length,
 * character and blocked-word checks and must not be the player's own name. On each failed check
 * the method returns early, mostly with a hint. The popup hides itself just before a request is
 * sent.
 */
using UnityEngine;

public class UIFriendPanelSearch : MonoBehaviour
{
    public UIButton m_bgCloseBtn;
    public UIButton m_closeBtn;
    public UILabel m_tipsLabel;
    public UIInput m_input;
    public UIButton m_searchBtn;

    void OnSearchFriend()
    {
        string content = m_input.value;

        // Empty input is rejected with a hint and never reaches either parse path.
        if (string.IsNullOrEmpty(content))
        {
            ClientCodeMessage.DefaultHint("searchplayer_cant_empty");
            return;
        }

        long id = 0;

        //尝试解析为Id
        if (long.TryParse(content, out id))
        {
            // Input that parses as a long never falls back to a name search: "12345" is checked
            // only as an id, and if it fails the show-id check the length hint is shown.
            if (SummonerDBID.TryPraseShowId(content, out id))
            {
                //是自己
                if (GameData.instance.summoner.id.idForShow == id)
                {
                    // Compares the parsed show id with the player's own show id, not with the
                    // database id.
                    ClientCodeMessage.DefaultHint("searchplayer_cant_self");
                    return;
                }

                gameObject.SetActive(false);

                // The request needs the database id, so the show id is converted first.
                long dbid = SummonerDBID.GetDbidByShow(id);
                NGUIManager.instance.friendAgent.SendFindFriendById(dbid);
            }
            else
            {
                ClientCodeMessage.DefaultHint("searchplayer_id_length_error");
                return;
            }
        }
        else//尝试解析为Name
        {
            if (!StringUtils.CheckPlayerNameLength(content))
            {
                // This step returns without a hint of its own.
                return;
            }

            if (!StringUtils.CheckNameStringMatch(content))
            {
                ClientCodeMessage.DefaultHint("searchplayer_char_error");
                return;
            }

            //含有屏蔽字
            if(UIShieldFontConfig.CanTextBeShield(content,ShiledFontType.NickName))
            {
                ClientCodeMessage.DefaultHint("searchplayer_char_has_shield");              
                return;
            }

            // An exact, case-sensitive string match against the player's own name.
            if (GameData.instance.summoner.name == content)
            {
                ClientCodeMessage.DefaultHint("searchplayer_cant_self");
                return;
            }

            gameObject.SetActive(false);

            NGUIManager.instance.friendAgent.SendFindFriendByName(content);
        };
    }

    void OnCloseWindow()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Clearing the input on every enable means each time the popup opens it starts empty, with
        // the placeholder text reset.
        m_input.value = string.Empty;
        m_input.defaultText = StrUtil.GetStr("请输入昵称或ID查找");
    }

    // Use this for initialization
    void Start()
    {
        EventDelegate.Add(m_bgCloseBtn.onClick, OnCloseWindow);
        EventDelegate.Add(m_closeBtn.onClick, OnCloseWindow);
        EventDelegate.Add(m_searchBtn.onClick, OnSearchFriend);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
