/*
 * Shares a 65536-byte buffer with a stream. filterSet is the cursor, userDataCollection is the
 * number of valid bytes, and GenerateAction writes those bytes to the stream and resets both.
 */
using System.IO;
namespace Mivoza.Pdf.NetStandard
{
	internal class SymbolTree
	{
		internal byte[] captionHandle;
		internal int lastColor;
		internal int filterSet;
		internal int userDataCollection;
		private Stream stream;
		internal SymbolTree(Stream stream)
		{
			this.stream = stream;
			lastColor = 65536;
			captionHandle = new byte[lastColor];
			filterSet = 0;
			userDataCollection = 0;
		}
		internal bool GenerateAction()
		{
			if (userDataCollection > 0)
			{
				stream.Write(captionHandle, 0, userDataCollection);
				userDataCollection = 0;
				filterSet = 0;
			}
			return true;
		}
	}
}
