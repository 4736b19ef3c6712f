/*
 * Writes word spacing, character spacing and a string, in that order, and then the operator
 * keyword. When Text is null, nothing is written, including the two spacing numbers, so spacing
 * values set without a string leave no trace in the output.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;
using System.IO;

namespace Mivoza.Pdf.Graphics.Operators
{
	/// <exclude/>
	public class PdfShowText4Operator : PdfContentStreamOperator
	{
		PdfCosString tCos;
		double wordSpacing;
		double characterSpacing;

		/// <exclude/>
		public PdfShowText4Operator()
			: base(PdfContentStreamOperatorType.ShowText4)
		{
		}

		/// <exclude/>
		public PdfShowText4Operator(PdfCosString text, double wordSpacing, double characterSpacing)
			: base(PdfContentStreamOperatorType.ShowText4)
		{
			this.tCos = text;
			this.wordSpacing = wordSpacing;
			this.characterSpacing = characterSpacing;
		}

		public PdfCosString Text
		{
			get
			{
				return tCos;
			}
			set
			{
				tCos = value;
			}
		}

		public double WordSpacing
		{
			get
			{
				return wordSpacing;
			}
			set
			{
				wordSpacing = value;
			}
		}

		public double CharacterSpacing
		{
			get
			{
				return characterSpacing;
			}
			set
			{
				characterSpacing = value;
			}
		}

		internal override void Write(Stream stream)
		{
			if (tCos != null)
			{
				// Both numbers must come before the string because operands are positional. For
				// example, (s, 2, 0.5) writes 2, then 0.5, then s as a literal string, then the
				// keyword.
				NETStandard.BookmarkHelper.WriteNumbers(stream, wordSpacing, characterSpacing);

				byte[] data = tCos.BinaryValue != null ? tCos.BinaryValue : BuilderAttribute.EncodeTextString(tCos.Value);

				tCos.WriteLiteralString(stream, data);

				base.Write(stream);
			}
		}
	}
}
