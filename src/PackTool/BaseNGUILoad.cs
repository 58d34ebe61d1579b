/*
 * Loads NGUI atlases and fonts from binary ".x" descriptions in the resource pack, and maps sprite
 * names to their atlases. Each loader reads its description and builds an inactive UIAtlas or
 * UIFont on a GameObject kept across scene loads. It then waits for one dependency before calling
 * OnEnd: a material, a font library, an atlas, or the asset named by the description's first
 * string. UISpriteDataLoad.Init fills a sprite-to-atlas table from a CSV, and the lookups that
 * follow route sprite names to NGUIAtlasLoad.
 */
using System.IO;
using System.Collections.Generic;

using UnityEngine;

namespace PackTool
{	
	public class AtlasSpriteJson
	{
		
		public const string filename = "sprites_atlas.csv";
	}

	public class NGUIAtlasLoad : AssetLoad<UIAtlas>
	{
		public static void Load(string name, ResourcesEnd<UIAtlas> fun, object funp)
		{
			LoadImp(name, fun, funp);
		}

		/// <summary>
		/// Same as Load, but adds a reference to the returned Data, which the caller then holds.
		/// </summary>
		public static Data LoadAsync(string name, ResourcesEnd<UIAtlas> fun = null, object funp = null)
		{
			var d = LoadImp(name, fun, funp);
			d.AddRef();
			return d;
		}

		static Data LoadImp(string name, ResourcesEnd<UIAtlas> fun, object funp)
		{
			// A short name gets a full pack path. For example, "common" becomes the NGUIResources
			// path of "common.prefab.x" with the trailing ".x" cut, so the key ends in ".prefab".
			// Empty names and names containing a dot pass through unchanged.
			if (!string.IsNullOrEmpty(name) && name.LastIndexOf('.') == -1)
			{
				name = ResourcesGroup.GetFullPath("NGUIResources", name + ".prefab.x");
				if (name.EndsWith(".x")) name = name.Substring(0, name.Length - 2);
			}
			return AssetLoad<UIAtlas>.LoadImp(name, fun, funp, Create);
		}

		public override void Reset(string name)
		{
			base.Reset(name);
			AddRef();
		}

		static NGUIAtlasLoad Create(string name)
		{
			return AllBuff.CreateAsset<NGUIAtlasLoad>(name, 30);
		}

		protected override void LoadAsset(string name)
		{

			// Names starting with ':' come from Unity's Resources folder. All others, empty
			// included, are read from the pack description, and any exception is logged.
			if (string.IsNullOrEmpty(name) || name[0] != ':')
			{
				try
				{
					OnLoadAssetEnd(name);
				}
				catch (System.Exception e)
				{
					Debuger.LogException(e);
				}
			}
			else
			{
				// Drops the ':' and the extension, so ":ui/common.prefab" loads "ui/common".
				string resname = name.Substring(1, name.LastIndexOf('.') - 1);
				GameObject obj = Resources.Load(resname, typeof(GameObject)) as GameObject;
				if (obj == null)
				{
					Debuger.ErrorLog("UIAtlas url:{0} OnLoadAssetEnd assetBundle.mainAsset null!", resname);
				}
				else
				{
					asset = obj.GetComponent<UIAtlas>();
					Shader shader_old = asset.spriteMaterial.shader;
					// Rebinds the material to the shader now registered under the same name, and
					// destroys the old instance when the two differ.
					Shader shader_new = Shader.Find(shader_old.name);
					if (shader_new != null && shader_new != shader_old)
					{
						asset.spriteMaterial.shader = shader_new;
						Object.DestroyImmediate(shader_old);
					}
				}
				// OnEnd is deferred to a frame late-update callback, so completion is reported
				// from the frame loop even when the prefab was not found.
				SingletonMonoBehaviour<TimerMgrObj>.Instance.addFrameLateUpdate((p) =>
				{
					OnEnd();
					return false;
				}, null);
			}
		}


		/// <summary>
		/// Strips the folder and the 7-character ".prefab" suffix. For "a/b/common.prefab", start
		/// is 3 and the length is 17-3-8 = 6, giving "common".
		/// </summary>
		static string GetAtlasName(string file)
		{
			int start = file.LastIndexOf('/');
			return file.Substring(start + 1, file.Length - start - 8);
		}

