/*
 * A single-byte encoding built on two parallel tables: position i of nextColor holds the character
 * for byte optionsList[i], and lookups search them in either direction. Bytes or characters
 * missing from the tables fall back to identity, and characters above 255 encode as byte 32.
 * nextColor must be set before any lookup.
 */
using System;
using System.Xml.XPath;
using Mivoza.Pdf;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.NETStandard
{
	internal class DeviceEditor : PdfEncoding
	{
		protected string nextColor;
		protected byte[] optionsList;
		internal DeviceEditor()
		{
			this.optionsList = new byte[256];
		}
		/// <summary>
		/// code is truncated to a byte (0x141 becomes 0x41), and only the first matching position
		/// is replaced. Codes not in optionsList are ignored.
		/// </summary>
		internal override void AddMapping(int code, string text)
		{
			int index = Array.IndexOf<byte>(this.optionsList, (byte)code);
			if (index != -1)
			{
				string before = this.nextColor.Substring(0, index);
				string after = this.nextColor.Substring(index + 1);
				this.nextColor = string.Concat(before, text, after);
			}
		}
		internal override int GetCode(char character)
		{
			int index = this.nextColor.IndexOf(character);
			return (index < 0 ? -1 : this.optionsList[index]);
		}
		/// <summary>
		/// An unknown code comes back as the code cast to a char.
		/// </summary>
		internal override char[] GetChars(int code)
		{
			int index = Array.IndexOf<byte>(this.optionsList, (byte)code);
			return new char[] { (index < 0 ? (char)code : this.nextColor[index]) };
		}
		internal override byte[] Encode(string text)
		{
			if (text == null)
			{
				return null;
			}
			byte[] bytes = new byte[text.Length];
			for (int i = 0; i < text.Length; i++)
			{
				int index = this.nextColor.IndexOf(text[i]);
				bytes[i] = (index < 0 ? (text[i] > 255 ? (byte)32 : (byte)text[i]) : this.optionsList[index]);
			}
			return bytes;
		}
		/// <summary>
		/// With text of length 10, a buffer of length 8 and offset 5, it writes 3 bytes and returns
		/// 3.
		/// </summary>
		internal override int Encode(string text, byte[] buffer, int offset)
		{
			if (string.IsNullOrEmpty(text))
			{
				return 0;
			}
			// Length is capped by the room left in the buffer after offset.
			int count = Math.Min(text.Length, buffer.Length - offset);
			for (int i = 0; i < count; i++)
			{
				int index = this.nextColor.IndexOf(text[i]);
				buffer[offset + i] = (index < 0 ? (text[i] > 255 ? (byte)32 : (byte)text[i]) : this.optionsList[index]);
			}
			return count;
		}
		/// <summary>
		/// Decodes bytes[offset] through bytes[offset + count - 1]; bytes with no entry become the
		/// char of the same value.
		/// </summary>
		internal override string Decode(byte[] bytes, int offset, int count)
		{
			if (bytes == null)
			{
				return null;
			}
			char[] chars = new char[count];
			for (int i = offset; i < offset + count; i++)
			{
				int index = Array.IndexOf<byte>(this.optionsList, bytes[i]);
				chars[i - offset] = (index < 0 ? (char)bytes[i] : this.nextColor[index]);
			}
			return new string(chars);
		}
		/// <summary>
		/// Stricter than Encode: any character absent from nextColor gives false, although Encode
		/// would still write a fallback byte. Null text gives true.
		/// </summary>
		internal override bool CanEncode(string text)
		{
			if (text != null)
			{
				for (int i = 0; i < text.Length; i++)
				{
					if (this.nextColor.IndexOf(text[i]) == -1)
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
