/*
 * Level progress bar. Init stores the level type, zeroes both the slider and the fill sprite, and
 * hides the tower-defence overlay. setProgress then writes the same rate to both, but only for
 * TaFang levels, showing the overlay on first use; other level types are ignored.
 */
using UnityEngine;

public class UIGameJinDu : MonoBehaviour
{
    public UISlider range;
    public UISprite schedule;

    private int levelType = -1;

    public GameObject jindu_tafang;
    //阵容的背景图
    public GameObject ceng;

    public Transform right;

    public void Init(int levelType)
    {
        if(jindu_tafang != null && jindu_tafang.activeSelf)
            jindu_tafang.SetActive(false);
        this.levelType = levelType;
        schedule.fillAmount = 0;
        range.value = 0;
    }

    public void setProgress(float jdRate)
    {
        MapLevelInfo.LevelType type = (MapLevelInfo.LevelType)levelType;
        switch (type)
        {
            case MapLevelInfo.LevelType.TaFang:
                if(!jindu_tafang.activeSelf)
                    jindu_tafang.SetActive(true);
                range.value = jdRate;
                schedule.fillAmount = jdRate;
                break;
        }
    }

    void Update()
    {

    }
}
