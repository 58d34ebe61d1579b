using UnityEngine;

namespace PackTool
{
	/// <summary>
	/// Material loading through the engine's Resources (a missing one is a blank material).
	/// </summary>
	public class MaterialLoad : AssetLoad<Material>
	{
		public static Data Load(string name, ResourcesEnd<Material> fun, object funp)
		{
			return LoadImp(name, fun, funp, Create);
		}

		static MaterialLoad Create(string name)
		{
			MaterialLoad load = new MaterialLoad();
			load.Reset(name);
			return load;
		}

		protected override void LoadAsset(string name)
		{
			asset = ResourceLoad.Load<Material>(name);
			NextFrame();
		}
	}

	/// <summary>
	/// The engine side of the loaders: a pack name ("a/b/c.mat", ":c.mat") to its Resources path
	/// without extension.
	/// </summary>
	static class ResourceLoad
	{
		public static string ResPath(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return name;
			}
			if (name[0] == ':')
			{
				name = name.Substring(1);
			}
			int dot = name.LastIndexOf('.');
			if (dot > name.LastIndexOf('/'))
			{
				name = name.Substring(0, dot);
			}
			return name;
		}

		public static T Load<T>(string name) where T : Object
		{
			string res = ResPath(name);
			if (string.IsNullOrEmpty(res))
			{
				return null;
			}
			return Resources.Load(res, typeof(T)) as T;
		}
	}
}
