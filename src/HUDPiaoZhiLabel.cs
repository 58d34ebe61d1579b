/*
 * Builds a floating number from one sprite per digit under posObj, plays an Animator clip picked
 * by font type, and after animTime returns m_parentObj to ObjectPool. Awake takes one depth slot
 * from HUDRoot.damageDepth for all the digits and creates four digit sprites in advance. SetNum
 * picks a font from the damage type and team, grows the sprite list if needed, lays out the digits
 * and starts the animation. A value of 0 shows the baoji word sprite instead of digits.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUDPiaoZhiLabel : MonoBehaviour
{
    const string BAOJI_SPRITE = "ui_zhandou_baoji";

    const string ANIM_RED = "putoupiaoxue_red";
    const string ANIM_YELLOW = "putoupiaoxue_yellow_suiji0";
    const string ANIM_GREEN = "putonghuixue_green";
    const string ANIM_SPECIAL = "piaoxue_baoji";

    public Transform anchorTf = null;
    public GameObject posObj;
    private int numDepth;
    private Animator anim;
    private GameObject m_parentObj;
    public float animTime;

    /// <summary>
    /// Horizontal spacing per digit, multiplied by the sprite's x scale. SetNum resets it to 16, or
    /// to 24 for baoji and poji.
    /// </summary>
    public float m_whMul = 10.0f;

    private List<UISprite> m_numSprite = new List<UISprite>();

    class NumSpriteName
    {
        /// <summary>
        /// Ten sprite names: the prefix followed by each digit 0 to 9.
        /// </summary>
        public string[] m_numNames = new string[10];
        public NumSpriteName(string sprName)
        {
            int i;
            for (i = 0; i < 10; i++)
            {
                m_numNames[i] = sprName + i;
            }
        }
    }

    /// <summary>
    /// Length is (int)FontType.baojiWord, which is 4, indexed by red, green, yellow and special.
    /// baojiWord has no digit names, and SetNum returns before any digit lookup for it.
    /// </summary>
    private static NumSpriteName[] s_spriteName = new NumSpriteName[(int)FontType.baojiWord]
    {
        new NumSpriteName("ui_zhandou_diaoxie0"),
        new NumSpriteName("ui_zhandou_huixie0"),
        new NumSpriteName("ui_zhandou_guaidiaoxie0"),
        new NumSpriteName("ui_zhandou_zhandou0"),
    };

    public enum FontType
    {
        red = 0,
        green,
        yellow,
        special,
        baojiWord,
    }

    void OnDestroy()
    {
        // Gives back the depth slot Awake took.
        HUDRoot.damageDepth--;
    }

    void Awake()
    {
        if (posObj == null) posObj = gameObject;
        anim = GetComponent<Animator>();
        if (anim != null)
            anim.enabled = false;

        numDepth = HUDRoot.damageDepth;
        HUDRoot.damageDepth++;
        // Creates four digit sprites up front; Init only adds sprites beyond the current count.
        Init(4);
    }

    private void ImplSetNum(UISprite spr, FontType fontType, int value)
    {
        string sprName = s_spriteName[(int)fontType].m_numNames[value];

        // When the shared number atlas is loaded it is assigned directly; otherwise the sprite is
        // looked up by name. MakePixelPerfect resizes the sprite to its artwork.
        if (MainThread.instance.resourceNoDestroy.m_atlas_war_number == null)
        {
            UIHelper.SetUISpriteAtlas(spr, sprName, true);
        }
        else
        {
            spr.atlas = MainThread.instance.resourceNoDestroy.m_atlas_war_number;
            spr.spriteName = sprName;
            spr.MakePixelPerfect();
        }
    }

    public void SetNum(GameObject parentObj, int num, HudManager.DamageType damageType, bool isEnemy)
    {
        m_parentObj = parentObj;
        FontType fontType = FontType.special;

        // Zero shows the word sprite on this object and hides every digit sprite.
        if (num == 0)
        {
            fontType = FontType.baojiWord;
            UISprite baojiSpr = GetComponent<UISprite>();
            if (baojiSpr != null)
                baojiSpr.spriteName = BAOJI_SPRITE;
            for (int i = 0; i < m_numSprite.Count; i++)
                m_numSprite[i].enabled = false;

            PlayAnim(fontType);
            return;
        }

        m_whMul = 16.0f;
        switch (damageType)
        {
            case HudManager.DamageType.putou:
                if (isEnemy)
                    fontType = FontType.red;
                else
                    fontType = FontType.yellow;
                break;
            case HudManager.DamageType.baoji:
            case HudManager.DamageType.poji:
                fontType = FontType.special;
                m_whMul = 24.0f;
                break;
            case HudManager.DamageType.addBlood:
                fontType = FontType.green;
                break;
        }

        // 计算位数
        int numCnt = 0;
        int numCopy = num;
        // Counts digits by repeated division. For example, 305 goes to 30, 3, then 0, giving
        // numCnt 3.
        for (numCnt = 0; numCopy != 0; numCnt++)
        {
            numCopy /= 10;
        }
        Init(numCnt);

        float spriteWidth = m_numSprite[0].transform.localScale.x * m_whMul;
        float beginX;
        float beginY = 0.0f;
        if (anchorTf == null)
        {
            // Centres the digits on the origin. With scale 1 and spacing 16, three digits give
            // beginX = 16, and the loop places them at 16, 0 and -16, least significant on the
            // right.
            beginX = m_numSprite[0].transform.localScale.x * m_whMul * ((float)numCnt / 2.0f - 0.5f);
        }
        else
        {
            beginX = anchorTf.localPosition.x;
            beginY = anchorTf.localPosition.y;
        }

        // Each pass takes num % 10 and then divides num by 10, so index i holds the i-th digit
        // from the right. Sprites past numCnt are disabled but kept for reuse.
        for (int i = 0; i < m_numSprite.Count; i++ )
        {
            UISprite numSprite = m_numSprite[i];
            if (i < numCnt)
            {
                numSprite.enabled = true;
                int curNum = num % 10;
                if (anchorTf == null)
                {
                    numSprite.transform.localPosition = new Vector3(beginX - spriteWidth * i, beginY, 0.0f);
                }
                else
                {
                    // With an anchor, positions count from the total sprite count, not the digit
                    // count. For example, with four sprites and three digits, the units digit goes
                    // at beginX + 3w and the hundreds digit at beginX + w.
                    numSprite.transform.localPosition = new Vector3(beginX + spriteWidth * (m_numSprite.Count - i - 1), beginY, 0.0f);
                }
                ImplSetNum(numSprite, fontType, curNum);
            }
            else
            {
                numSprite.enabled = false;
            }
            num /= 10;
        }


        PlayAnim(fontType);
    }


    private void Init(int cnt)
    {
        for (int i = m_numSprite.Count; i < cnt; i++)
        {
            // Every digit sprite uses the single depth taken in Awake.
            UISprite numSprite = NGUITools.AddChild<UISprite>(posObj);
            numSprite.depth = numDepth;
            numSprite.transform.localScale = Vector3.one;
            numSprite.transform.localPosition = Vector3.zero;
            numSprite.transform.localEulerAngles = Vector3.zero;
            m_numSprite.Add(numSprite);
        }
    }

    private void PlayAnim(FontType fontType)
    {
        if (anim != null)
        {
            anim.enabled = true;
            // Rebind resets the Animator so a pooled object restarts its clip from the beginning.
            anim.Rebind();

            switch (fontType)
            {
                case FontType.red:
                    anim.Play(ANIM_RED);
                    break;
                case FontType.yellow:
                    // Random.Range with int arguments excludes the upper bound, so one of variants
                    // 1 to 4 is chosen.
                    anim.Play(ANIM_YELLOW + Random.Range(1, 5).ToString());
                    break;
                case FontType.green:
                    anim.Play(ANIM_GREEN);
                    break;
                case FontType.special:
                    anim.Play(ANIM_SPECIAL);
                    break;
                case FontType.baojiWord:
                    // The word case only enables the Animator and plays no named state.
                    anim.enabled = true;
                    break;
            }
        }

        // Scheduled whether or not an Animator exists; EndPlay returns the parent object to the
        // pool.
        Invoke("EndPlay", animTime);
    }

    private void EndPlay()
    {
        if (anim != null)
        {
            anim.enabled = false;
        }
        ObjectPool.Destroy(m_parentObj);
    }
}
