/*
 * Represents the line-join operator. It holds a PdfLineJoin value and writes it as an integer
 * before the operator.
 */
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;


namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetLineJoinOperator : PdfContentStreamOperator
	{
		public PdfSetLineJoinOperator() : base(PdfContentStreamOperatorType.SetLineJoin)
		{

		}

		public PdfSetLineJoinOperator(PdfLineJoin lineJoin)
			: base(PdfContentStreamOperatorType.SetLineJoin)
		{
			this.lineJoin = lineJoin;
		}

		public PdfLineJoin LineJoin
		{
			get
			{
				return lineJoin;
			}
			set
			{
				
				lineJoin = value;
			}
		}

		PdfLineJoin lineJoin;

		internal override void Write(Stream os)
		{
			
			// The enum is cast to int and then long, so the written number is the PdfLineJoin
			// member's underlying value.
			BookmarkHelper.WriteIntegers(os, new long[] { (int)lineJoin });
			
			base.Write(os);
		}
	}
}
