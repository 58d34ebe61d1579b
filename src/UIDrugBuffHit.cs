/*
 * Plays a short title animation over the add-buff panel while that panel's buttons are disabled.
 * OpenThisPane stores the instance in the static m_ui_hit and starts it; SetUp must have supplied
 * main_panel first. After a 1 s wait, the title flies from tween_begin_pos to tween_target_pos
 * while shrinking from scale 320 to 50 over 0.5 s. About 0.6 s later the buttons are re-enabled
 * and the object hides itself.
 */
using UnityEngine;
using System.Collections;

public class UIDrugBuffHit : MonoBehaviour {

    public  Transform  tween_begin_pos;
    public Transform tween_target_pos;
    public  GameObject  m_titile_go;

    static UIDrugBuffHit m_ui_hit;

    private float upallow_duration = 0.5f;

    private UILittleDragonPanel main_panel;

    public static void OpenThisPane(UIDrugBuffHit ui_hit)
    {
        m_ui_hit = ui_hit;
        m_ui_hit.OpenThis();
    }

    void OpenThis()
    {
        NGUIManager.PlayOpenAni(this.gameObject, "panel_ani_small_open1");

        main_panel.add_buff_panel.SetBtonState(false);

        StartCoroutine(ShowAction());

    }

    public void SetUp(UILittleDragonPanel main_panel)
    {
        this.main_panel = main_panel;
    }

    IEnumerator ShowAction()
    {
        m_titile_go.transform.position = tween_begin_pos.position;
        m_titile_go.transform.localScale = new Vector3(320, 320, 0);

        yield return new WaitForSeconds(1.0f);

        m_titile_go.SetActive(true);

        // The true argument runs the tween in world space, which matches the world positions read
        // from the two marker transforms.
        TweenPosition tween = TweenPosition.Begin(m_titile_go, upallow_duration, tween_target_pos.position, true);
        tween.from = tween_begin_pos.position;
        tween.ResetToBeginning();
        tween.PlayForward();


        TweenScale tweenScale = TweenScale.Begin(m_titile_go, upallow_duration,  new Vector3(50,50,0));
        tweenScale.from = new Vector3(320, 320, 0);
        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();

        StartCoroutine(ShowTitleAndDel());
    }

    IEnumerator ShowTitleAndDel()
    {
        yield return new WaitForSeconds(0.6f);

        main_panel.add_buff_panel.SetBtonState(true);

        this.gameObject.SetActive(false);
    }




    void OnGUI()
    {
       


    }


}
