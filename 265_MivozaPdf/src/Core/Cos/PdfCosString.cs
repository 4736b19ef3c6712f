namespace Mivoza.Pdf.Core.Cos
{
	using System;
	using System.ComponentModel;
	using System.Linq;
	using Mivoza.Pdf.NETStandard;

	/// <summary>
	/// Represents string object.
	/// </summary>
	public class PdfCosString : PdfCosObject
	{
		/// <summary>
		/// String value.
		/// </summary>
		private string stringValue;

		/// <summary>
		/// Binary string value.
		/// </summary>
		private byte[] binaryValue;

		/// <summary>
		/// Creates new instance of <see cref="PdfCosString"/> class.
		/// </summary>
		public PdfCosString()
		{
			urlMap = PdfCosObjectType.String;
		}

		/// <summary>
		/// Creates new instance of <see cref="PdfCosString"/> class.
		/// </summary>
		/// <param name="value">String value.</param>
		public PdfCosString(string value)
			: this()
		{
			this.stringValue = value;
		}

		internal PdfCosString(byte[] value)
			: this()
		{
			this.binaryValue = value;
		}

		/// <summary>
		/// Gets or sets String value.
		/// </summary>
		public string Value
		{
			get
			{
				return this.stringValue;
			}

			set
			{
				this.stringValue = value;
				this.binaryValue = null;
				// Clears the binary form because DetachPlugin prefers binaryValue whenever it is
				// set. Without this, the new text would never be written.
				this.AttachPackage();
			}
		}

		/// <summary>
		/// Gets or sets binary string value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public byte[] BinaryValue
		{
			get
			{
				return this.binaryValue;
			}

			// Setting the binary form leaves stringValue as it was, so Value and ToString keep
			// returning the old text.
			internal set
			{
				this.binaryValue = value;
			}
		}

		/// <summary>
		/// Returns a String that represents the current object.
		/// </summary>
		/// <returns>String representation of cos string object.</returns>
		public override string ToString()
		{
			return this.stringValue;
		}

		internal override void Write(PdfWriteContext saveContext, long objectNumber)
		{
			// When both forms are set, the binary form wins.
			byte[] strArray = BuilderAttribute.EncodeTextString(this.stringValue);
			if (this.binaryValue != null)
			{
				strArray = this.binaryValue;
			}

			if (strArray != null)
			{
				// The bytes are transformed per object number before escaping, so escaping applies
				// to the transformed bytes.
				strArray = saveContext.OpenMemory.RebuildCondition(strArray, (int)objectNumber, 0);
			}

			this.WriteLiteralString(saveContext.DisconnectDomain, strArray);
		}

		internal void WriteLiteralString(System.IO.Stream stream, byte[] strBytes)
		{
			// Escapes the control bytes, the backslash and both parentheses, so unbalanced
			// parentheses cannot end the literal early. For example, the bytes a(b are written as
			// (a\(b).
			stream.WriteByte((byte)'(');
			if (strBytes != null)
			{
				for (int i = 0; i < strBytes.Length; i++)
				{
					if (strBytes[i] == 10)
					{
						stream.WriteByte((byte)'\\');
						stream.WriteByte((byte)'n');
						continue;
					}

					if (strBytes[i] == 13)
					{
						stream.WriteByte((byte)'\\');
						stream.WriteByte((byte)'r');
						continue;
					}

					if (strBytes[i] == 9)
					{
						stream.WriteByte((byte)'\\');
						stream.WriteByte((byte)'t');
						continue;
					}

					if (strBytes[i] == 8)
					{
						stream.WriteByte((byte)'\\');
						stream.WriteByte((byte)'b');
						continue;
					}

					if (strBytes[i] == 12)
					{
						stream.WriteByte((byte)'\\');
						stream.WriteByte((byte)'f');
						continue;
					}

					if (strBytes[i] == (byte)'\\')
					{
						stream.WriteByte((byte)'\\');
						stream.WriteByte((byte)'\\');
						continue;
					}

					if (strBytes[i] == (byte)'(')
					{
						stream.WriteByte((byte)'\\');
						stream.WriteByte((byte)'(');
						continue;
					}

					if (strBytes[i] == (byte)')')
					{
						stream.WriteByte((byte)'\\');
						stream.WriteByte((byte)')');
						continue;
					}

					stream.WriteByte(strBytes[i]);
				}
			}

			stream.WriteByte((byte)')');
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current <see cref="PdfCosString"/>.
		/// </summary>
		/// <param name="objectToMatch">The object to compare with the current <see cref="PdfCosString"/>.</param>
		/// <returns><b>true</b> if the specified object is equal to the current <see cref="PdfCosString"/>; otherwise, <b>false</b>.</returns>
		protected internal override bool IsLogicalMatch(PdfCosObject objectToMatch)
		{
			PdfCosString tmp = objectToMatch as PdfCosString;
			if (tmp == null)
			{
				return false;
			}

			// Both Value and the binary content are compared.
			return tmp.Value == this.Value
				&& (tmp.binaryValue == this.binaryValue
					|| (tmp.binaryValue != null && this.binaryValue != null && tmp.binaryValue.SequenceEqual(this.binaryValue)));
		}

		internal override PdfCosObject InsertCondition()
		{
			// The copy carries both the text form and a copy of any binaryValue.
			return new PdfCosString(this.stringValue) { binaryValue = this.binaryValue == null ? null : (byte[])this.binaryValue.Clone() };
		}
	}
}
