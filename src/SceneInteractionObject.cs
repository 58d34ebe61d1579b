/*
 * Sets the state of a scene interaction object from an integer. -2 hides it and 3 shows it. The
 * other values drive the legacy Animation on its "model" child: -1 plays the clip backward from
 * the end, 0 and 1 pose it at the start or end, and 2 plays it forward. Objects named by string
 * are looked up under InteractionRootPath with GameObject.Find, which finds only active objects. A
 * missing object, model, Animation or clip is logged rather than thrown.
 */
using UnityEngine;

public class SceneInteractionObject
{
    /// <summary>
    /// Clip used by the overload that takes no clip name.
    /// </summary>
    private const string InteractionAnimName = "chufa";
    public  const string InteractionRootPath = "MapScene/[Interaction]/";

    public static void PlayObjectState(string objName, int state)
    {
        PlayObjectState(objName, InteractionAnimName, state);
    }
    public static void PlayObjectState(string objName, string objAnim, int state)
    {
        // For example, objName "door" gives "MapScene/[Interaction]/door".
        string path = InteractionRootPath + objName;

        GameObject go = GameObject.Find(path);
        if (go != null)
        {
            PlayObjectState(go, objAnim, state);
        }
        else
        {
            Debuger.LogError("设置场景交互物状态找不到场景对象：" + path);
        }

    }

    public static void PlayObjectState(GameObject go, string objAnim, int state)
    {
        if (go != null)
        {
            // Hide and show only toggle activity and skip the animation.
            if (state == -2)
            {
                go.SetActive(false);
                return;
            }
            else if (state == 3)
            {
                go.SetActive(true);
                return;
            }
            // Every other state activates the object first.
            if (!go.activeSelf)
            {
                go.SetActive(true);
            }

            Transform model = go.transform.FindChild("model");
            if (model != null)
            {
                Animation animation = model.GetComponent<Animation>();
                if (animation != null)
                {
                    var actionState = animation[objAnim];
                    if (actionState != null)
                    {
                        EffectTriggerManage effect = model.GetComponent<EffectTriggerManage>();
                        // Automatic play is turned off and the clip stopped, so only the state
                        // below plays it; ClampForever holds the last frame when the clip ends.
                        animation.playAutomatically = false;
                        animation.Stop();
                        actionState.wrapMode = WrapMode.ClampForever;

                        switch (state)
                        {
                            // The clip starts at the end and runs at speed -1, so it plays back to
                            // the start. An EffectTriggerManage on the model, when present, plays
                            // it instead of Animation.Play.
                            case -1:
                                actionState.normalizedTime = 1;
                                actionState.speed = -1;
                                if (effect == null)
                                {
                                    animation.Play(objAnim);
                                }
                                else
                                {
                                    effect.PlayAni(objAnim, true);
                                }
                                break;
                            // 0 and 1 pose the object instantly by sampling one frame and
                            // stopping, at the start (0) or at the end (1).
                            case 0:
                                actionState.normalizedSpeed = 1;
                                animation.Play(objAnim);
                                animation.Sample();
                                animation.Stop();
                                break;
                            case 1:
                                actionState.normalizedTime = 1;
                                animation.Play(objAnim);
                                animation.Sample();
                                animation.Stop();
                                break;
                            // Plays forward at speed 1, through EffectTriggerManage when present.
                            // A state not listed here leaves the object active and the clip
                            // stopped.
                            case 2:
                                actionState.normalizedSpeed = 0;
                                actionState.speed = 1;
                                if (effect == null)
                                {
                                    animation.Play(objAnim);
                                }
                                else
                                {
                                    effect.PlayAni(objAnim, true);
                                }
                                break;
                        }
                    }
                    else
                    {
                        Debuger.LogError("设置场景交互物状态找不到场景对象的animation动画：" + objAnim + ", 对象：" + go.name);
                    }
                }
                else
                {
                    Debuger.LogError("设置场景交互物状态找不到场景对象的animation：" + go.name);
                }
            }
            else
            {
                Debuger.LogError("设置场景交互物状态找不到场景对象的model：" + go.name);
            }
        }
        else
        {
            Debuger.LogError("设置场景交互物状态找不到场景对象为null");
        }
    }
}
