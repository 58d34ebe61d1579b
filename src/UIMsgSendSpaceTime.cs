/*
 * Runs a countdown for each chat channel and reports it through a callback every frame. Get
 * creates one component on a new GameObject the first time each of the three channel types is
 * asked for, then returns that cached component. SetTime stores the seconds and the callback and
 * starts the count. Update subtracts frame time and passes the remaining time with false until it
 * reaches zero or below. It then passes 0 with true once and stops.
 */
using UnityEngine;

public class UIMsgSendSpaceTime : MonoBehaviour
{
	public enum channelType
	{
		siliao,
		g_world,
		g_power
	}

	public delegate void SetInfms(float time, bool isEnd);

	/// <summary>
	/// Acts as the running flag: SetTime sets it, and Update clears it after the final callback.
	/// </summary>
	public bool debug;

	public float spaceTime;

	public UIMsgSendSpaceTime.SetInfms InitInfms;

	/// <summary>
	/// One static component per channel; Unity's null check also treats a destroyed component as
	/// missing, so Get builds a new one.
	/// </summary>
	private static UIMsgSendSpaceTime instance_s;

	private static UIMsgSendSpaceTime instance_g1;

	private static UIMsgSendSpaceTime instance_g2;

	private void Start()
	{
	}

	private void Update()
	{
		if (this.debug)
		{
			if (this.spaceTime > 0f)
			{
				this.spaceTime -= Time.deltaTime;
				// The value reported can dip below zero. Example: 0.01 left with a 0.016 frame
				// reports -0.006 with false, and the next frame reports 0 with true.
				this.InitInfms(this.spaceTime, false);
			}
			else
			{
				this.InitInfms(0f, true);
				this.debug = false;
			}
		}
	}

	public void SetTime(float time, UIMsgSendSpaceTime.SetInfms setInfms)
	{
		this.spaceTime = time;
		this.InitInfms = setInfms;
		this.debug = true;
	}

	/// <summary>
	/// Values outside the three channel types return null.
	/// </summary>
	public static UIMsgSendSpaceTime Get(int type)
	{
		UIMsgSendSpaceTime result = null;
		UIMsgSendSpaceTime.channelType channelType = (UIMsgSendSpaceTime.channelType)type;
		switch (channelType)
		{
		case UIMsgSendSpaceTime.channelType.siliao:
			if (UIMsgSendSpaceTime.instance_s != null)
			{
				result = UIMsgSendSpaceTime.instance_s;
			}
			else
			{
				GameObject gameObject = new GameObject("UIPromptTime");
				UIMsgSendSpaceTime.instance_s = gameObject.AddComponent<UIMsgSendSpaceTime>();
				result = UIMsgSendSpaceTime.instance_s;
			}
			break;
		case UIMsgSendSpaceTime.channelType.g_world:
			if (UIMsgSendSpaceTime.instance_g1 != null)
			{
				result = UIMsgSendSpaceTime.instance_g1;
			}
			else
			{
				GameObject gameObject = new GameObject("UIPromptTime");
				UIMsgSendSpaceTime.instance_g1 = gameObject.AddComponent<UIMsgSendSpaceTime>();
				result = UIMsgSendSpaceTime.instance_g1;
			}
			break;
		case UIMsgSendSpaceTime.channelType.g_power:
			if (UIMsgSendSpaceTime.instance_g2 != null)
			{
				result = UIMsgSendSpaceTime.instance_g2;
			}
			else
			{
				GameObject gameObject = new GameObject("UIPromptTime");
				UIMsgSendSpaceTime.instance_g2 = gameObject.AddComponent<UIMsgSendSpaceTime>();
				result = UIMsgSendSpaceTime.instance_g2;
			}
			break;
		}
		return result;
	}
}
