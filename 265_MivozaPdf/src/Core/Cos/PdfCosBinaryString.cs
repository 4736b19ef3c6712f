/*
 * Holds raw bytes as a PDF string that is shown and written in hexadecimal form, with encryption
 * applied only when writing.
 */
using System.Globalization;
using System.Text;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Core.Cos
{
	public class PdfCosBinaryString : PdfCosObject
	{
		private byte[] value;

		public PdfCosBinaryString()
		{
			type = PdfCosObjectType.String;
		}

		public PdfCosBinaryString(byte[] value)
			: this()
		{
			this.value = value;
		}

		public byte[] Value
		{
            get { return value; }
            set { this.value = value; }
		}

		/// <summary>
		/// Two uppercase hex digits per byte inside angle brackets, e.g. bytes 0x0A 0xFF give
		/// &lt;0AFF&gt;; a null value gives &lt;&gt;.
		/// </summary>
		public override string ToString()
		{
			var sb = new StringBuilder();
			if (value != null)
			{
				for (int i = 0; i < value.Length; ++i)
				{
					sb.AppendFormat(CultureInfo.InvariantCulture, "{0:X02}", (object)value[i]);
				}
			}
			return "<" + sb.ToString() + ">";
		}

		/// <summary>
		/// The bytes pass through the security handler with objectNumber, then each byte is split
		/// into its high and low nibble, e.g. 0x3C writes '3' then 'C'.
		/// </summary>
		internal override void Write(PdfWriteContext context, long objectNumber)
		{
			const string HEX_STRING = "0123456789ABCDEF";
			int val = 0;

			byte[] buf = context.SecurityHandler.EncryptDecrypt(value, (int)objectNumber, 0);
			context.Stream.WriteByte((byte)'<');
			if (buf != null)
			{
				for (int i = 0; i < buf.Length; ++i)
				{
					val = (buf[i] >> 4) & 0xF;
					context.Stream.WriteByte((byte)HEX_STRING[val]);
					val = buf[i] & 0xF;
					context.Stream.WriteByte((byte)HEX_STRING[val]);
				}
			}
			context.Stream.WriteByte((byte)'>');
		}

		/// <summary>
		/// Always false, so two binary strings never count as a logical match, even with equal
		/// bytes.
		/// </summary>
		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			return false;
		}

		/// <summary>
		/// The copy refers to the same byte array as this object.
		/// </summary>
		internal override PdfCosObject InsertCondition()
		{
			return new PdfCosBinaryString(value);
		}
	}
}
