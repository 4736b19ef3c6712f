/*
 * Represents the operator that sets a CMYK fill colour. It holds four components, each clamped to
 * 0..1, and writes them as four numbers ahead of the operator when the content stream is
 * serialized.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetCmykFillOperator : PdfContentStreamOperator
	{
		public PdfSetCmykFillOperator()
			: base(PdfContentStreamOperatorType.SetCmykFill)
		{
		}

		/// <summary>
		/// Assigns through the properties rather than the fields, so the arguments are clamped as
		/// well; for example (1.2, -0.5, 0.3, 0) is stored as (1, 0, 0.3, 0).
		/// </summary>
		public PdfSetCmykFillOperator(Double c, Double m, Double y, Double k)
			: base(PdfContentStreamOperatorType.SetCmykFill)
		{
			this.C = c;
			this.M = m;
			this.Y = y;
			this.K = k;
		}

		public Double C
		{
			get
			{
				return mC;
			}
			set
			{
				this.mC = value < 0.0d ? 0.0d : value > 1.0d ? 1.0d : value;
			}
		}
		public Double M
		{
			get
			{
				return mM;
			}
			set
			{
				this.mM = value < 0.0d ? 0.0d : value > 1.0d ? 1.0d : value;
			}
		}
		public Double Y
		{
			get
			{
				return mY;
			}
			set
			{
				this.mY = value < 0.0d ? 0.0d : value > 1.0d ? 1.0d : value;
			}
		}
		public Double K
		{
			get
			{
				return mK;
			}
			set
			{
				this.mK = value < 0.0d ? 0.0d : value > 1.0d ? 1.0d : value;
			}
		}

		Double mC;
		Double mM;
		Double mY;
		Double mK;

		internal override void Write(Stream os)
		{
			// Writes the operands in C, M, Y, K order before the base output, because PDF operands
			// precede their operator.
			BookmarkHelper.WriteNumbers(os, new Double[] { mC, mM, mY, mK });
			base.Write(os);
		}
	}
}
