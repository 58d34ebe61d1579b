/*
 * Drives the character-creation screen: three role slots filled from the config by position "0",
 * "1" and "2", a name field with random names, and a description area. InitImp pauses the game,
 * hooks up the buttons, fills the slots, hides the controls and links to the agent's 3D scene; the
 * scene later calls ShowUIStart to reveal the role buttons and SetRoleChange when a model is
 * picked there. A selection by button, swipe or scene stores the config item, and while the UI is
 * active shows its description and asks the scene to change model. Starting validates the name,
 * hides the controls and waits out the model animation before GotoStart sends the create request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UISelectPlayerPanel : UIPanelBase 
{
    public UIButton m_sureBtn;
    public GameObject m_uiTipsObj;
    public GameObject m_nameInputRoot;
    public UIButton m_randomNameBtn;
    public UIInput m_nameInput;
    public UILabel m_nameLabel;

    public GameObject m_destriptionObject;
    public UILabel m_destriptionTitle;
    public UILabel m_destriptionLabel;
    public UILabel m_destriptionLabel02;

    public UIItemExGroup m_roleItemGroup;

    public UIButton[] m_roleBtnList;
    public UISprite[] m_roleIcons;
    public UILabel[] m_roleNames;

    public UISelectPlayerScene m_uiScene;
    /// <summary>
    /// Working name, which can differ from the input's value after a random name or trimming.
    /// </summary>
    private string m_tmpInputName = string.Empty;
    public UISelectPlayerConfig.SelectPlayerConfigItem[] m_configItems;
    private UISelectPlayerConfig.SelectPlayerConfigItem m_curItem;
    /// <summary>
    /// Gates swipes and OnChangeRole, and decides whether SetRoleSelected updates the description
    /// and model.
    /// </summary>
    private bool m_uiActive = false;
    /// <summary>
    /// -1 means no slot has been chosen yet.
    /// </summary>
    private int m_selectIndex = -1;
    protected override void InitImp(MainThread thread, object parms)
    {
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game);
        HudManager.ClearHud();
        if (NGUIManager.instance != null)
        {
            NGUIManager.instance.battleAgent.SetVisible(false);
        }
        if (!MainTime.instance.IsGamePause())
        {
            MainTime.instance.SetGamePauseButAni();
        }
        SndManage.SetAmbDefaultSnd("amb_select_player");
        EventDelegate.Add(m_sureBtn.onClick, OnStartGame);
        EventDelegate.Add(m_randomNameBtn.onClick, OnRandomPlayerName);
        EventDelegate.Add(m_nameInput.onChange, OnUpdateNameInput);
        // The three slot handlers are attached only when the array has at least three entries.
        if (m_roleBtnList.Length > 2)
        {
            EventDelegate.Add(m_roleBtnList[0].onClick, OnChangeRole01);
            EventDelegate.Add(m_roleBtnList[1].onClick, OnChangeRole02);
            EventDelegate.Add(m_roleBtnList[2].onClick, OnChangeRole03);
        }
        m_selectIndex = -1;
        m_tmpInputName = string.Empty;
        m_curItem = null;
        if (UISelectPlayerConfig.HasConfig())
        {
            // Slot i takes the config row whose m_pos is i as a string; a slot with no row stays
            // null, and selecting it clears m_curItem, so OnStartGame refuses.
            m_configItems = new UISelectPlayerConfig.SelectPlayerConfigItem[3];
            UISelectPlayerConfig.IsHasPosModel("0", out m_configItems[0]);
            if (m_configItems[0] != null)
            {
                m_roleNames[0].text = m_configItems[0].m_roleName;
                RolePrototype iconRole = RolePrototype.Get(m_configItems[0].m_roleID);
                UIHelper.SetUISpriteTexture(m_roleIcons[0], iconRole.iconCircle);
            }
            UISelectPlayerConfig.IsHasPosModel("1", out m_configItems[1]);
            if (m_configItems[1] != null)
            {
                m_roleNames[1].text = m_configItems[1].m_roleName;
                RolePrototype iconRole = RolePrototype.Get(m_configItems[1].m_roleID);
                UIHelper.SetUISpriteTexture(m_roleIcons[1], iconRole.iconCircle);
            }
            UISelectPlayerConfig.IsHasPosModel("2", out m_configItems[2]);
            if (m_configItems[2] != null)
            {
                m_roleNames[2].text = m_configItems[2].m_roleName;
                RolePrototype iconRole = RolePrototype.Get(m_configItems[2].m_roleID);
                UIHelper.SetUISpriteTexture(m_roleIcons[2], iconRole.iconCircle);
            }
        }
        OnRandomPlayerName();
        InputHandler.Instance.RegisterDragEndEvent(OnUIDragEnd, true);
        // With the limit at 0 the field caps nothing in NGUI; length is checked by CheckRandomName
        // on submit.
        m_nameInput.characterLimit = 0;
        // Controls stay hidden until the scene calls ShowPanelUI, and the tips object stays
        // visible until a role description is shown.
        SetUIActive(false);

        m_uiTipsObj.SetActive(true);

        if (NGUIManager.instance != null)
        {
            m_uiScene = NGUIManager.instance.selectPlayerAgent.m_selectPlayerScene;
            // A failed create-role reply calls this panel's SetUIActive(true), bringing the
            // controls back for a retry.
            NGUIManager.instance.selectPlayerAgent.ResetUIPanel = SetUIActive;
            NGUIManager.instance.selectPlayerAgent.SendFactionRecommend();
        }
        if (m_uiScene != null)
        {
            m_uiScene.gameObject.SetActive(true);
            m_uiScene.SetUIRoleChange = this.SetRoleChange;
            m_uiScene.ShowPanelUI = this.ShowUIStart;
            m_uiScene.m_renderSetting.ToSetting();
            m_uiScene.PlaySceneStart();
        }
    }
    public override void UpdatePanel( object parms )
    {
        if (AutoPlayManage.instance.m_isTestRobot)
        {
            // Test-robot mode waits 3 s, picks slot 0, 1 or 2 (the int Range excludes 3), waits 5
            // s and starts the game.
            StartCoroutine(AutoSelectPlayer());
        }
    }
    IEnumerator AutoSelectPlayer()
    {
        yield return new WaitForSeconds(3f);
        SetRoleSelected(UnityEngine.Random.Range(0, 3));
        yield return new WaitForSeconds(5f);
        OnStartGame();
    }
    public override void OnClosePanel()
    {
        m_uiActive = false;
    }
    protected override void OnDispose()
    {
        
        // Removes the drag handler that InitImp registered.
        InputHandler.Instance.RemoveDragEndEvent(OnUIDragEnd, true);
    }

    public void OnUIDragEnd(float duration, Vector2 v2_start, Vector2 v2_end)
    {
        if (!m_uiActive)
        {
            return;
        }
        Vector2 v2_dir = (v2_end - v2_start);
        // A swipe counts only if it lasts over 0.1 s, moves more than 100 horizontally, and its
        // horizontal move is over twice the vertical; dx 300 with dy 120 passes (150 > 120), while
        // dy 160 fails.
        if (duration > 0.1f && Mathf.Abs(v2_dir.x * 0.5f) > Mathf.Abs(v2_dir.y) && Mathf.Abs(v2_dir.x) > 100)
        {
            if (v2_dir.x > 0)
            {
                OnChangeRole(true);
            }
            else if (v2_dir.x < 0)
            {
                OnChangeRole(false);
            }
        }
    }

    void SetDestription(string roleName, string content, string content02)
    {
        // Bails out if any of these objects is missing; the three labels are not checked.
        if (m_destriptionObject == null || m_sureBtn == null || m_nameInputRoot == null || m_uiTipsObj == null)
        {
            return;
        }
        m_destriptionObject.SetActive(true);
        m_sureBtn.gameObject.SetActive(true);
        m_nameInputRoot.SetActive(true);
        m_uiTipsObj.SetActive(false);
        m_destriptionTitle.text = roleName;
        m_destriptionLabel.text = content;
        m_destriptionLabel02.text = content02;
    }
    /// <summary>
    /// Unlike SetDestription, this leaves the tips object as it is.
    /// </summary>
    private void SetUIActive(bool active)
    {
        m_uiActive = active;
        m_destriptionObject.SetActive(active);
        m_sureBtn.gameObject.SetActive(active);
        m_nameInputRoot.SetActive(active);
        foreach (UIButton btn in m_roleBtnList)
        {
            btn.gameObject.SetActive(active);
        }
    }
    private void ShowUIStart()
    {
        // Reveals only the role buttons; the description, start button and name field appear once
        // a role is selected.
        m_uiActive = true;
        foreach (UIButton btn in m_roleBtnList)
        {
            btn.gameObject.SetActive(true);
        }
    }
    private void OnStartGame()
    {
        if (m_curItem == null)
        {
            ClientCodeMessage.DefaultHint("selectplayer_noselect_tips");
            return;
        }
        // The trimmed name is written back to the field before validation, so the player sees
        // exactly what will be sent.
        m_tmpInputName = m_tmpInputName.Trim();
        m_nameInput.label.text = m_tmpInputName;
        m_nameInput.value = m_tmpInputName;
        if (!UISelectPlayerAgent.CheckRandomName(m_tmpInputName))
        {
            return;
        }
        SetUIActive(false);
        // 播放当前动画
        float hideAnimLength = m_uiScene.PlayModelAnim(m_curItem.m_modelID);
        // 动画播放完后发消息
        this.Invoke("GotoStart", hideAnimLength);
    }
    private void GotoStart()
    {
        if (NGUIManager.instance != null)
        {
            // Name and role are read when the delay ends, not when the button was pressed.
            NGUIManager.instance.selectPlayerAgent.SendCreateSummoner(m_tmpInputName, m_curItem.m_roleID);
        }
    }

    private void OnRandomPlayerName()
    {
        m_tmpInputName = RandomPlayerName.Generate();
        m_nameLabel.text = m_tmpInputName;
        m_nameInput.value = m_tmpInputName;
    }

    private void OnUpdateNameInput()
    {
        m_tmpInputName = m_nameInput.value;
        m_nameLabel.text = m_nameInput.value;
        if (string.IsNullOrEmpty(m_tmpInputName))
        {
            // An empty field shows a placeholder prompt instead.
            m_nameInput.defaultText = StrUtil.GetStr("请输入名字");
        }
    }

    private void SetRoleChange(string modelName)
    {
        // If no slot matches the model, m_selectIndex keeps its old value; from -1 nothing is
        // selected.
        for(int i = 0; i < m_configItems.Length; i++)
        {
            // Takes the first slot whose model ID matches the picked model.
            if (m_configItems[i] != null && m_configItems[i].m_modelID == modelName)
            {
                m_selectIndex = i;
                break;
            }
        }
        if (m_selectIndex < 0)
        {
            return;
        }
        SetRoleSelected(m_selectIndex);
        m_roleItemGroup.SetSel(m_selectIndex);
    }

    private void OnChangeRole(bool isRight)
    {
        if (!m_uiActive)
        {
            return;
        }
        int nextSelectIdx = m_selectIndex;
        // Slots sit in the order 1, 0, 2: right goes 0→2 and 1→0, left goes 0→1 and 2→0, ends do
        // not wrap, and from -1 nothing changes.
        switch(m_selectIndex)
        {
            case 0:
                if (isRight)
                {
                    nextSelectIdx = 2;
                }
                else
                {
                    nextSelectIdx = 1;
                }
                break;
            case 1:
                if (isRight)
                {
                    nextSelectIdx = 0;
                }
                break;
            case 2:
                if (!isRight)
                {
                    nextSelectIdx = 0;
                }
                break;
        }
        if (m_selectIndex != nextSelectIdx)
        {
            m_selectIndex = nextSelectIdx;
            SetRoleSelected(m_selectIndex);
            m_roleItemGroup.SetSel(m_selectIndex);
        }
    }
    private void OnChangeRole01()
    {
        SetRoleSelected(0);
    }
    private void OnChangeRole02()
    {
        SetRoleSelected(1);
    }
    private void OnChangeRole03()
    {
        SetRoleSelected(2);
    }

    void SetRoleSelected(int index)
    {
        m_selectIndex = index;
        // m_curItem is set even while inactive, so a choice made before the controls appear still
        // counts for OnStartGame; only the description and model wait for m_uiActive.
        m_curItem = m_configItems[index];
        if (m_curItem == null || m_uiScene == null || !m_uiActive)
        {
            return;
        }
        SetDestription(m_curItem.m_roleName, m_curItem.m_description, m_curItem.m_description02);
        m_uiScene.PlayChangeModel(m_curItem.m_modelID);
    }
}
