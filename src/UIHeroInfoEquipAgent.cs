/*
 * Empty class with a no-argument constructor and no state.
 */
using UnityEngine;

public class UIHeroInfoEquipAgent {

	public UIHeroInfoEquipAgent()
	{
		
	}
	
}