		protected void OnLoadAssetEnd(string name)
		{
			// Description layout: first a replacement atlas path. When that is empty, it continues
			// with a material name, an Int16 sprite count, and for each sprite a name followed by
			// twelve Int16 values.
			var stream = ResourcesPack.FindBaseStream(string.Format("{0}.x", name));
			if (stream == null)
			{
				Debuger.LogError(string.Format("atlas:{0} not find!", name));
				asset = null;
				NextFrame();
				return;
			}

			BinaryReader br = new BinaryReader(stream);
			string replace = br.ReadString();
			if (!string.IsNullOrEmpty(replace))
			{
				// Points the replacement at the current language. Under CN, a path not already
				// under "/language/cn" has "/language/en" and "/atlas_en" switched to cn; EN does
				// the reverse, and other languages keep the path.
				switch (ComLanguage.instance.UseLanguage)
				{
					case ComLanguage.Language.CN:
						if (!replace.Contains("/language/cn"))
							replace = replace.Replace("/language/en", "/language/cn").Replace("/atlas_en", "/atlas_cn");
						break;
					case ComLanguage.Language.EN:
						if (!replace.Contains("/language/en"))
							replace = replace.Replace("/language/cn", "/language/en").Replace("/atlas_cn", "/atlas_en");
						break;
				}

				br.Close();

				// The alias atlas is an empty, inactive UIAtlas whose replacement is set only once
				// the referenced atlas arrives; OnEnd waits for that callback.
				var obj = new GameObject(GetAtlasName(name));
				obj.SetActive(false);
				SceneDestroy.SetDontDestroyOnLoad(obj);
				asset = obj.AddComponent<UIAtlas>();
				Load(replace, delegate (UIAtlas atlas, object p)
				{
					AddDep(replace);
					asset.replacement = atlas;
					OnEnd();
				}, null);
				return;
			}
			else
			{
				string shaderName = br.ReadString();
				var obj = new GameObject(GetAtlasName(name));
				obj.SetActive(false);
				SceneDestroy.SetDontDestroyOnLoad(obj);
				asset = obj.AddComponent<UIAtlas>();
				List<UISpriteData> sprites = asset.spriteList;
				int len = br.ReadInt16();
				sprites.Capacity = len;
				UISpriteData sprite = null;
				for (int i = 0; i < len; i++)
				{
					sprite = new UISpriteData();
					sprite.name = br.ReadString();
					// Read order is fixed by the stream: position, size, borders
					// left/right/top/bottom, then padding in the same order.
					sprite.x = br.ReadInt16();
					sprite.y = br.ReadInt16();
					sprite.width = br.ReadInt16();
					sprite.height = br.ReadInt16();
					sprite.borderLeft = br.ReadInt16();
					sprite.borderRight = br.ReadInt16();
					sprite.borderTop = br.ReadInt16();
					sprite.borderBottom = br.ReadInt16();
					sprite.paddingLeft = br.ReadInt16();
					sprite.paddingRight = br.ReadInt16();
					sprite.paddingTop = br.ReadInt16();
					sprite.paddingBottom = br.ReadInt16();
					sprites.Add(sprite);
				}
				br.Close();
				// The name is also passed as the callback argument, so OnMaterialLoadEnd can
				// record it as a dependency.
				MaterialLoad.Load(shaderName, OnMaterialLoadEnd, shaderName);
			}
		}

		void OnMaterialLoadEnd(Material mat, object p)
		{
			AddDep(p as string);
			asset.read_material = mat;

			asset.MarkSpriteListAsChanged();
			AddDepRef();
			OnEnd();
		}

		protected override bool DestroyImp()
		{
			// Refuses while any Data still refers to this load or when nothing was built.
			// Otherwise it destroys the atlas GameObject and removes the url from the lookup.
			if (mDataList.Count != 0 || asset == null)
				return false;

			Object.Destroy(asset.gameObject);
			RemoveKey(url);
			return true;
		}

		protected override void FreeSelf()
		{
			AllBuff.FreeAsset(this);
		}
	}

	public class NGUIFontLoad : AssetLoad<UIFont>
	{
		/// <summary>
		/// Joins several asynchronous results. total must equal the number of pending callbacks
		/// before the first one fires; the last arrival, bringing total to 0, writes the results
		/// into the UIFont and completes the owning loader.
		/// </summary>
		private class LoadData
		{
			public enum Res
			{
				FreeType,
				Bitmap,
			};
			public LoadData.Res resType;
			public int total;
			public UIAtlas atlas;
			public string spriteName;

			UnityEngine.Font fontlib;
			UIFont font;

			NGUIFontLoad fontload;

			public LoadData(NGUIFontLoad fl)
			{
				fontload = fl;
			}

