/*
 * Writes one string operand and then the operator keyword; a null Text produces no output at all.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;
using System.IO;

namespace Mivoza.Pdf.Graphics.Operators
{
	/// <exclude/>
	public class PdfShowTextOperator : PdfContentStreamOperator
	{
		PdfCosString encodedContent;

		/// <exclude/>
		public PdfShowTextOperator()
			: base(PdfContentStreamOperatorType.ShowText)
		{
		}

		/// <exclude/>
		public PdfShowTextOperator(PdfCosString text)
			: base(PdfContentStreamOperatorType.ShowText)
		{
			this.encodedContent = text;
		}

		public PdfCosString Text
		{
			get
			{
				return encodedContent;
			}
			set
			{
				encodedContent = value;
			}
		}

		internal override void Write(Stream stream)
		{
			if (encodedContent != null)
			{
				// Raw bytes in BinaryValue win over Value; otherwise Value passes through
				// EncodeTextString, and WriteLiteralString then writes the result.
				byte[] data = encodedContent.BinaryValue != null ? encodedContent.BinaryValue : BuilderAttribute.EncodeTextString(encodedContent.Value);

				encodedContent.WriteLiteralString(stream, data);

				base.Write(stream);
			}
		}
	}
}
