/*
 * Extends BitmapManager so that a code can map to several characters. Single-character texts go to
 * the base mapping, other texts go to a dictionary, and GetChars checks that dictionary first.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.XPath;
using Mivoza.Pdf;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Encodings;

namespace Mivoza.Pdf.NETStandard
{
	internal class DriveTree : BitmapManager
	{
		private Dictionary<int, char[]> multiCharMappings;
		internal DriveTree() : base()
		{
			this.multiCharMappings = new Dictionary<int, char[]>();
		}
		/// <summary>
		/// Empty text is also stored in the dictionary, and a later mapping for the same code
		/// replaces an earlier one.
		/// </summary>
		internal override void AddMapping(int code, string text)
		{
			if (text.Length == 1)
			{
				base.AddMapping(code, text);
				return;
			}
			this.multiCharMappings[code] = text.ToCharArray();
		}
		internal override char[] GetChars(int code)
		{
			if (this.multiCharMappings.ContainsKey(code))
			{
				return this.multiCharMappings[code];
			}
			return base.GetChars(code);
		}
	}
}
