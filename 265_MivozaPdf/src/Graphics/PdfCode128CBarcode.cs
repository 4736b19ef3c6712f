/*
 * Encodes digit strings as Code 128C barcode symbols, where each symbol stands for a pair of
 * digits. Initialize fills symbolPatterns with one entry for each pair value from 0 to 99, plus a
 * few marker characters, and each entry holds a check value and a width sequence. GetDataToEncode
 * turns the input into one char per pair and pads an odd digit count with a zero.
 * GetCheckSumSymbols runs the string from GetDataForChecksum through that same conversion, then
 * sums the weighted check values. GetCheckSumSymbols looks every symbol up in symbolPatterns, so
 * Initialize must have run before it.
 */
using System;
using System.Text;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents Code 128C barcode visual element.
	/// </summary>
	public class PdfCode128CBarcode : PdfCode128Barcode
	{
		/// <summary>
		/// Marker characters used as symbolPatterns keys. Initialize gives codeASymbol the check
		/// value 101 and codeBSymbol the check value 100, and neither character is listed in
		/// allowedSymbols.
		/// </summary>
		internal const char codeASymbol = 'ú';
		internal const char codeBSymbol = 'û';

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PdfCode128CBarcode()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="data">Barcode source data.</param>
		public PdfCode128CBarcode(string data)
			: base(data)
		{
		}

		/// <override></override>
		protected override void Initialize()
		{
			// Runs first, so the start symbol, allowed symbols and patterns assigned below are set
			// after the shared setup and are not overwritten by it.
			base.Initialize();

			// The start symbol's check value is 105 in the table below, and GetCheckSumSymbols
			// uses it as the starting value of its sum.
			startSymbol = 'þ';

			// Digits and 'ð' are the listed characters. GetDataToEncode pairs the digits and
			// passes each 'ð' through as a symbol of its own.
			allowedSymbols = "0123456789ð";

			// Keys (char)0 to (char)99 are the pair values that GetDataToEncode produces, so "07"
			// maps to key (char)7. Each of these entries has a check value equal to its key and a
			// six-element width sequence.
			symbolPatterns[(char)0] = new RegistrySettings((char)0, 0, new byte[] { 2, 1, 2, 2, 2, 2 });
			symbolPatterns[(char)1] = new RegistrySettings((char)1, 1, new byte[] { 2, 2, 2, 1, 2, 2 });
			symbolPatterns[(char)2] = new RegistrySettings((char)2, 2, new byte[] { 2, 2, 2, 2, 2, 1 });
			symbolPatterns[(char)3] = new RegistrySettings((char)3, 3, new byte[] { 1, 2, 1, 2, 2, 3 });
			symbolPatterns[(char)4] = new RegistrySettings((char)4, 4, new byte[] { 1, 2, 1, 3, 2, 2 });
			symbolPatterns[(char)5] = new RegistrySettings((char)5, 5, new byte[] { 1, 3, 1, 2, 2, 2 });
			symbolPatterns[(char)6] = new RegistrySettings((char)6, 6, new byte[] { 1, 2, 2, 2, 1, 3 });
			symbolPatterns[(char)7] = new RegistrySettings((char)7, 7, new byte[] { 1, 2, 2, 3, 1, 2 });
			symbolPatterns[(char)8] = new RegistrySettings((char)8, 8, new byte[] { 1, 3, 2, 2, 1, 2 });
			symbolPatterns[(char)9] = new RegistrySettings((char)9, 9, new byte[] { 2, 2, 1, 2, 1, 3 });
			symbolPatterns[(char)10] = new RegistrySettings((char)10, 10, new byte[] { 2, 2, 1, 3, 1, 2 });
			symbolPatterns[(char)11] = new RegistrySettings((char)11, 11, new byte[] { 2, 3, 1, 2, 1, 2 });
			symbolPatterns[(char)12] = new RegistrySettings((char)12, 12, new byte[] { 1, 1, 2, 2, 3, 2 });
			symbolPatterns[(char)13] = new RegistrySettings((char)13, 13, new byte[] { 1, 2, 2, 1, 3, 2 });
			symbolPatterns[(char)14] = new RegistrySettings((char)14, 14, new byte[] { 1, 2, 2, 2, 3, 1 });
			symbolPatterns[(char)15] = new RegistrySettings((char)15, 15, new byte[] { 1, 1, 3, 2, 2, 2 });
			symbolPatterns[(char)16] = new RegistrySettings((char)16, 16, new byte[] { 1, 2, 3, 1, 2, 2 });
			symbolPatterns[(char)17] = new RegistrySettings((char)17, 17, new byte[] { 1, 2, 3, 2, 2, 1 });
			symbolPatterns[(char)18] = new RegistrySettings((char)18, 18, new byte[] { 2, 2, 3, 2, 1, 1 });
			symbolPatterns[(char)19] = new RegistrySettings((char)19, 19, new byte[] { 2, 2, 1, 1, 3, 2 });
			symbolPatterns[(char)20] = new RegistrySettings((char)20, 20, new byte[] { 2, 2, 1, 2, 3, 1 });
			symbolPatterns[(char)21] = new RegistrySettings((char)21, 21, new byte[] { 2, 1, 3, 2, 1, 2 });
			symbolPatterns[(char)22] = new RegistrySettings((char)22, 22, new byte[] { 2, 2, 3, 1, 1, 2 });
			symbolPatterns[(char)23] = new RegistrySettings((char)23, 23, new byte[] { 3, 1, 2, 1, 3, 1 });
			symbolPatterns[(char)24] = new RegistrySettings((char)24, 24, new byte[] { 3, 1, 1, 2, 2, 2 });
			symbolPatterns[(char)25] = new RegistrySettings((char)25, 25, new byte[] { 3, 2, 1, 1, 2, 2 });
			symbolPatterns[(char)26] = new RegistrySettings((char)26, 26, new byte[] { 3, 2, 1, 2, 2, 1 });
			symbolPatterns[(char)27] = new RegistrySettings((char)27, 27, new byte[] { 3, 1, 2, 2, 1, 2 });
			symbolPatterns[(char)28] = new RegistrySettings((char)28, 28, new byte[] { 3, 2, 2, 1, 1, 2 });
			symbolPatterns[(char)29] = new RegistrySettings((char)29, 29, new byte[] { 3, 2, 2, 2, 1, 1 });
			symbolPatterns[(char)30] = new RegistrySettings((char)30, 30, new byte[] { 2, 1, 2, 1, 2, 3 });
			symbolPatterns[(char)31] = new RegistrySettings((char)31, 31, new byte[] { 2, 1, 2, 3, 2, 1 });
			symbolPatterns[(char)32] = new RegistrySettings((char)32, 32, new byte[] { 2, 3, 2, 1, 2, 1 });
			symbolPatterns[(char)33] = new RegistrySettings((char)33, 33, new byte[] { 1, 1, 1, 3, 2, 3 });
			symbolPatterns[(char)34] = new RegistrySettings((char)34, 34, new byte[] { 1, 3, 1, 1, 2, 3 });
			symbolPatterns[(char)35] = new RegistrySettings((char)35, 35, new byte[] { 1, 3, 1, 3, 2, 1 });
			symbolPatterns[(char)36] = new RegistrySettings((char)36, 36, new byte[] { 1, 1, 2, 3, 1, 3 });
			symbolPatterns[(char)37] = new RegistrySettings((char)37, 37, new byte[] { 1, 3, 2, 1, 1, 3 });
			symbolPatterns[(char)38] = new RegistrySettings((char)38, 38, new byte[] { 1, 3, 2, 3, 1, 1 });
			symbolPatterns[(char)39] = new RegistrySettings((char)39, 39, new byte[] { 2, 1, 1, 3, 1, 3 });
			symbolPatterns[(char)40] = new RegistrySettings((char)40, 40, new byte[] { 2, 3, 1, 1, 1, 3 });
			symbolPatterns[(char)41] = new RegistrySettings((char)41, 41, new byte[] { 2, 3, 1, 3, 1, 1 });
			symbolPatterns[(char)42] = new RegistrySettings((char)42, 42, new byte[] { 1, 1, 2, 1, 3, 3 });
			symbolPatterns[(char)43] = new RegistrySettings((char)43, 43, new byte[] { 1, 1, 2, 3, 3, 1 });
			symbolPatterns[(char)44] = new RegistrySettings((char)44, 44, new byte[] { 1, 3, 2, 1, 3, 1 });
			symbolPatterns[(char)45] = new RegistrySettings((char)45, 45, new byte[] { 1, 1, 3, 1, 2, 3 });
			symbolPatterns[(char)46] = new RegistrySettings((char)46, 46, new byte[] { 1, 1, 3, 3, 2, 1 });
			symbolPatterns[(char)47] = new RegistrySettings((char)47, 47, new byte[] { 1, 3, 3, 1, 2, 1 });
			symbolPatterns[(char)48] = new RegistrySettings((char)48, 48, new byte[] { 3, 1, 3, 1, 2, 1 });
			symbolPatterns[(char)49] = new RegistrySettings((char)49, 49, new byte[] { 2, 1, 1, 3, 3, 1 });
			symbolPatterns[(char)50] = new RegistrySettings((char)50, 50, new byte[] { 2, 3, 1, 1, 3, 1 });
			symbolPatterns[(char)51] = new RegistrySettings((char)51, 51, new byte[] { 2, 1, 3, 1, 1, 3 });
			symbolPatterns[(char)52] = new RegistrySettings((char)52, 52, new byte[] { 2, 1, 3, 3, 1, 1 });
			symbolPatterns[(char)53] = new RegistrySettings((char)53, 53, new byte[] { 2, 1, 3, 1, 3, 1 });
			symbolPatterns[(char)54] = new RegistrySettings((char)54, 54, new byte[] { 3, 1, 1, 1, 2, 3 });
			symbolPatterns[(char)55] = new RegistrySettings((char)55, 55, new byte[] { 3, 1, 1, 3, 2, 1 });
			symbolPatterns[(char)56] = new RegistrySettings((char)56, 56, new byte[] { 3, 3, 1, 1, 2, 1 });
			symbolPatterns[(char)57] = new RegistrySettings((char)57, 57, new byte[] { 3, 1, 2, 1, 1, 3 });
			symbolPatterns[(char)58] = new RegistrySettings((char)58, 58, new byte[] { 3, 1, 2, 3, 1, 1 });
			symbolPatterns[(char)59] = new RegistrySettings((char)59, 59, new byte[] { 3, 3, 2, 1, 1, 1 });
			symbolPatterns[(char)60] = new RegistrySettings((char)60, 60, new byte[] { 3, 1, 4, 1, 1, 1 });
			symbolPatterns[(char)61] = new RegistrySettings((char)61, 61, new byte[] { 2, 2, 1, 4, 1, 1 });
			symbolPatterns[(char)62] = new RegistrySettings((char)62, 62, new byte[] { 4, 3, 1, 1, 1, 1 });
			symbolPatterns[(char)63] = new RegistrySettings((char)63, 63, new byte[] { 1, 1, 1, 2, 2, 4 });
			symbolPatterns[(char)64] = new RegistrySettings((char)64, 64, new byte[] { 1, 1, 1, 4, 2, 2 });
			symbolPatterns[(char)65] = new RegistrySettings((char)65, 65, new byte[] { 1, 2, 1, 1, 2, 4 });
			symbolPatterns[(char)66] = new RegistrySettings((char)66, 66, new byte[] { 1, 2, 1, 4, 2, 1 });
			symbolPatterns[(char)67] = new RegistrySettings((char)67, 67, new byte[] { 1, 4, 1, 1, 2, 2 });
			symbolPatterns[(char)68] = new RegistrySettings((char)68, 68, new byte[] { 1, 4, 1, 2, 2, 1 });
			symbolPatterns[(char)69] = new RegistrySettings((char)69, 69, new byte[] { 1, 1, 2, 2, 1, 4 });
			symbolPatterns[(char)70] = new RegistrySettings((char)70, 70, new byte[] { 1, 1, 2, 4, 1, 2 });
			symbolPatterns[(char)71] = new RegistrySettings((char)71, 71, new byte[] { 1, 2, 2, 1, 1, 4 });
			symbolPatterns[(char)72] = new RegistrySettings((char)72, 72, new byte[] { 1, 2, 2, 4, 1, 1 });
			symbolPatterns[(char)73] = new RegistrySettings((char)73, 73, new byte[] { 1, 4, 2, 1, 1, 2 });
			symbolPatterns[(char)74] = new RegistrySettings((char)74, 74, new byte[] { 1, 4, 2, 2, 1, 1 });
			symbolPatterns[(char)75] = new RegistrySettings((char)75, 75, new byte[] { 2, 4, 1, 2, 1, 1 });
			symbolPatterns[(char)76] = new RegistrySettings((char)76, 76, new byte[] { 2, 2, 1, 1, 1, 4 });
			symbolPatterns[(char)77] = new RegistrySettings((char)77, 77, new byte[] { 4, 1, 3, 1, 1, 1 });
			symbolPatterns[(char)78] = new RegistrySettings((char)78, 78, new byte[] { 2, 4, 1, 1, 1, 2 });
			symbolPatterns[(char)79] = new RegistrySettings((char)79, 79, new byte[] { 1, 3, 4, 1, 1, 1 });
			symbolPatterns[(char)80] = new RegistrySettings((char)80, 80, new byte[] { 1, 1, 1, 2, 4, 2 });
			symbolPatterns[(char)81] = new RegistrySettings((char)81, 81, new byte[] { 1, 2, 1, 1, 4, 2 });
			symbolPatterns[(char)82] = new RegistrySettings((char)82, 82, new byte[] { 1, 2, 1, 2, 4, 1 });
			symbolPatterns[(char)83] = new RegistrySettings((char)83, 83, new byte[] { 1, 1, 4, 2, 1, 2 });
			symbolPatterns[(char)84] = new RegistrySettings((char)84, 84, new byte[] { 1, 2, 4, 1, 1, 2 });
			symbolPatterns[(char)85] = new RegistrySettings((char)85, 85, new byte[] { 1, 2, 4, 2, 1, 1 });
			symbolPatterns[(char)86] = new RegistrySettings((char)86, 86, new byte[] { 4, 1, 1, 2, 1, 2 });
			symbolPatterns[(char)87] = new RegistrySettings((char)87, 87, new byte[] { 4, 2, 1, 1, 1, 2 });
			symbolPatterns[(char)88] = new RegistrySettings((char)88, 88, new byte[] { 4, 2, 1, 2, 1, 1 });
			symbolPatterns[(char)89] = new RegistrySettings((char)89, 89, new byte[] { 2, 1, 2, 1, 4, 1 });
			symbolPatterns[(char)90] = new RegistrySettings((char)90, 90, new byte[] { 2, 1, 4, 1, 2, 1 });
			symbolPatterns[(char)91] = new RegistrySettings((char)91, 91, new byte[] { 4, 1, 2, 1, 2, 1 });
			symbolPatterns[(char)92] = new RegistrySettings((char)92, 92, new byte[] { 1, 1, 1, 1, 4, 3 });
			symbolPatterns[(char)93] = new RegistrySettings((char)93, 93, new byte[] { 1, 1, 1, 3, 4, 1 });
			symbolPatterns[(char)94] = new RegistrySettings((char)94, 94, new byte[] { 1, 3, 1, 1, 4, 1 });
			symbolPatterns[(char)95] = new RegistrySettings((char)95, 95, new byte[] { 1, 1, 4, 1, 1, 3 });
			symbolPatterns[(char)96] = new RegistrySettings((char)96, 96, new byte[] { 1, 1, 4, 3, 1, 1 });
			symbolPatterns[(char)97] = new RegistrySettings((char)97, 97, new byte[] { 4, 1, 1, 1, 1, 3 });
			symbolPatterns[(char)98] = new RegistrySettings((char)98, 98, new byte[] { 4, 1, 1, 3, 1, 1 });
			symbolPatterns[(char)99] = new RegistrySettings((char)99, 99, new byte[] { 1, 1, 3, 1, 4, 1 });
			// 'ð' keeps its own character as key because GetDataToEncode copies it unchanged. In
			// the checksum it adds 102 times its position.
			symbolPatterns['ð'] = new RegistrySettings('ð', 102, new byte[] { 4, 1, 1, 1, 3, 1 });
			symbolPatterns[codeASymbol] = new RegistrySettings(codeASymbol, 101, new byte[] { 3, 1, 1, 1, 4, 1 });
			symbolPatterns[codeBSymbol] = new RegistrySettings(codeBSymbol, 100, new byte[] { 1, 1, 4, 1, 3, 1 });
			symbolPatterns['þ'] = new RegistrySettings('þ', 105, new byte[] { 2, 1, 1, 2, 3, 2 });
            // 'ÿ' is the only entry here with seven widths and a check value of -1.
            // GetDataToEncode emits only 'ð' or parsed digit pairs, so this entry never reaches
            // the checksum loop.
            symbolPatterns['ÿ'] = new RegistrySettings('ÿ', -1, new byte[] { 2, 3, 3, 1, 1, 1, 2 });
		}

		/// <override></override>
		protected internal override char[] GetCheckSumSymbols() 
		{
			// When enableCheckSum is off, the method returns null, meaning no checksum symbol;
			// otherwise it returns exactly one symbol.
			if (enableCheckSum)
			{
				RegistrySettings tpl = symbolPatterns[startSymbol];

				// The start symbol's value is counted once with weight 1, and the data positions
				// are weighted from 1 upward.
				int checkSumValue = tpl.CheckValue;

				// The checksum covers exactly the symbols that GetDataToEncode draws. For example,
				// "123" becomes "0123", giving the pairs 1 and 23.
				string dataForChecksum = GetDataToEncode(GetDataForChecksum());

				// Traced for "123": 105 + 1×1 + 23×2 = 152, and 152 % 103 = 49, so the symbol
				// whose value is 49 is returned.
				for (int i = 0; i < dataForChecksum.Length; i++)
				{
					tpl = symbolPatterns[dataForChecksum[i]];

					// A char with no table entry is skipped but still advances i, so the symbols
					// after it keep their positional weights.
					if (tpl != null)
					{
						checkSumValue += tpl.CheckValue * (i + 1);
					}
				}

				// For a non-negative sum the remainder lies in 0 to 102, and GetSymbolByValue maps
				// that value back to a character.
				checkSumValue = checkSumValue % 103;

				char symb = GetSymbolByValue(checkSumValue);

				return new char[] { symb };
			}

			return null;
		}

		/// <summary>
		/// Gets data used for checksum calculation.
		/// </summary>
		/// <returns>Data used for checksum calculation</returns>
		protected internal virtual string GetDataForChecksum() 
		{
			// Virtual, so a subclass can checksum a string other than data. Whatever it returns
			// still passes through GetDataToEncode before it is summed.
			return data;
		}

		/// <override></override>
		protected override string GetDataToEncode(string originalData)
		{
			// Builds the result with one char per symbol: either a 'ð' copied as is, or a char
			// whose code equals a two-digit pair.
			StringBuilder buff = new StringBuilder();

			string barData = originalData;

			// Data with an odd digit count gets a zero before its first digit because every symbol carries exactly two digits;
			// "5" is encoded as the pair "05".
			if (originalData.Replace("ð", "").Length % 2 == 1) 
			{
				// The zero goes before the first digit rather than at index 0, so a leading 'ð'
				// stays in front: "ð12345" becomes "ð012345".
				barData = barData.Insert(barData.IndexOfAny("0123456789".ToCharArray()), "0");
			}

			// Steps two chars at a time, one pair per symbol. For "ð012345" the loop yields 'ð',
			// then 1, 23 and 45.
			for (int i = 0; i < barData.Length; i += 2) 
			{
				if (barData[i] == 'ð')
				{
					buff.Append('ð');
					// Takes back half of the step of 2, so the loop resumes right after the single
					// 'ð' instead of skipping a digit.
					i--;
					continue;
				}

                // Two digits parse to a value from 0 to 99, and the cast gives the matching key
                // from (char)0 to (char)99 in symbolPatterns; "05" becomes (char)5.
                char charValue = (char)Int32.Parse(barData.Substring(i, 2));

				buff.Append(charValue);
			}

            return buff.ToString();
		}
	}
}
