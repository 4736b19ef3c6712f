/*
 * Holds a code-to-text table plus a per-code kind. Built from a base encoding, it copies that
 * encoding's text for codes 0–255 and marks each as kind 1. AddMapping and SetCodeKind can then
 * overwrite entries. ResolveOptions treats a code as resolved when its kind is 1, or when it has
 * another kind and text exists. ConnectProcess checks for kind 2. Only GetChars yields output; the
 * encode and decode overrides return null or 0.
 */
using System.Collections.Generic;

namespace Mivoza.Pdf.NETStandard
{
	internal class RegistryStream : NetworkEventArgs
	{
		private Dictionary<int, int> codeKinds;

		private Dictionary<int, string> codeTexts;

		internal bool IsEmpty => codeTexts.Count == 0;

		internal RegistryStream()
		{
			codeTexts = new Dictionary<int, string>();
			codeKinds = new Dictionary<int, int>();
		}

		internal RegistryStream(DeviceEditor baseEncoding)
			: this()
		{
			if (baseEncoding != null)
			{
				char[] array = null;
				for (int i = 0; i < 256; i++)
				{
					array = baseEncoding.GetChars(i);
					codeTexts[i] = new string(array);
					codeKinds[i] = 1;
				}
			}
		}

		internal bool ResolveOptions(int code)
		{
			bool result = false;
			if (codeKinds.ContainsKey(code))
			{
				if (codeKinds[code] == 1)
				{
					result = true;
				}
				else
				{
					// A code with a kind other than 1 counts only if text was stored for it, and a
					// code with text but no kind gives false.
					result = codeTexts.ContainsKey(code);
				}
			}

			return result;
		}

		internal bool ConnectProcess(int code)
		{
			bool result = false;
			if (codeKinds.ContainsKey(code))
			{
				if (codeKinds[code] == 2)
				{
					result = true;
				}
			}

			return result;
		}

		internal void SetCodeKind(int code, int kind)
		{
			codeKinds[code] = kind;
		}

		internal override void AddMapping(int code, string text)
		{
			codeTexts[code] = text;
		}

		internal override int GetCode(char character)
		{
			return -1;
		}

		internal override char[] GetChars(int code)
		{
			string text = "";
			if (codeTexts.ContainsKey(code))
			{
				text = codeTexts[code];
			}

			// A code 0 mapped to "\0", as a base encoding may supply, yields no characters rather
			// than a null char.
			if (code == 0 && text == "\0")
			{
				text = "";
			}

			return text.ToCharArray();
		}

		internal override byte[] Encode(string text)
		{
			return null;
		}

		internal override int Encode(string text, byte[] buffer, int offset)
		{
			return 0;
		}

		internal override string Decode(byte[] data, int offset, int count)
		{
			return null;
		}
	}
}
