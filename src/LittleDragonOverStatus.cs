/*
 * Drives the result screen's animation. SetData takes exactly two entries, the player's at index 0
 * and the best at index 1. It fills their labels, zeroes the tweens and the percentage text, greys
 * the marks and destroys reward objects left from an earlier run. PlayAni must come after SetData.
 * It counts the player's damage up, then runs PlayProgress, which moves the stage bar by unscaled
 * time. At each mark threshold the bar passes, it lights the mark, spawns a pooled effect and
 * sends that stage's reward items flying from the mark. Items with an id already on screen merge
 * into the existing item. When the bar ends, the percentage is written and the panel's buttons are
 * shown.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class LittleDragonOverStatus : MonoBehaviour
{
    /// <summary>
    /// my
    /// </summary>
    public UILabel my_rank_label;
    public UILabel my_cost_time_label;
    LittleDragonOverStatusData my_status_data;
    /// <summary>
    /// best
    /// </summary>
    public UILabel best_dps_label;
    public UILabel best_cost_time_label;
    LittleDragonOverStatusData best_status_data;

    UILittleDragonOverStatusPanel m_main;
    public UILabel m_precent_text;
    public GameObject mark_star_root_gameobject;
    public GameObject mark_star_prefab;
    public GameObject reward_item_root_gameobject;
    public GameObject reward_item_prefab;

    public UITweenExNum my_dps_tween;
    public UITweenExProgress stage_progress_tween;
    public UISpriteFillMarks marks;
    public SimplePool fx_mark_pool;
    /// <summary>
    /// Holds one item per distinct item id; PlayItem places new ids to the right of the last one
    /// and merges repeats into them.
    /// </summary>
    List<LittleDragonRewardItem> rewards = new List<LittleDragonRewardItem>();
    int killtime;
    public float space = 100;
    public float time_delay = 0.2f;
    public float mark_delay = 1.0f;
    public float ani_speed = 1.0f;
    public string ani_name = string.Empty;
    public void SetData(LittleDragonOverStatusData[] statusDatas, UILittleDragonOverStatusPanel main)
    {
        m_main = main;
        // Any count other than two logs an error and leaves the labels unchanged, but m_main is
        // already stored.
        if (statusDatas == null || statusDatas.Length !=2)
        {
            Debuger.LogError("LittleDragonOverStatusData [] statusDatas == null or length != 2");
            return;
        }
        my_status_data = statusDatas[0];
        best_status_data = statusDatas[1];

        my_rank_label.text = my_status_data.rank.ToString();
        my_cost_time_label.text = my_status_data.cost_time;
        // killtime decides, at the last mark, whether the special sprite is used.
        killtime = UILittleDragonManager.Instance.my_cost_time;


        best_dps_label.text = best_status_data.damage.ToString();
        best_cost_time_label.text = best_status_data.cost_time;

        my_dps_tween.value = 0;
        stage_progress_tween.value = 0;
        m_precent_text.text = string.Empty;
        ResetMarks();

        // Old reward objects are destroyed so a new run cannot merge into items from the previous
        // one.
        foreach (var item in rewards)
        {
            Destroy(item.gameObject);
        }
        rewards.Clear();
    }

    public void PlayAni()
    {
        StartCoroutine(CoPlayAni());
    }
    IEnumerator CoPlayAni()
    {

        TweenMyDps(my_status_data.damage);
        // The extra 0.1 s lets the damage count-up finish before the bar starts.
        yield return new WaitForSeconds(my_dps_tween.duration + 0.1f);
        stage_progress_tween.from = 0f;
        // The bar stops at 1 minus my_dps_rate; for example, a rate of 0.25 ends the bar at 0.75.
        stage_progress_tween.to = 1 - UILittleDragonManager.Instance.my_dps_rate;

        StartCoroutine(PlayProgress(false));
    }


    public void TweenMyDps(int to)
    {
        my_dps_tween.from = 0;
        my_dps_tween.to = to;
        my_dps_tween.enabled = true;
    }
    IEnumerator PlayItem(LittleDragonRewardItemData data, Vector3 startPos)
    {
        // A new item is always created first; if its id is already on screen, it only flies to
        // that item and is destroyed on arrival.
        GameObject reward_go = NGUITools.AddChild(reward_item_root_gameobject, reward_item_prefab);
        Transform reward_trans = reward_go.transform;
        LittleDragonRewardItem reward_item = reward_go.GetComponent<LittleDragonRewardItem>();

        reward_item.SetData(data);

        LittleDragonRewardItem targetItem = null;
        foreach (var item in rewards)
        {
            if (item.item_data.item_id == reward_item.item_data.item_id)
            {
                targetItem = item;
                break;
            }
        }
        Vector3 tarpos;
        // The target is the matching item's slot, else one space to the right of the last item,
        // else the prefab's own position. For example, a last slot at x=100 with space 100 gives
        // x=200.
        if (targetItem != null)
        {
            tarpos = targetItem.tween_pos.to;
        }
        else
        {
            if (rewards.Count != 0)
                tarpos = rewards[rewards.Count - 1].tween_pos.to + new Vector3(space, 0, 0);
            else
                tarpos = reward_item_prefab.transform.localPosition;
        }
        if (targetItem == null)
        {
            rewards.Add(reward_item);
        }
  




        Animator ani = reward_go.transform.Find("ani").GetComponent<Animator>();
        ani.speed = ani_speed;
        reward_item.tween_pos.from = startPos;
        reward_item.tween_pos.to = tarpos;
        reward_go.SetActive(true);

        
        ani.Play(ani_name);
        reward_item.tween.Play(true);
        // A zero tween duration falls back to 1.5 s divided by ani_speed, so ani_speed 2 waits
        // 0.75 s.
        yield return new WaitForSeconds(reward_item.tween_pos.duration == 0 ? 1.5f/ani_speed : reward_item.tween_pos.duration);
        if (targetItem != null)
        {
            // The flown amount is added to the kept item and the flying copy is removed.
            targetItem.Add(reward_item.num);
            Destroy(reward_item.gameObject);
        }

    }

    IEnumerator PlayItems(Vector3 startPos, List<LittleDragonRewardItemData> ds)
    {
        // Each item runs in its own coroutine, and their starts are spaced time_delay apart.
        foreach (var d in ds)
        {
            StartCoroutine(PlayItem(d, startPos));
            yield return new WaitForSeconds(time_delay);
        }
        yield return 0;
    }
    /// <summary>
    /// Puts every mark back to grey with the default sprite; PlayProgress turns marks white as the
    /// bar reaches them.
    /// </summary>
    public void ResetMarks()
    {
        foreach (UIItemEx item in marks.mGroup)
        {
            item.GetComponent<UISprite>().color = new Color(0.4f, 0.4f, 0.4f);
            item.GetComponent<UISprite>().spriteName = "ui_xiaolong_huawen1";
        }
    }
    IEnumerator PlayProgress(bool test)
    {
        float timeDelta = 0;
        yield return 0;
        int curCheck = 0;
        while (true)
        {
            // factor is elapsed over duration, capped at the target. With duration 2 and target
            // 0.75, the value reads 0.5 after 1 s and holds at 0.75 once reached.
            float factor = timeDelta / stage_progress_tween.duration;
            float limitFactor = factor > stage_progress_tween.to ? stage_progress_tween.to : factor;
            stage_progress_tween.value = limitFactor;
            // Marks are checked in order, at most one per frame. The mark_delay pause does not
            // move the bar, because timeDelta only gains one frame's delta per pass.
            if (curCheck < marks.mMakes.Length && marks.mMakes[curCheck] <= limitFactor)
            {
                Transform t = marks.mGroup.GetItem<Transform>(curCheck);
                Transform st = fx_mark_pool.Get().transform;
                st.localPosition = t.localPosition;
                if (!test)
                    SndManage.PlayGameEventSnd(SndManage.GameEventSndType.ui_hit_gold);
                // Every mark is turned white; only the last one can also take the special sprite,
                // when killtime is under 30 and my_dps_rate is exactly 0.
                if (curCheck <= marks.mMakes.Length - 2)
                {
                    t.GetComponent<UISprite>().color = new Color(1f, 1f, 1f);
                }
                else
                {
                    t.GetComponent<UISprite>().color = new Color(1f,1f,1f);
                    if (killtime < 30 && UILittleDragonManager.Instance.my_dps_rate == 0)
                    {
                        t.GetComponent<UISprite>().spriteName = "ui_xiaolong_huawen3";
                    }

                }
                if (test)
                {
                    int borderNum = UnityEngine.Random.Range(1, 5);
                    List<LittleDragonRewardItemData> ds = new List<LittleDragonRewardItemData>();
                    for (int i = 0; i < borderNum; i++)
                    {
                        ds.Add(new LittleDragonRewardItemData(string.Format("ui_test{0}", UnityEngine.Random.Range(1, 8)), UnityEngine.Random.Range(1, 100)));
                    }
                    StartCoroutine(PlayItems(t.localPosition, ds));
                }
                else
                {
                    // Only marks below current_stage_index give rewards, and mark n gives stage
                    // n+1's rewards.
                    if (curCheck < UILittleDragonManager.Instance.current_stage_index)
                    {
                        List<LittleDragonRewardItemData> ds = UILittleDragonManager.GetRewardData(UILittleDragonManager.Instance.current_difficulty, curCheck + 1);
                        // At mark index 5 with stage index 7 or more, stage 7's rewards are added
                        // stage index minus 6 times; for example, index 9 adds them 3 times.
                        if (curCheck == 5 && UILittleDragonManager.Instance.current_stage_index >=7)
                        {
                            for (int i = 0; i < UILittleDragonManager.Instance.current_stage_index - 6; i++)
                            {
                                List<LittleDragonRewardItemData> dsT = UILittleDragonManager.GetRewardData(UILittleDragonManager.Instance.current_difficulty, curCheck + 2);
                                ds.AddRange(dsT);
                            }
                        }
                        StartCoroutine(PlayItems(t.localPosition, ds));
                    }
                }
                curCheck++;
                if (mark_delay != 0)
                    yield return new WaitForSeconds(mark_delay);
            }
            // The loop ends only after factor passes the target, which is one check after the bar
            // has stopped visibly.
            if (factor > stage_progress_tween.to)
            {
                TextChange();
                break;
            }
            // Unscaled time keeps the bar moving when the time scale is changed.
            timeDelta += Time.unscaledDeltaTime;
            yield return 0;
        }
        yield return 0;
        if (!test)
        {
            // This re-enables the panel's leave button, which UpdatePanel had disabled.
            m_main.ShowBtton();
        }
        if (!test && curCheck < marks.mMakes.Length && curCheck <= UILittleDragonManager.Instance.current_stage_index)
        {
            List<LittleDragonRewardItemData> ds = UILittleDragonManager.GetRewardData(UILittleDragonManager.Instance.current_difficulty, UILittleDragonManager.Instance.current_stage_index);
        }
    }
    void TextChange()
    {
        // N2 keeps two decimals; for example, a rate of 0.2534 shows 74.66%.
        m_precent_text.text = string.Format("{0:N2}%", (1f - UILittleDragonManager.Instance.my_dps_rate) * 100);
    }
    void OnGUI()
    {
    }
}
public class LittleDragonOverStatusData
{
    public int rank = 1;
    public int damage;
    public string cost_time = string.Empty;

    /// <summary>
    /// A cost_time of zero maps to a fixed localized string; any other value is formatted into a
    /// localized string through StrUtil.GetStr.
    /// </summary>
    public static LittleDragonOverStatusData MakeData(int rank, int damage, int cost_time)
    {
        return new LittleDragonOverStatusData{
            rank = rank,
            damage = damage,
            cost_time = cost_time == 0 ? StrUtil.GetStr("无") : StrUtil.GetStr("{0}秒",cost_time),
        };
    }
}
