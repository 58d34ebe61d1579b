/// <summary>
/// Tracks a hero-switch cooldown whose length comes from the Moba or local battle config at
/// construction. Play stamps the logic time, and Available holds once more than the cooldown has
/// passed. SetRole makes it available immediately.
/// </summary>
public class UICallSlaveSkill
{
	public string m_roleid;
	public BaseRole m_role;
	float m_effectTime;
	float m_cd;

	public UICallSlaveSkill()
	{
		if(LevelLogicManage.instance.IsMobaLevel())
		{
			m_cd = MobaRuleConfig.HeroChangeCDTime;
		}
		else
		{
			m_cd = ConfigBattleLocal.instance.ChangeHeroCD;
		}
	}

	public void SetRole(BaseRole role)
	{
		m_role = role;
		m_roleid = role.m_initPrototypeId;
		m_effectTime = float.MinValue;
	}

	public void Play()
	{
		m_effectTime = MainTime.instance.logicTimePass;
	}

	public float GetCD()
	{
		return m_cd;
	}

	public void ResetCD()
	{
		m_effectTime = -GetCD();
	}

	public bool Available()
	{
		return (MainTime.instance.logicTimePass - m_effectTime > GetCD());
	}
}
