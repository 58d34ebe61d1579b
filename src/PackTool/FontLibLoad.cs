/*
 * Loads fonts by pack name through ResourceLoad, which drops a leading ':' and the extension.
 * Create gives LoadImp a fresh loader per name, and LoadAsset loads at once, then calls NextFrame.
 */
using UnityEngine;

namespace PackTool
{
	/// <summary>
	/// Font library loading through the engine's Resources.
	/// </summary>
	public class FontLibLoad : AssetLoad<Font>
	{
		public static Data Load(string name, ResourcesEnd<Font> fun, object funp)
		{
			return LoadImp(name, fun, funp, Create);
		}

		static FontLibLoad Create(string name)
		{
			FontLibLoad load = new FontLibLoad();
			load.Reset(name);
			return load;
		}

		protected override void LoadAsset(string name)
		{
			asset = ResourceLoad.Load<Font>(name);
			NextFrame();
		}
	}
}
