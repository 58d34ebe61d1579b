using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace PackTool
{
	/// <summary>
	/// The resource pack the program reads its files from ("Data/Config/x.csv", atlases, ...):
	/// the patch archives downloaded to ResUnite.fullpath first, then the pack that ships with
	/// the program, the folder ResourcesPath.LocalBasePath (src/StreamingAssets in this build).
	/// The pack's version is the first line of its file "version.txt".
	/// Init runs once (InitUnite runs it as a background task at start; any lookup made before
	/// runs it at once).
	/// </summary>
	public class ResourcesPack
	{
		public const string VersionFile = "version.txt";

		public class Config
		{
			public Version version = new Version(0, 0, 0);
		}

		public static ResourcesPack Current
		{
			get;
			private set;
		}

		public static bool isInitEnd
		{
			get;
			private set;
		}

		/// <summary>
		/// The pack was found.
		/// </summary>
		public static bool IsVaild
		{
			get { return Current != null && Current.isVaild; }
		}

		public Config config = new Config();

		public bool isVaild
		{
			get;
			private set;
		}

		List<PackRead> mReads = new List<PackRead>();

		static readonly object sLock = new object();

		public static IEnumerator InitUnite()
		{
			Init();
			yield break;
		}

		public static void Init()
		{
			lock (sLock)
			{
				if (isInitEnd)
				{
					return;
				}
				ResourcesPack pack = new ResourcesPack();
				pack.Open();
				Current = pack;
				isInitEnd = true;
			}
		}

		/// <summary>
		/// Closes the pack; the next lookup opens it again.
		/// </summary>
		public static void Release()
		{
			lock (sLock)
			{
				if (Current != null)
				{
					foreach (PackRead r in Current.mReads)
					{
						r.Release();
					}
				}
				Current = null;
				isInitEnd = false;
				ResourcesGroup.Clear();
			}
		}

		void Open()
		{
			List<Archive> zips = new List<Archive>();
			if (Directory.Exists(ResUnite.fullpath))
			{
				string[] files = Directory.GetFiles(ResUnite.fullpath, "*.zip");
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files)
				{
					try
					{
						zips.Add(new Archive(file));
					}
					catch (Exception e)
					{
						Debuger.ErrorLog("ResourcesPack archive:{0} error:{1}", file, e.Message);
					}
				}
			}
			if (zips.Count != 0)
			{
				mReads.Add(PackReadFactory.CreateResUnitePackRead(zips));
			}

			string basePath = ResourcesPath.LocalBasePath;
			if (Directory.Exists(basePath))
			{
				mReads.Add(PackReadFactory.CreateExterDirPackRead(basePath));
			}
			isVaild = mReads.Count != 0;
			if (!isVaild)
			{
				Debuger.ErrorLog("ResourcesPack:{0} not find!", basePath);
				return;
			}

			foreach (PackRead r in mReads)
			{
				r.EachAllFile((f) => ResourcesGroup.AddFile(f));
			}

			int lenght;
			Stream s = Find(VersionFile, out lenght);
			if (s != null)
			{
				using (StreamReader reader = new StreamReader(s))
				{
					Version v;
					string line = reader.ReadLine();
					if (line != null && Version.TryParse(line.Trim(), out v))
					{
						config.version = v;
					}
				}
			}
		}

		Stream Find(string file, out int lenght)
		{
			foreach (PackRead r in mReads)
			{
				Stream s = r.FindBaseStream(file, out lenght);
				if (s != null)
				{
					return s;
				}
			}
			lenght = 0;
			return null;
		}

		PackRead FindRead(string file)
		{
			foreach (PackRead r in mReads)
			{
				if (r.IsExistFile(file))
				{
					return r;
				}
			}
			return null;
		}

		/// <summary>
		/// The file as a stream, null when the pack has no such file.
		/// </summary>
		public static Stream FindBaseStream(string file)
		{
			Init();
			if (string.IsNullOrEmpty(file))
			{
				return null;
			}
			int lenght;
			return Current.Find(file.Replace('\\', '/'), out lenght);
		}

		public static bool IsExistFile(string file)
		{
			Init();
			return !string.IsNullOrEmpty(file) && Current.FindRead(file) != null;
		}

		/// <summary>
		/// Readies a file for reading; done at once here (the files are on disk).
		/// </summary>
		public static AsyncFile PreLoadFile(string file)
		{
			Init();
			PackRead r = Current.FindRead(file);
			return r == null ? new AsyncFile(false, string.Empty) : r.PreLoadFile(file);
		}

		/// <summary>
		/// The file as a file on disk (dstfile; empty when the pack has no such file).
		/// </summary>
		public static AsyncFile FindAsynFile(string file)
		{
			Init();
			PackRead r = Current.FindRead(file);
			return r == null ? new AsyncFile(false, string.Empty) : r.FindAsyncFile(file);
		}
	}
}
