/*
 * Stores a curve's first control point (x1, y1) and its endpoint (x3, y3), and writes the four as
 * numbers before the operator keyword. No second control point is stored, because in the PDF y
 * form the endpoint doubles as that point.
 */
using System.IO;

namespace Mivoza.Pdf.Graphics.Operators
{
	/// <exclude/>
	public class PdfYCurveToOperator : PdfContentStreamOperator
	{
		double x1;
		double y1;
		double x3;
		double y3;

		/// <exclude/>
		public PdfYCurveToOperator()
			: base(PdfContentStreamOperatorType.YCurveTo)
		{
		}

		/// <exclude/>
		public PdfYCurveToOperator(double x1, double y1, double x3, double y3)
			: base(PdfContentStreamOperatorType.YCurveTo)
		{
			this.x1 = x1;
			this.y1 = y1;
			this.x3 = x3;
			this.y3 = y3;
		}

		public double X1
		{
			get
			{
				return x1;
			}
			set
			{
				x1 = value;
			}
		}

		public double Y1
		{
			get
			{
				return y1;
			}
			set
			{
				y1 = value;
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
			// The operands are positional, so they are written in the order x1, y1, x3, y3; for
			// example, (10, 20, 30, 40) writes exactly 10, 20, 30, 40.
			NETStandard.BookmarkHelper.WriteNumbers(stream, x1, y1, x3, y3);
			base.Write(stream);
		}
	}
}
