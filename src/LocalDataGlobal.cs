/*
 * Holds one shared LocalData instance, backed by the "global" file, together with the key names
 * used with it. Init must run before any other static member, because the helpers dereference
 * instance without a null check. For a newly created player, Init first deletes that player's
 * directory under WritePath, along with everything in it.
 */
using UnityEngine;
using System.IO;

public class LocalDataGlobal {
	public const string SKILL = "skill";
	public const string UNLOCK_HERO = "unlock_hero";
	//hide hero wing prefix+roleid
	public const string HIDE_HERO_WING = "hideWing";
	public const string MAX_STRONG_STAR = "strongStar";

	//ios store  
	public const string OPEN_IOSREVIEW_TIME = "openIosReviewTime";
	public const string IOSREVIEW_ISNERVERSHOW ="iosReviewIsNerverShow";

	public static LocalData instance;

	public static void Init(bool isCreate) {
		string globalPath = ResourcesPath.WritePath + GameData.instance.summoner.id.dbid + "/";

		//delete dir when new player
		if (isCreate && Directory.Exists(globalPath)) {
			Directory.Delete(globalPath, true);
		}

		instance = new LocalData("global");
	}

	/// <summary>
	/// Reads the stored hero only once: a non-empty value is cleared and saved before it is
	/// returned, so the next call gives an empty string until the value is set again.
	/// </summary>
	public static string GetLastUnLockHero() {
		string nowHero = instance.GetString(UNLOCK_HERO, string.Empty);
		if (!string.IsNullOrEmpty(nowHero)) {
			instance.SetString(UNLOCK_HERO, string.Empty);
		}
		return nowHero;
	}

	public static bool IsWingHide(string roleid) {
		return instance.GetBool(HIDE_HERO_WING + roleid, false);
	}

	public static void SetWingHide(string roleid, bool hide) {
		instance.SetBool(HIDE_HERO_WING + roleid, hide);
		WingsManage.AddWingsAfterChangeEquip(GameData.instance.summoner.GetRoleData(roleid), false);
	}
}
