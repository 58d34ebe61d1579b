/*
 * Each frame, once setId has set a skill id, switches the no-mana overlay and the cooldown sprite
 * by whether that skill's mana is enough, and passes true (not enough) or false to the stored
 * callback.
 */
using UnityEngine;

/// <summary>
/// 用于技能图标.
/// </summary>
public class UIGameIsMagic : MonoBehaviour
{
	public delegate void function(bool debug);

	public function fun;
	public UISprite noMagic;
	public GameObject CD;
	private int id = -1;

	void Start()
	{
		
	}

	void Update()
	{
		if (id != -1)
		{
			if (!UISkillManage.IsSkillMpEnough(id))
			{
				if (!noMagic.gameObject.activeSelf)
				{
					noMagic.gameObject.SetActive(true);
				}
				if (CD.activeSelf)
				{
					CD.SetActive(false);
				}

				fun(true);
			}
			else
			{
				if (noMagic.gameObject.activeSelf)
				{
					noMagic.gameObject.SetActive(false);
				}

				// The cooldown is shown again only while its fill is strictly between 0 and 1.
				if (!CD.activeSelf && CD.GetComponent<UISprite>().fillAmount < 1 && CD.GetComponent<UISprite>().fillAmount > 0)
				{
					CD.SetActive(true);
				}

				fun(false);
			}
		}
	}

	public void setId(int id, function fun)
	{
		this.id = id;
		this.fun = fun;
	}
}
