/*
 * Defines one integer command constant, set to 1, for gift-pack use.
 */
using UnityEngine;

public class MODULES_GIFT_PACKS
{
	public const int COMMAND_USE_GIFT_PACKS = 1;
}
