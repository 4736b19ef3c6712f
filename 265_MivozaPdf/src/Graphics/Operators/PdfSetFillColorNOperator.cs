/*
 * Represents a fill-colour operator that can carry numeric components, a pattern name, or both.
 * Write emits whichever are present, then the operator. Neither property validates its value, so
 * either one may be null at write time.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetFillColorNOperator : PdfContentStreamOperator
	{
		public PdfSetFillColorNOperator()
			: base(PdfContentStreamOperatorType.SetFillColorN)
		{

		}
		public PdfSetFillColorNOperator(Double[] colorComponents, PdfCosName patternID)
			: base(PdfContentStreamOperatorType.SetFillColorN)
		{
			this.components = colorComponents;
			this.patternID = patternID;
		}

		public Double[] ColorComponents
		{
			get
			{
				return components;
			}
			set
			{
				components = value;
			}
		}

		public PdfCosName PatternID
		{
			get
			{
				return patternID;
			}
			set
			{
				patternID = value;
			}
		}

		Double[] components;
		PdfCosName patternID;

		internal override void Write(Stream os)
		{
			if (components != null)
			{
				// A null component array is skipped rather than written as an empty list.
				BookmarkHelper.WriteNumbers(os, components);
			}

			// When both are set, the numbers come before the pattern name, which is the operand
			// order PDF uses for a pattern given with tint components.
			if (patternID != null)
			{
				BookmarkHelper.WriteText(os, patternID.Value);
				os.WriteByte((byte)' ');
			}
			
			
			base.Write(os);
		}
	}
}
