using System.IO;

namespace PackTool
{
	/// <summary>
	/// Text and data files of the resource pack (ResourcesPack), e.g. "Data/Config/Room.csv" is
	/// src/StreamingAssets/Data/Config/Room.csv of this build. A missing file gives null.
	/// </summary>
	public static class TextLoad
	{
		public static void Init()
		{
			ResourcesPack.Init();
		}

		/// <summary>
		/// The whole file read into memory.
		/// </summary>
		public static Stream GetText(string url)
		{
			Stream s = ResourcesPack.FindBaseStream(url);
			if (s == null)
			{
				return null;
			}
			MemoryStream ms = new MemoryStream();
			using (s)
			{
				s.CopyTo(ms);
			}
			ms.Position = 0;
			return ms;
		}

		/// <summary>
		/// The file as a stream read from the pack (the caller closes it).
		/// </summary>
		public static Stream GetStream(string url)
		{
			return ResourcesPack.FindBaseStream(url);
		}
	}
}
