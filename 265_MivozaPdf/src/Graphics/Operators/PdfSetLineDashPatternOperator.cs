/*
 * Represents the dash-pattern operator, which holds an array of dash lengths and a phase. Write
 * emits them as a bracketed array, then the phase, then the operator. Neither value is validated.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetLineDashPatternOperator : PdfContentStreamOperator
	{
		public PdfSetLineDashPatternOperator()
			: base(PdfContentStreamOperatorType.SetLineDashPattern)
		{

		}

		public PdfSetLineDashPatternOperator(Double[] dashArray, Double dashPhase)
			: base(PdfContentStreamOperatorType.SetLineDashPattern)
		{
			this.dashArray = dashArray;
			this.dashPhase = dashPhase;
		}

		public Double[] DashArray
		{
			get
			{
				return dashArray;
			}
			set
			{
				dashArray = value;
			}
		}

		public Double DashPhase
		{
			get
			{
				return dashPhase;
			}
			set
			{
				dashPhase = value;
			}
		}

		Double[] dashArray;
		Double dashPhase;

		internal override void Write(Stream os)
		{
			// The brackets are always written. A null array gives empty brackets, which PDF reads
			// as a solid line.
			os.WriteByte((byte)'[');
			if (dashArray != null)
			{
				BookmarkHelper.WriteNumbers(os, dashArray);
			}
			
			os.WriteByte((byte)']');
			// This space separates the closing bracket from the phase number.
			os.WriteByte((byte)' ');

			BookmarkHelper.WriteNumbers(os, new Double[] { dashPhase });
			base.Write(os);
		}
	}
}
