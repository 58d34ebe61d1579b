using System.IO;

namespace PackTool
{
	public static class Utility
	{
		/// <summary>
		/// Appends the rest of input to output; input is not closed.
		/// </summary>
		public static void CopyStream(Stream input, NetCore.BitStream output)
		{
			byte[] bytes = new byte[8192];
			int count;
			while ((count = input.Read(bytes, 0, bytes.Length)) > 0)
			{
				output.Write(bytes, 0, count);
			}
		}
	}
}