			public void LoadFontPrefabEnd(AssetBundle assetBundle)
			{
				if (assetBundle != null)
				{
					var go = assetBundle.mainAsset as GameObject;
					assetBundle.Unload(false);
					font = go.GetComponent<UIFont>();
				}
				OnEnd();
			}


			public void LoadFontEnd(UnityEngine.Font font, object p)
			{
				fontlib = font;
				OnEnd();
			}

			public void LoadAtlasEnd(UIAtlas a, object p)
			{
				atlas = a;
				OnEnd();
			}

			public void OnEnd()
			{
				total--;
				if (total == 0)
				{
					fontload.AddDepRef();
					switch (resType)
					{
						case Res.FreeType:
							if (font != null && fontlib != null)
							{
								font.dynamicFont = fontlib;
							}
							else
							{
								Debuger.LogError("NGUIFontLoad.LoadData.OnEnd Res.FreeType Null"+fontload.url);
							}
							break;
						case Res.Bitmap:
							font.atlas = atlas;
							font.spriteName = spriteName;
							break;
						default:
							Debuger.LogError("NGUIFontLoad.LoadData.OnEnd resType:" + resType);
							break;
					}
					fontload.asset = font;
					fontload.OnEnd();
				}
			}
		};

		public override void Reset(string u)
		{
			base.Reset(u);
			AddRef();
		}

		protected override void LoadAsset(string name)
		{
			
			var stream = ResourcesPack.FindBaseStream(string.Format("{0}.x", name));
			if (stream == null)
			{
				Debuger.LogError(string.Format("atlas:{0} not find!", name));
				asset = null;
				NextFrame();
				return;
			}
			BinaryReader br = new BinaryReader(stream);
			string replace = br.ReadString();
			// A non-empty first string makes this font an alias: the referenced font is loaded and
			// used directly as this asset.
			if (!string.IsNullOrEmpty(replace))
			{
				br.Close();
				Load(replace, delegate (UIFont atlas, object p)
				{
					AddDep(replace);
					asset = atlas;
					OnEnd();
				}, null);
				return;
			}
			// Type 0 is a dynamic font: a resource key, a style byte and an Int16 size. Type 1 is
			// a bitmap font: an atlas name, a four-float UV rect, bmFont data and an Int32-counted
			// list of string pairs. Any other type is logged and completes with a blank UIFont.
			var type = br.ReadByte();
			var obj = new GameObject(GetFontName(name));
			SceneDestroy.SetDontDestroyOnLoad(obj);
			obj.SetActive(false);
			asset = obj.AddComponent<UIFont>();
			switch (type)
			{
				case 0:
					{
						ResourceStream reStream = new ResourceStream();
						reStream.Reader(br);
						asset.real_dynamicFontStyle = (FontStyle)br.ReadByte();
						asset.defaultSize = br.ReadInt16();
						br.Close();

						string fontlib = reStream.Key;
						FontLibLoad.Load(fontlib, delegate (UnityEngine.Font flib, object p)
						{
							AddDep(fontlib);
							asset.real_fontlib = flib;
							AddDepRef();
							OnEnd();
						}, null);
					}
					break;
				case 1:
					{
						string bitmap_font = br.ReadString();
						if (string.IsNullOrEmpty(bitmap_font))
						{
							br.Close();
							NextFrame();
							return;
						}
						Rect r = new Rect();
						r.x = br.ReadSingle();
						r.y = br.ReadSingle();
						r.width = br.ReadSingle();
						r.height = br.ReadSingle();
						asset.real_uvRect = r;

						asset.bmFont.Read(br);
						List<BMSymbol> list = asset.symbols;
						int len = br.ReadInt32();
						list.Capacity = len;
						for (int i = 0; i < len; i++)
						{
							BMSymbol bm_data = new BMSymbol();
							bm_data.sequence = br.ReadString();
							bm_data.spriteName = br.ReadString();
							list.Add(bm_data);
						}

						br.Close();

						// Completion waits for the atlas; the dependency reference is taken
						// through AddDepRef before OnEnd.
						NGUIAtlasLoad.Load(bitmap_font, delegate (UIAtlas atlas, object p)
						{
							asset.real_atlas = atlas;
							AddDepRef();
							OnEnd();
						}, null);
					}

					break;
				default:
					Debuger.ErrorLog("error font load! url:{0} type:{1}", name, type);
					NextFrame();
					break;
			}
		}

		static void RepFontLoad(UIFont font, object p)
		{
			NGUIFontLoad load = p as NGUIFontLoad;
			load.isDone = true;
			load.asset = font;
			load.OnEnd();
		}

