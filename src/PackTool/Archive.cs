using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace PackTool
{
	/// <summary>
	/// One zip file of packed resources (a downloaded patch), read by entry name ("Data/x.csv").
	/// </summary>
	public class Archive
	{
		ZipArchive mZip;
		Dictionary<string, ZipArchiveEntry> mEntries = new Dictionary<string, ZipArchiveEntry>();

		public string path { get; private set; }

		public Archive(string file)
		{
			path = file;
			mZip = ZipFile.OpenRead(file);
			foreach (ZipArchiveEntry e in mZip.Entries)
			{
				if (!string.IsNullOrEmpty(e.Name))
				{
					mEntries[e.FullName.Replace('\\', '/')] = e;
				}
			}
		}

		public bool Has(string file)
		{
			return mEntries.ContainsKey(file);
		}

		public IEnumerable<string> Files
		{
			get { return mEntries.Keys; }
		}

		/// <summary>
		/// The entry's bytes as a stream (null when it is not there).
		/// </summary>
		public Stream Open(string file, out int lenght)
		{
			ZipArchiveEntry e;
			lenght = 0;
			if (!mEntries.TryGetValue(file, out e))
			{
				return null;
			}
			MemoryStream ms = new MemoryStream((int)e.Length);
			lock (this)
			{
				using (Stream s = e.Open())
				{
					s.CopyTo(ms);
				}
			}
			ms.Position = 0;
			lenght = (int)ms.Length;
			return ms;
		}

		public void Close()
		{
			if (mZip != null)
			{
				mZip.Dispose();
				mZip = null;
			}
			mEntries.Clear();
		}
	}
}
