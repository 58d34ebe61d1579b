/*
 * Front for generic per-type pools: CreateAsset takes an object from Buff<T>, creating that pool
 * with the given start size on first use, and resets it with a name, while FreeAsset releases the
 * object and returns it to its pool. Init creates pools with fixed start sizes for many runtime
 * types, adding the role pools only when BaseRolePool.s_useRoleBuff is set.
 */
using System.Text;

namespace PackTool
{
	internal class AllBuff
	{
		static bool isInit = false;
		public static T CreateAsset<T>(string name, int start) where T : AssetLoadObject, new()
		{
			if (Buff<T>.instance == null)
			{
				Buff<T>.Init(start);
			}
			T asset = Buff<T>.instance.Get();
			asset.Reset(name);
			return asset;
		}

		public static void FreeAsset<T>(T obj) where T : AssetLoadObject, new()
		{
			if (Buff<T>.instance == null)
			{
				Debuger.ErrorLog("Buff<T>.instance == null");
				return;
			}
			obj.Release();
			Buff<T>.instance.Free(obj);
		}

		public static void Init()
		{
			Buff<ComponentData.ParamData>.Init(4096);
			Buff<ComponentData.Data>.Init(4096);
			Buff<ComponentSave>.Init(64);
			Buff<SceneLogic.Refresh>.Init(32);
			Buff<SceneLogic.SkillRefresh>.Init(16);
			Buff<SceneLogic.RoomArea>.Init(16);
			Buff<TimerFrame.Frame>.Init(128);
			Buff<TimerMgr.Timer>.Init(16);
			if (BaseRolePool.s_useRoleBuff)//使用缓存
			{
				Buff<Npc>.Init(32);
				Buff<Role>.Init(8);
				Buff<Helper>.Init(8);
				Buff<PropRole>.Init(16);
				Buff<AssemblerRole>.Init(8);
				Buff<TrapRole>.Init(16);
				Buff<SwitchRole>.Init(8);
				Buff<Obstacles>.Init(8);
				Buff<ObstacleButEnemy>.Init(8);
			}
			Buff<NetCore.Message>.Init(8);
			Buff<StringBuilder>.Init(16);
		}
	}
}