		protected override bool DestroyImp()
		{
			return false;
		}

		protected override void FreeSelf()
		{
			AllBuff.FreeAsset(this);
		}

		public static Data Load(string name, ResourcesEnd<UIFont> fun, object funp)
		{
			return LoadImp(name, fun, funp, Create);
		}

		static NGUIFontLoad Create(string name)
		{
			return AllBuff.CreateAsset<NGUIFontLoad>(name, 5);
		}

		static string GetFontName(string file)
		{
			int start = file.LastIndexOf('/');
			return file.Substring(start + 1, file.Length - start - 8);
		}
	}

	public class UISpriteDataLoad
	{
		/// <summary>
		/// Maps each sprite name to an atlas pack path; a sprite listed in several rows keeps the
		/// last row's atlas.
		/// </summary>
		static Dictionary<string, string> spriteNameToAtlas = new Dictionary<string, string>();
		public static List<string> AtlasList = new List<string>();
		public static bool has(string name)
		{
			return spriteNameToAtlas.ContainsKey(name);
		}

		/// <summary>
		/// Each CSV row holds an atlas path in column 0 and that atlas's sprite names in the
		/// following columns.
		/// </summary>
		public static void Init()
		{
			spriteNameToAtlas.Clear();
			var stream = ResourcesPack.FindBaseStream(AtlasSpriteJson.filename);
			if (stream == null)
			{
				Debuger.LogError("精灵对应图集配置文件查找失败!");
				return;
			}

			Csv.CsvReader a = new Csv.CsvReader();
			a.LoadStream(stream, ',', false ,false);
			string atlasname;
			for (int i = 0; i < a.getYCount(); i++)
			{
				atlasname = a.getStr(i, 0);
				// Per-language paths are rewritten to the shared language atlas. For example,
				// ".../language/ui_1.prefab" loses ".prefab", keeps its last character "1", and
				// becomes ".../language/atlas_language1.prefab".
				if(isLanguage(atlasname))
				{
					if (atlasname.EndsWith(".prefab"))
					{
						atlasname = atlasname.Substring(0, atlasname.Length - ".prefab".Length);
					}
					//取出语系标识
					var value = atlasname.Substring(atlasname.Length - 1);
					atlasname = string.Format("UIData/Data/2Atlases/NGUIResources/language/atlas_language{0}.prefab",value);
				}
				for (int j = 1; j < a.getXCount(i); j++)
				{
					spriteNameToAtlas[a.getStr(i, j)] = atlasname;
				}
				AtlasList.Add(atlasname);
			}

		}

		public static bool isLanguage(string file)
		{
			if (file.Contains("/language/") && !file.Contains("/language/atlas_"))
				return true;

			return false;
		}

		/// <summary>
		/// A null or unmapped sprite still gets a callback, through a load of the empty-name atlas;
		/// unmapped names are also logged.
		/// </summary>
		public static void Load(string name, ResourcesEnd<UIAtlas> fun, object funp)
		{
			if (name == null)
			{
				NGUIAtlasLoad.Load(string.Empty, fun, funp);
				return;
			}

			string atlas_name;
			if (spriteNameToAtlas.TryGetValue(name, out atlas_name))
			{
				NGUIAtlasLoad.Load(atlas_name, fun, funp);
				return;
			}

			Debuger.ErrorLog("精灵:{0} 查找对应的图集失败!", name);
			NGUIAtlasLoad.Load(string.Empty, fun, funp);
		}

		public static AssetLoad<UIAtlas>.Data LoadAsync(string name, ResourcesEnd<UIAtlas> fun, object funp)
		{
			string atlas_name;
			if (spriteNameToAtlas.TryGetValue(name, out atlas_name))
			{
				return NGUIAtlasLoad.LoadAsync(atlas_name, fun, funp);
			}
			Debuger.ErrorLog("精灵:{0} 查找对应的图集失败!", name);
			return NGUIAtlasLoad.LoadAsync(string.Empty, fun, funp);
		}

		/// <summary>
		/// Returns the existing loader for the sprite's atlas without starting a load, or null when
		/// the sprite is unmapped.
		/// </summary>
		public static NGUIAtlasLoad Get(string name)
		{
			string atlas_name;
			if (spriteNameToAtlas.TryGetValue(name, out atlas_name))
			{
				return AssetLoad<UIAtlas>.Get(atlas_name) as NGUIAtlasLoad; ;
			}
			Debuger.ErrorLog("精灵:{0} 查找对应的图集失败!", name);
			return null;
		}
	}
}
