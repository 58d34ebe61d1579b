/*
 * Displays the defense panel: a crystal HP bar, and either a wave count or a countdown. Update
 * polls the bound crystal role each frame and refreshes the fill. On an HP drop, it starts a
 * coroutine that flashes attackEffect. SetLeftTime hides the wave display and ticks the countdown
 * down once per second of logic time.
 */
using UnityEngine;
using System.Collections;

public class UIGameDefense : MonoBehaviour
{
	public UITexture image;
    public UILabel titleName;
    public UILabel waveText;

    public UISprite cryStal;

    public UILabel leftTimeData;

    public GameObject monster;
    public GameObject crystal;
    public GameObject leftTime;

    public UIWidget attackEffect;

    public UIGameBoss gameBoss;

    bool ingoreWaveUI;

    /// <summary>
    /// Starts at -1 so Update does not tick until SetLeftTime provides a value.
    /// </summary>
    private int m_curLeftTime = -1;

    public static bool isDefense;

    private int maxNum;

    private int waveNum;

    private BaseRole m_role;

    private float m_lastHp;

    private float m_leftTimer;

    /// <summary>
    /// Direction of the flash: true while alpha rises and false while it fades.
    /// </summary>
    private bool isUp=true;

    private float aniSpeed = 0.4f;

    /// <summary>
    /// Stays set while the flash coroutine runs, so repeated hits during it do not start another.
    /// </summary>
    private bool isAttack = false;

    public void InitCrystal(BaseRole crystalRole)
    {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        if (!crystal.activeSelf)
            crystal.SetActive(true);

        m_role = crystalRole;
        UIHelper.SetUITexture(image, m_role.prototype.icon);
		titleName.text = m_role.prototype.name + StrUtil.GetStr("血量");

        m_lastHp = m_role.getHp();
        cryStal.fillAmount = m_role.getHpMul();

        isDefense = true;
    }

    public void SetLeftWaveNum(int leftWaveNum,int maxNum)
    {
        if (ingoreWaveUI)
        {
            return;
        }
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        if (!monster.activeSelf)
            monster.SetActive(true);

        this.maxNum = maxNum;

        waveNum = leftWaveNum;
        waveText.text = leftWaveNum+"/"+maxNum;
    }

    /// <summary>
    /// Once set, SetLeftWaveNum does nothing for the rest of this object's life.
    /// </summary>
    public void IngoreWaveUI()
    {
        ingoreWaveUI = true;
        monster.SetActive(false);
    }
    
    public void SetLeftTime(int time)
    {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        if (monster.activeSelf)
            monster.SetActive(false);

        if (!leftTime.activeSelf)
            leftTime.SetActive(true);
        
        m_curLeftTime = time;
        m_leftTimer = 0;
        SetLeftTimeUI(m_curLeftTime);
    }

    /// <summary>
    /// Example: 125 seconds shows "02:05".
    /// </summary>
    void SetLeftTimeUI(int time)
    {
        int min = time / 60;
        int sec = time % 60;
        leftTimeData.text = min.ToString("00")+":"+ sec.ToString("00");
    }

    void UpdateTimeLeft()
    {
        m_leftTimer += MainTime.instance.logicTimeDelta;
        // Subtracting 1 rather than zeroing keeps the leftover fraction, so the countdown does not
        // drift.
        if(m_leftTimer >= 1)
        {
            m_leftTimer -= 1;
            m_curLeftTime--;
            if (m_curLeftTime < 0)
                m_curLeftTime = 0;

            SetLeftTimeUI(m_curLeftTime);
        }
        
    }
    /// <summary>
    /// Rises at 0.4 per second to 0.2 alpha, then falls below 0.01. Each leg takes about half a
    /// second.
    /// </summary>
    IEnumerator AttackedAni()
    {
        bool isBegin = true;
        while (isBegin)
        {
            isAttack = true;
            if (isUp)
            {
                attackEffect.alpha += aniSpeed * Time.deltaTime;
                if (attackEffect.alpha >= 0.2)
                {
                    isUp = false;
                }
            }
            else
            {
                attackEffect.alpha -= aniSpeed * Time.deltaTime;
                if (attackEffect.alpha < 0.01)
                {
                    isUp = true;
                    isAttack = false;
                    isBegin = false;
                }
            }
            yield return 0;
        }
    }
    
    void Awake()
    {
		if(monster!=null)

        monster.SetActive(false);

		if(crystal!=null)
        crystal.SetActive(false);

		if(leftTime!=null)
        leftTime.SetActive(false);
    }

    void Update()
    {
        // The countdown stops updating once it reaches 0.
        if(m_curLeftTime>0)
            UpdateTimeLeft();
        if (m_role == null)
            return;

        // Any HP change refreshes the bar, but only a decrease starts the flash.
        if(m_lastHp != m_role.getHp())
        {
            if (!isAttack && m_lastHp > m_role.getHp())
            {
                StartCoroutine(AttackedAni());
            }
            m_lastHp = m_role.getHp();
            cryStal.fillAmount = m_role.getHpMul();
            isAttack = true;
        }
    }
}
