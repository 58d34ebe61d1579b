/*
 * Animates a score gain across stage thresholds. The tween factor scales mScoreAdd onto mScoreOld,
 * and the value setter finds the stage the score falls in. It then writes a filled progress bar,
 * the added score, the progress within the stage and the stage number to whichever widgets are
 * set. Stage changes reach the overlay callback only during OnUpdate, and the final update forces
 * value to 1 and runs the end callbacks.
 */
using UnityEngine;
using System;

public class UITweenExValue : UITweener
{
    public UISprite mProgress;
    public UILabel mAddScore;
    public UILabel mScorePercent;
    public UILabel mCurStage;

    public int mScoreOld = 15;
    public int mScoreAdd = 60;
    /// <summary>
    /// Must be ascending; with a single entry, the top stage is measured from 0.
    /// </summary>
    public int[] mStages = { 10, 20, 40, 80 };
    public string mAddScoreFormat = string.Empty;
    public string mCurStageFormat = string.Empty;
    
    [NonSerialized]
    [HideInInspector]
    public int mOldStage = int.MinValue;

    private Action mOnEnd;
    private Action<int, int> mOnOverlay;

    private bool mCheckStageChange = false;

    public float value
    {
        set
        {
            // Example with the defaults: value 0.5 gives add 30 and score 45, which falls between
            // 40 and 80, so the stage is 4 and progress is 5/40.
            int var_AddScore = (int)(mScoreAdd * value);
            int var_Score = mScoreOld + var_AddScore;
            if (mStages.Length == 0)
            {
                return;
            }
            int var_CurStageScore = 0;
            int var_NextStageScore = 0;
            int var_Stage = 0;
            // Below the first threshold is stage 1, measured from 0.
            if (var_Score < mStages[0])
            {
                var_Stage = 1;
                var_CurStageScore = 0;
                var_NextStageScore = mStages[0];
            }
            else if (var_Score >= mStages[mStages.Length - 1])
            {
                // At or above the top threshold, the score is capped there and shown as full, and
                // the added score is recomputed from the cap. Example: score 90 with top 80 and
                // old 15 shows 80 and add 65.
                var_Stage = mStages.Length;
                var_CurStageScore = mStages.Length > 1 ? mStages[mStages.Length - 2] : 0;
                var_NextStageScore = mStages[mStages.Length - 1];
                //最大值,当前分数其实有没足够分数升最大级,但又大于上一级,因为有判断上一级.
                var_Score = var_NextStageScore;
                var_AddScore = var_Score - mScoreOld;
            }
            else
            {
                // With ascending stages, the search downward finds the highest threshold reached;
                // the top entry cannot match here, so i + 1 stays in range.
                for (int i = mStages.Length - 1; i >= 0; i--)
                {
                    var_CurStageScore = mStages[i];
                    if (var_Score >= var_CurStageScore)
                    {
                        var_NextStageScore = mStages[i + 1];
                        var_Stage = i + 2;
                        break;
                    }
                }
            }
            // Only OnUpdate raises this flag, so setting value from elsewhere reports no stage
            // change.
            if (mCheckStageChange)
            {
                if (mOldStage != int.MinValue && mOldStage != var_Stage)
                {
                    if (mOnOverlay != null)
                    {
                        mOnOverlay(mOldStage, var_Stage);
                    }
                }
                mOldStage = var_Stage;
            }

            if (mProgress != null)
            {
                if (mProgress.type == UIBasicSprite.Type.Filled)
                {
                    mProgress.fillAmount = (float)(var_Score - var_CurStageScore) / (float)(var_NextStageScore - var_CurStageScore);
                }
                else
                {
                    Debug.LogError("UITweenExValue 设置的UISprite mProgress类型只支持filled");
                }
            }
            if (mAddScore != null)
            {
                // An empty format shows the bare number, a format containing {0} inserts it, and
                // any other text is shown as is; the stage label below follows the same rule.
                if (string.IsNullOrEmpty(mAddScoreFormat))
                {
                    mAddScore.text = var_AddScore.ToString();
                }
                else if (mAddScoreFormat.IndexOf("{0}") != -1)
                {
                    mAddScore.text = string.Format(mAddScoreFormat, var_AddScore);
                }
                else
                {
                    mAddScore.text = mAddScoreFormat;
                }
            }
            if (mScorePercent != null)
            {
                mScorePercent.text = string.Format("{0}/{1}", (var_Score - var_CurStageScore),
                    (var_NextStageScore - var_CurStageScore));
            }
            if (mCurStage != null)
            {
                if (string.IsNullOrEmpty(mCurStageFormat))
                {
                    mCurStage.text = var_Stage.ToString();
                }
                else if (mCurStageFormat.IndexOf("{0}") != -1)
                {
                    mCurStage.text = string.Format(mCurStageFormat, var_Stage);
                }
                else
                {
                    mCurStage.text = mCurStageFormat;
                }
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        mCheckStageChange = true;
        if (!isFinished)
        {
            value = factor;
        }
        else
        {
            value = 1f;
            if (mOnEnd != null)
            {
                mOnEnd();
            }
        }
        mCheckStageChange = false;
    }
    public void AddEnd(Action a)
    {
        // Adds to any existing end callbacks rather than replacing them.
        mOnEnd += a;
    }
    public void AddOverlay(Action<int, int> a)
    {
        // This and SetOverlay both reset stage tracking, so the next run does not report a change
        // from an earlier one.
        mOldStage = int.MinValue;
        mOnOverlay += a;
    }
    public void SetOverlay(Action<int, int> a)
    {
        mOldStage = int.MinValue;
        mOnOverlay = a;
    }
}
