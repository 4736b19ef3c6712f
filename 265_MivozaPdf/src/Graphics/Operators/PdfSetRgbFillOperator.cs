/*
 * Represents the RGB fill operator. It has three components, each clamped to 0..1 by its setter,
 * and writes them in R, G, B order before the operator.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetRgbFillOperator : PdfContentStreamOperator
	{
		public PdfSetRgbFillOperator()
			: base(PdfContentStreamOperatorType.SetRgbFill)
		{

		}

		/// <summary>
		/// Uses the setters, so the arguments are clamped too; for example (1.5, 0.5, -2) is stored
		/// as (1, 0.5, 0).
		/// </summary>
		public PdfSetRgbFillOperator(Double r, Double g, Double b)
			: base(PdfContentStreamOperatorType.SetRgbFill)
		{
			this.R = r;
			this.G = g;
			this.B = b;
		}

		public Double R
		{
			get
			{
				return mR;
			}
			set
			{
				this.mR = value < 0.0d ? 0.0d : value > 1.0d ? 1.0d : value;
			}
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

		public Double B
		{
			get
			{
				return mB;
			}
			set
			{
				this.mB = value < 0.0d ? 0.0d : value > 1.0d ? 1.0d : value;
			}
		}

		Double mR;
		Double mG;
		Double mB;

		internal override void Write(Stream os)
		{
			// All three values are always written, including zeros, so the operator always
			// receives three operands.
			BookmarkHelper.WriteNumbers(os, new Double[] { mR, mG, mB });
			base.Write(os);
		}
	}
}
