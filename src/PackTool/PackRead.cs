/*
 * Declares what a pack source provides (stream lookup, existence checks, preloading, cache
 * clearing and file enumeration), a small completion result, and a factory for archive-backed or
 * directory-backed readers.
 */
using System.IO;

namespace PackTool
{
	public class AsyncFile
	{
		public AsyncFile()
		{
			isDone = false;
			dstfile = null;
		}

		/// <summary>
		/// Complete at construction; has is not stored, so only dstfile tells a hit from a miss.
		/// </summary>
		public AsyncFile(bool has, string df)
		{
			dstfile = df;
			isDone = true;
		}

		public string dstfile
		{
			get;
			protected set;
		}

		public bool isDone
		{
			get;
			protected set;
		}
	}

	abstract class PackRead
	{
		public abstract Stream FindBaseStream(string file, out int lenght);
		public abstract AsyncFile FindAsyncFile(string file);
		public abstract void Release();
		public abstract bool IsExistFile(string file);
		public abstract AsyncFile PreLoadFile(string file);
		public abstract void ClearCache();
		public abstract void EachAllFile(System.Action<string> files);
	}

	class PackReadFactory
	{
		static public PackRead CreateResUnitePackRead(System.Collections.Generic.List<Archive> zips)
		{
			return new ResUnite(zips);
		}

		static public PackRead CreateExterDirPackRead(string root)
		{
			return new DirectoryPackRead(root);
		}
	}


}
