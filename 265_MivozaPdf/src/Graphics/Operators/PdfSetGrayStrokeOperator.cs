/*
 * Represents the gray stroke operator with one gray level. The G setter clamps it to 0..1, and the
 * constructor uses that setter, so 2 is stored as 1 and -1 as 0.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetGrayStrokeOperator : PdfContentStreamOperator
	{
		public PdfSetGrayStrokeOperator()
			: base(PdfContentStreamOperatorType.SetGrayStroke)
		{
		}

		public PdfSetGrayStrokeOperator(Double g)
			: base(PdfContentStreamOperatorType.SetGrayStroke)
		{
			this.G = g;
		}

		public Double G
		{
			get
			{
				return mG;
			}
			set
			{
				this.mG = value < 0.0d ? 0.0d : value > 1.0d ? 1.0d : value;
			}
		}

		Double mG;

		internal override void Write(Stream os)
		{
			// The level is written as a one-element number list, then the base output follows.
			BookmarkHelper.WriteNumbers(os, new Double[] { mG });
			base.Write(os);
		}
	}
}
