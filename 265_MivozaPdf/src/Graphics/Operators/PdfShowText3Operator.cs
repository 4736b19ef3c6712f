/*
 * Writes a single string operand followed by the operator keyword; when Text is null, Write emits
 * neither the string nor the keyword.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;
using System.IO;

namespace Mivoza.Pdf.Graphics.Operators
{
	/// <exclude/>
	public class PdfShowText3Operator : PdfContentStreamOperator
	{
		PdfCosString tCos;

		/// <exclude/>
		public PdfShowText3Operator()
			: base(PdfContentStreamOperatorType.ShowText3)
		{
		}

		/// <exclude/>
		public PdfShowText3Operator(PdfCosString text)
			: base(PdfContentStreamOperatorType.ShowText3)
		{
			this.tCos = text;
		}

		public PdfCosString Text
		{
			get
			{
				return tCos;
			}
			set
			{
				tCos = value;
			}
		}

		internal override void Write(Stream stream)
		{
			if (tCos != null)
			{
				// BinaryValue takes priority; Value is passed through EncodeTextString only when
				// no raw bytes are stored.
				byte[] data = tCos.BinaryValue != null ? tCos.BinaryValue : BuilderAttribute.EncodeTextString(tCos.Value);

				tCos.WriteLiteralString(stream, data);

				base.Write(stream);
			}
		}
	}
}
