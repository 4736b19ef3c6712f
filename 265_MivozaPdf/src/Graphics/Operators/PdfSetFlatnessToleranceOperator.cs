/*
 * Represents the flatness-tolerance operator: a single number written before the operator.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetFlatnessToleranceOperator : PdfContentStreamOperator
	{
		public PdfSetFlatnessToleranceOperator()
			: base(PdfContentStreamOperatorType.SetFlatnessTolerance)
		{

		}
		public PdfSetFlatnessToleranceOperator(Double i)
			: base(PdfContentStreamOperatorType.SetFlatnessTolerance)
		{
			this.i = i;
		}

		public Double I
		{
			get
			{
				return i;
			}
			set
			{
				i = value < 0.0d ? 0.0d : value > 100.0d ? 100.0d : value;
			}
		}

		Double i;

		internal override void Write(Stream os)
		{
			BookmarkHelper.WriteNumbers(os, new Double[] { i });
			base.Write(os);
		}
	}
}
