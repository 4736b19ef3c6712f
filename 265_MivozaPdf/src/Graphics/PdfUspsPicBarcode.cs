using System;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents a USPS PIC barcode which can be written to a PDF file.
	/// </summary>
	public class PdfUspsPicBarcode : PdfCode128CBarcode
	{
		/// <summary>
		/// Initializes a new instance of the PdfUspsPicBarcode class.
		/// </summary>
		public PdfUspsPicBarcode() { }

		/// <summary>
		/// Initializes a new instance of the PdfUspsPicBarcode class with specified data.
		/// </summary>
		/// <param name="data">Represents data</param>
		public PdfUspsPicBarcode(string data) : base(data) { }

		/// <summary>
		/// Performs factory initialization.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			allowedSymbols = "0123456789";
			// Twenty-one or twenty-nine digits are accepted; the appended check digit makes 22 or
			// 30.
			requiredLength = new [] { 21, 29 };
			showCheckSum = true;
			enableCheckSum = true;
		}

		/// <summary>
		/// Returns text representation of barCode.
		/// </summary>
		/// <returns>Text representation of barCode.</returns>
		protected override string GetBarcodeText()
		{
			string textData = GetDataForChecksum();
			
			// Data starting with "91", or twenty-two characters long, is grouped in fours; other data
			// uses a three digit first group, then five, then fours.
			if (textData.StartsWith("91") || textData.Length == 22)
			{
				return textData.Substring(0, 4) + " " + textData.Substring(4, 4) + " " + textData.Substring(8, 4) + " " + textData.Substring(12, 4) + " " + textData.Substring(16, 4) + " " + textData.Substring(20);
			}
			else
			{
				return textData.Substring(0, 3) + " " + textData.Substring(3, 5) + " " + textData.Substring(8, 4) + " " + textData.Substring(12, 4) + " " + textData.Substring(16, 4) + " " + textData.Substring(20, 4) + " " + textData.Substring(24, 4) + " " + textData.Substring(28);
			}
		}

		internal protected override string GetDataForChecksum()
		{
			string dataToEncode = data;
			
			// remove leading [420] and ZIP code (if present) for checksum calculation
			if (dataToEncode.StartsWith("420"))
			{
				// Eight characters are skipped: "420" plus a five digit ZIP code.
				dataToEncode = dataToEncode.Substring(8);
			}

			// 'digits in the even numbered positions are multiplied by 3 and those in odd numbered positions are multiplied by 1.'
			int odd = 0;
			int even = 0;

			for (int i = 0; i < dataToEncode.Length; i++)
			{
				if (i % 2 == 0)
				{
					// Index 0 is the first position counted from the left, so weights run 3, 1, 3,
					// 1 from the start.
					even += (3 * (dataToEncode[i] - '0'));
				}
				else
				{
					odd += (dataToEncode[i] - '0');
				}
			}

			// "The sum is divided by 10 and the remainder*, or modulo, is subtracted from 10. The resulting number is the check digit."
			int sum = (odd + even) % 10;

			// The outer modulo turns a remainder of 0 into check digit 0 instead of 10.
			sum = (10 - sum) % 10;

			// The check digit is appended to the full data, including any "420" prefix and ZIP
			// code.
			return data + (char)(sum + '0');
		}

		/// <summary>
		/// Returns barcode symbols that will be encoded into barCode bars.
		/// </summary>
		/// <returns>Barcode symbols that will be encoded into barCode bars.</returns>
		protected override string GetBarcodeSymbols()
		{
			string startBarcodeText = startSymbol != '\0' && showStartStopCharacters ? new string(startSymbol, 1) : "";
			string endBarcodeText = stopSymbol != '\0' && showStartStopCharacters ? new string(stopSymbol, 1) : "";

			// This character marks the start FNC code and is placed before the encoded data.
			string startFncCharacterText = new string('ð', 1);

			// get the checksum characters
			char[] checkSumSymbols = GetCheckSumSymbols();
			string barCode = GetDataForChecksum();

			barCode = startBarcodeText + startFncCharacterText + GetDataToEncode(barCode) + checkSumSymbols[0] + endBarcodeText;

			return barCode;
		}
	}
}
