using System.Linq;
using UnityEngine;

namespace PackTool
{
	/// <summary>
	/// Texture loading from a group of the resource pack, through the engine's Resources.
	/// </summary>
	public class TextureLoad : AssetLoad<Texture>
	{
		public static Data LoadEx(string name, string group, ResourcesEnd<Texture> fun, object funp)
		{
			string path = name;
			// A pack without that group's files (no art shipped) gives the name itself.
			if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(group) && ResourcesGroup.Files.Any(f => f.Contains("/" + group + "/")))
			{
				string full = ResourcesGroup.GetFullPath(group, name);
				if (!string.IsNullOrEmpty(full))
				{
					path = full;
				}
			}
			return LoadImp(path, fun, funp, Create);
		}

		static TextureLoad Create(string name)
		{
			TextureLoad load = new TextureLoad();
			load.Reset(name);
			return load;
		}

		protected override void LoadAsset(string name)
		{
			asset = ResourceLoad.Load<Texture>(name);
			NextFrame();
		}
	}
}
