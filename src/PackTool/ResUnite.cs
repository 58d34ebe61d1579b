using System.Collections.Generic;
using System.IO;

namespace PackTool
{
	/// <summary>
	/// The downloaded patch archives (the zip files in fullpath) read as one pack; a file in a
	/// later archive replaces the same file of an earlier one.
	/// </summary>
	class ResUnite : PackRead
	{
		public static string fullpath
		{
			get { return ResourcesPath.WritePath + "Unite/"; }
		}

		List<Archive> mZips;

		public ResUnite(List<Archive> zips)
		{
			mZips = zips;
		}

		Archive Find(string file)
		{
			for (int i = mZips.Count - 1; i >= 0; i--)
			{
				if (mZips[i].Has(file))
				{
					return mZips[i];
				}
			}
			return null;
		}

		public override Stream FindBaseStream(string file, out int lenght)
		{
			Archive a = Find(file);
			if (a == null)
			{
				lenght = 0;
				return null;
			}
			return a.Open(file, out lenght);
		}

		/// <summary>
		/// The file is copied out of its archive to the temporary folder.
		/// </summary>
		public override AsyncFile FindAsyncFile(string file)
		{
			int lenght;
			Stream s = FindBaseStream(file, out lenght);
			if (s == null)
			{
				return new AsyncFile(false, string.Empty);
			}
			string dst = ResourcesPath.LocalTempPath + "Unite/" + file;
			Directory.CreateDirectory(Path.GetDirectoryName(dst));
			using (FileStream fs = File.Create(dst))
			{
				s.CopyTo(fs);
			}
			s.Close();
			return new AsyncFile(true, dst);
		}

		public override void Release()
		{
			foreach (Archive a in mZips)
			{
				a.Close();
			}
			mZips.Clear();
		}

		public override bool IsExistFile(string file)
		{
			return Find(file) != null;
		}

		public override AsyncFile PreLoadFile(string file)
		{
			return new AsyncFile(IsExistFile(file), string.Empty);
		}

		public override void ClearCache()
		{
		}

		public override void EachAllFile(System.Action<string> files)
		{
			HashSet<string> all = new HashSet<string>();
			foreach (Archive a in mZips)
			{
				foreach (string f in a.Files)
				{
					if (all.Add(f))
					{
						files(f);
					}
				}
			}
		}
	}
}
