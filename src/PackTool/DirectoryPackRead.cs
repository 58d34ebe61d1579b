/*
 * Serves pack files straight from a folder on disk. The constructor normalizes the root, and every
 * lookup appends the pack-relative name to it. Existence checks, streams and async handles all
 * resolve through that one path, and nothing is cached, so Release and ClearCache have nothing to
 * do.
 */
using System.IO;

namespace PackTool
{
	/// <summary>
	/// A pack that is a plain folder: "Data/x.csv" is the file root/Data/x.csv.
	/// </summary>
	class DirectoryPackRead : PackRead
	{
		string mRoot;

		public DirectoryPackRead(string root)
		{
			// Forward slashes and a trailing slash let FullPath simply concatenate, e.g. "C:\pack"
			// becomes "C:/pack/".
			mRoot = root.Replace('\\', '/');
			if (!mRoot.EndsWith("/"))
			{
				mRoot += "/";
			}
		}

		public string root
		{
			get { return mRoot; }
		}

		string FullPath(string file)
		{
			return mRoot + file;
		}

		public override Stream FindBaseStream(string file, out int lenght)
		{
			string path = FullPath(file);
			if (string.IsNullOrEmpty(file) || !File.Exists(path))
			{
				lenght = 0;
				return null;
			}
			FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
			lenght = (int)fs.Length;
			return fs;
		}

		public override AsyncFile FindAsyncFile(string file)
		{
			return IsExistFile(file) ? new AsyncFile(true, FullPath(file)) : new AsyncFile(false, string.Empty);
		}

		public override void Release()
		{
		}

		public override bool IsExistFile(string file)
		{
			return !string.IsNullOrEmpty(file) && File.Exists(FullPath(file));
		}

		public override AsyncFile PreLoadFile(string file)
		{
			return FindAsyncFile(file);
		}

		public override void ClearCache()
		{
		}

		public override void EachAllFile(System.Action<string> files)
		{
			if (!Directory.Exists(mRoot))
			{
				return;
			}
			foreach (string f in Directory.GetFiles(mRoot, "*", SearchOption.AllDirectories))
			{
				// After the same slash swap, cutting mRoot.Length characters leaves the pack name,
				// e.g. "C:/pack/Data/x.csv" gives "Data/x.csv".
				files(f.Replace('\\', '/').Substring(mRoot.Length));
			}
		}
	}
}
