/*
 * Represents the line-cap operator. It holds a PdfLineCap value and writes it as an integer before
 * the operator.
 */
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetLineCapOperator : PdfContentStreamOperator
	{
		public PdfSetLineCapOperator() 
			: base(PdfContentStreamOperatorType.SetLineCap)
		{

		}

		public PdfSetLineCapOperator(PdfLineCap lineCap)
			: base(PdfContentStreamOperatorType.SetLineCap)
		{
			this.lineCap = lineCap;
		}

		public PdfLineCap LineCap
		{
			get
			{
				return lineCap;
			}
			set
			{
				lineCap = value;
			}
		}

		PdfLineCap lineCap;

		internal override void Write(Stream os)
		{
			// The enum is cast to its integer value and widened to long, so the number written is
			// whatever value the PdfLineCap member carries.
			BookmarkHelper.WriteIntegers(os, new long[] { (int)lineCap });
			base.Write(os);
		}
	}
}
