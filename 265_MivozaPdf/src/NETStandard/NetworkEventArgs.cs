/*
 * An encoding that does nothing. Each override matches the base default: mapping is ignored,
 * GetCode gives -1, and encode and decode give null or 0. CanEncode is inherited and returns true.
 */
using System.Runtime.CompilerServices;
using System.Xml.XPath;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.NETStandard
{
	internal class NetworkEventArgs : PdfEncoding
	{
		public NetworkEventArgs()
		{
		}
		internal override void AddMapping(int code, string text)
		{
		}
		internal override int GetCode(char character)
		{
			return -1;
		}
		internal override char[] GetChars(int code)
		{
			return null;
		}
		internal override byte[] Encode(string text)
		{
			return null;
		}
		internal override int Encode(string text, byte[] buffer, int offset)
		{
			return 0;
		}
		internal override string Decode(byte[] bytes, int offset, int count)
		{
			return null;
		}
	}
}
