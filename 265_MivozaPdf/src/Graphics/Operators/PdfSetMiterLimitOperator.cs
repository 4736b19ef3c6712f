/*
 * Represents the miter-limit operator: one number, stored without range checks and written before
 * the operator.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetMiterLimitOperator : PdfContentStreamOperator
	{
		public PdfSetMiterLimitOperator()
			: base(PdfContentStreamOperatorType.SetMiterLimit)
		{

		}

		public PdfSetMiterLimitOperator(Double m)
			: base(PdfContentStreamOperatorType.SetMiterLimit)
		{
			this.m = m;
		}

		public Double M
		{
			get
			{
				return m;
			}
			set
			{
				m = value;
			}
		}

		Double m;

		internal override void Write(Stream os)
		{
			BookmarkHelper.WriteNumbers(os, new Double[] { m });
			base.Write(os);
		}
	}
}
