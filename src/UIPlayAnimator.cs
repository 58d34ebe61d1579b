/*
 * Plays the named Animator state each time the Animator becomes enabled. mAniEnable remembers the
 * last enabled state that was seen, so the state plays once per enable rather than once per frame.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class UIPlayAnimator : MonoBehaviour {

    public string mAniName;
    Animator mAni;
    bool mAniEnable=false;
    void Start()
    {
        mAni = GetComponent<Animator>();
    }
    void LateUpdate()
    {
        CheckAnimator();
    }

    void CheckAnimator()
    {
        if (mAni == null)
        {
            return;
        }
        if (mAni.enabled && mAniEnable==false)
        {
            mAniEnable = true;
            
            if (string.IsNullOrEmpty(mAniName) == false)
            {
                // Rebinding before Play makes each enable start the state again from a rebound
                // Animator.
                mAni.Rebind();
                mAni.Play(mAniName);
            }
        }
        else if (!mAni.enabled && mAniEnable )
        {
            mAniEnable = false;
        }
    }
}
