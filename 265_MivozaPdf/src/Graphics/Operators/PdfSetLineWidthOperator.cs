/*
 * Represents the line-width operator. The width is neither clamped nor validated, so zero or
 * negative values are written as given.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetLineWidthOperator : PdfContentStreamOperator
	{
		public PdfSetLineWidthOperator()
			: base(PdfContentStreamOperatorType.SetLineWidth)
		{

		}

		public PdfSetLineWidthOperator(Double w)
			: base(PdfContentStreamOperatorType.SetLineWidth)
		{
			this.w = w;
		}

		public Double W
		{
			get
			{
				return w;
			}
			set
			{
				w = value;
			}
		}

		Double w;

		internal override void Write(Stream os)
		{
			BookmarkHelper.WriteNumbers(os, new Double[] { w });
			base.Write(os);
		}
	}
}
