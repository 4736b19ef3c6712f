/*
 * Writes an array operand of numbers and strings, in brackets, followed by the operator keyword.
 * When Text is null, Write emits nothing at all, not even the brackets or the keyword.
 */
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;
using System;
using System.IO;

namespace Mivoza.Pdf.Graphics.Operators
{
	/// <exclude/>
	public class PdfShowText2Operator : PdfContentStreamOperator
	{
		PdfCosArray tArr;

		/// <exclude/>
		public PdfShowText2Operator()
			: base(PdfContentStreamOperatorType.ShowText2)
		{
		}

		/// <exclude/>
		public PdfShowText2Operator(PdfCosArray text)
			: base(PdfContentStreamOperatorType.ShowText2)
		{
			this.tArr = text;
		}

		public PdfCosArray Text
		{
			get
			{
				return tArr;
			}
			set
			{
				tArr = value;
			}
		}

		internal override void Write(Stream stream)
		{
			if (tArr != null)
			{
				stream.WriteByte((byte)'[');

				for (int i = 0; i < tArr.Length; i++)
				{
					// Each element's type picks its encoding: numbers go through WriteNumbers and
					// strings are written as literal strings. Elements of any other type are
					// skipped with no output, so an array of a string, a number and a name writes
					// only the first two.
					if (tArr[i].Type == PdfCosObjectType.Number)
					{
						NETStandard.BookmarkHelper.WriteNumbers(stream, (tArr[i] as PdfCosNumber).Value);
					}
					else if (tArr[i].Type == PdfCosObjectType.String)
					{
						// Raw BinaryValue bytes win over Value, which is encoded only when no
						// bytes are stored.
						PdfCosString s = tArr[i] as PdfCosString;

						// Raw bytes are used when present; otherwise Value is converted through
						// EncodeTextString.
						byte[] data = s.BinaryValue != null ? s.BinaryValue : BuilderAttribute.EncodeTextString(s.Value);

						s.WriteLiteralString(stream, data);
					}
				}

				stream.WriteByte((byte)']');
                base.Write(stream);
			}
		}
	}
}
