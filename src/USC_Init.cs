/*
 * Plays a WellFired sequence once, then destroys its own object near the end and triggers QTE
 * damage and a prize display. ChangeEnemyAndPlay loads a prefab by name. LoadEnd then clones the
 * prefab's "model" child, ChangeAffectObj puts the clone in place of the enemy container's model,
 * and Play restarts the sequence and sets the flag that Update polls.
 */
using UnityEngine;
using System.Collections.Generic;
using WellFired;
using PackTool;

public class USC_Init : MonoBehaviour
{
    public USSequencer m_sequence;
    public USTimelineContainer m_enemy;

    private bool m_isPlayQte;

    void Awake()
    {
        
        m_sequence.IsLopping = false;
        m_sequence.IsPingPonging = false;
    }
    
    void Update () 
    {
        if(m_sequence != null)
        {
            if(Input.GetKeyDown(KeyCode.Z))
            {
                Play();
            }

            // Example: with a 5 s duration, this fires once RunningTime reaches 4.8 s. The flag
            // means a sequence that was not started through Play never reaches this block.
            if(m_isPlayQte && m_sequence.RunningTime >= (m_sequence.Duration - 0.2f))
            {
                DestroyImmediate(gameObject);
                QteCreate.QteDamage();
                NGUIManager.instance.levelAgent.ShowQtePrize();
            }
        }
    }

    public void Play()
    {
        m_isPlayQte = true;
        m_sequence.Stop();
        m_sequence.Play();
    }

    #region public fun

    

    public static void ChangeAffectObj(USTimelineContainer oldObj, Transform newModel, List<string> aniclips = null)
    {
        Transform ol = oldObj.AffectedObject;

        Transform om = ol.FindChild("model");
        ComLayer.SetRenderLayer(newModel.gameObject, "Default");
        // With no "model" child and an Animation on the affected object itself, the new model
        // becomes a sibling and takes over as the affected object. Without an Animation, only the
        // render layer has changed.
        if(om == null)
        {
            if(ol.GetComponent<Animation>() != null)
            {
                om = ol;
                newModel.parent = ol.parent;
                oldObj.AffectedObject = newModel;
            }
            else
            {
                return ;
            }
        }
        else
        {
            // Renaming means a later FindChild("model") on this object finds the new model, not
            // the hidden old one.
            om.name = "oldmodel";
            newModel.name = "model";
            newModel.parent = ol;
        }
        newModel.transform.position = om.transform.position;
        newModel.transform.rotation = om.transform.rotation;
        newModel.transform.localScale = om.transform.localScale;

        if(aniclips != null)
        {
            Animation olan = om.GetComponent<Animation>();
            Animation newan = newModel.GetComponent<Animation>();
            foreach(string clipname in aniclips)
            {
                AnimationState ast = olan[clipname];
                if(ast != null)
                {
                    newan.AddClip(ast.clip, clipname);
                }
            }
        }

        om.gameObject.SetActive(false);
    }

    public void ChangeEnemyAndPlay(string modelName)
    {
        PrefabLoad.Load(modelName, LoadEnd, false, false, false);
    }

    void LoadEnd(GameObject go, object p)
    {
        Transform t = go.transform.FindChild("model");
        if(t == null)
        {
            Debug.LogError("找不到敌人的model:" + go.name);
            return ;
        }

        GameObject obj = Instantiate(t.gameObject) as GameObject;
        ChangeAffectObj(m_enemy, obj.transform);
        Play();
        MainThread.instance.roleManager.battlePlayer.baseController.controller.Reset();
        MainTime.instance.PlayGuoChange(true);
    }
    #endregion
}
