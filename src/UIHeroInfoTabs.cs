/*
 * Keeps the prompt markers on the hero screen tabs and mirrors them to the hero flag in the main
 * city. Awake and OnDestroy keep a static instance for other code to reach.
 */
using UnityEngine;

public class UIHeroInfoTabs : MonoBehaviour {

    public static UIHeroInfoTabs instance;

    public GameObject equipTishi;
    public GameObject skillTishi;
	public GameObject fightSpritTishi;
	public GameObject stageTishi;

    public TabsType tabsType;
    void Awake () {
        instance = this;
	
	}

    void OnDestroy()
    {
        instance = null;
    }

    public void SetTishiState(TabsType tabsType , bool state)
	{
        switch (tabsType)
        { 
            case TabsType.Equip:
                equipTishi.SetActive(state);
                break;
            case TabsType.Skill:
                skillTishi.SetActive(state);
                break;
            case TabsType.FightSprit:
                fightSpritTishi.SetActive(state);
                break;
			case TabsType.Stage:
				fightSpritTishi.SetActive(state);
				break;
        }
		RefreshTotalState();
    }

	/// <summary>
	/// The hero flag stays shown while any of the equip, skill or fight markers is active, and is
	/// hidden only when all three are off.
	/// </summary>
	void RefreshTotalState()
	{
        if (!equipTishi.activeSelf && !skillTishi.activeSelf && !fightSpritTishi.activeSelf)
            MainThread.instance.nguiManager.mainCityAgent.HideFlag(SystemManager.SystemEnum.hero);
        else
            MainThread.instance.nguiManager.mainCityAgent.ShowFlag(SystemManager.SystemEnum.hero);
      
	}
	
}
