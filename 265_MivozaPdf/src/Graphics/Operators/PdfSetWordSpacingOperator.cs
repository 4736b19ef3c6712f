/*
 * Holds one word-spacing value and writes it as a number ahead of the operator keyword; there is
 * no range check, so negative spacing is written as given.
 */
using System.IO;

namespace Mivoza.Pdf.Graphics.Operators
{
	/// <exclude/>
	public class PdfSetWordSpacingOperator : PdfContentStreamOperator
	{
		double wordSpacing;

		/// <exclude/>
		public PdfSetWordSpacingOperator()
			: base(PdfContentStreamOperatorType.SetWordSpacing)
		{
		}

		/// <exclude/>
		public PdfSetWordSpacingOperator(double wordSpacing)
			: base(PdfContentStreamOperatorType.SetWordSpacing)
		{
			this.wordSpacing = wordSpacing;
		}

		/// <summary>
		/// The setter stores any double unchanged; with the parameterless constructor, Write emits
		/// 0 unless this is set.
		/// </summary>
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

		/// <summary>
		/// The single word-spacing operand is written before base.Write is called.
		/// </summary>
		internal override void Write(Stream stream)
		{
			NETStandard.BookmarkHelper.WriteNumbers(stream, this.wordSpacing);
			base.Write(stream);
		}
	}
}
