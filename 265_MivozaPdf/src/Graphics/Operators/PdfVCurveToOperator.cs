/*
 * Stores a curve's second control point (x2, y2) and its endpoint (x3, y3), and writes the four as
 * numbers before the operator keyword. No first control point is stored, because in the PDF v form
 * the current point fills that role.
 */
using System.IO;

namespace Mivoza.Pdf.Graphics.Operators
{
	/// <exclude/>
	public class PdfVCurveToOperator : PdfContentStreamOperator
	{
		double x2;
		double y2;
		double x3;
		double y3;

		/// <exclude/>
		public PdfVCurveToOperator()
			: base(PdfContentStreamOperatorType.VCurveTo)
		{
		}

		/// <exclude/>
		public PdfVCurveToOperator(double x2, double y2, double x3, double y3)
			: base(PdfContentStreamOperatorType.VCurveTo)
		{
			this.x2 = x2;
			this.y2 = y2;
			this.x3 = x3;
			this.y3 = y3;
		}

		public double X2
		{
			get
			{
				return x2;
			}
			set
			{
				x2 = value;
			}
		}

		public double Y2
		{
			get
			{
				return y2;
			}
			set
			{
				y2 = value;
			}
		}

		public double X3
		{
			get
			{
				return x3;
			}
			set
			{
				x3 = value;
			}
		}

		public double Y3
		{
			get
			{
				return y3;
			}
			set
			{
				y3 = value;
			}
		}

		internal override void Write(Stream stream)
		{
			// The operands are positional, so they are written in the order x2, y2, x3, y3; for
			// example, (10, 20, 30, 40) writes exactly 10, 20, 30, 40.
			NETStandard.BookmarkHelper.WriteNumbers(stream, x2, y2, x3, y3);
			base.Write(stream);
		}
	}
}
