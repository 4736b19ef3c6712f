/*
 * Encodes Code 128 data that may move between code sets A, B and C. GetDataToEncode picks a
 * starting set from the first one or two characters, then walks the data, switching or shifting
 * sets as digit runs and set membership require. It stores each emitted symbol's pattern in this
 * instance's table under a fresh key from GetUniqueSymbol. It also sums the weighted checksum and
 * records the gap between the checksum's key and its value. GetCheckSumSymbols reruns
 * GetDataToEncode, rebuilds that sum from the stored check values and, in mixed mode, adds the
 * recorded gap to find the checksum entry.
 */
using System;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Graphics;

/// <summary>
/// Represents PDF document Code 128 barcode. Can be used to generate horizontal barcodes.
/// </summary>
public class PdfCode128Barcode : Pdf1DBarcode
{
	#region Fields

	/// <summary>
	/// Indicates whether the barcode switches between code sets A, B and C.
	/// </summary>
	protected bool isMixedBarcode;

	/// <summary>
	/// Offset between the checksum value and the key of its symbol.
	/// </summary>
	private int checksumSymbolOffset;

	#endregion Fields

	#region Constructors

	/// <summary>
	/// Creates new instance of the PdfCode128Barcode class.
	/// </summary>
	public PdfCode128Barcode()
	{
		// Sets ten units of quiet zone on each side. The mixed flag set next is the one the
		// single-set subclasses clear in their own constructors.
		this.QuietZones.Left = this.QuietZones.Right = 10;
		this.isMixedBarcode = true;
	}

	/// <summary>
	/// Creates new instance of the PdfCode128Barcode class.
	/// </summary>
	/// <param name="data">Barcode data.</param>
	public PdfCode128Barcode(string data) : this()
	{
		// Chaining to this() sets the quiet zones and the mixed flag before Data is assigned.
		this.Data = data;
	}

	#endregion Constructors

	#region Methods

	/// <summary>
	/// Initializes barcode. Sets allowed symbols, amount of checksym bytes and stop symbol.
	/// </summary>
	protected override void Initialize()
	{
		// 'ÿ' is the stop key in the set B table; GetDataToEncode later replaces stopSymbol with
		// set A's stop key.
		this.stopSymbol = 'ÿ';
		// Lists the 32 control characters 0x00 to 0x1F ahead of the same printable and special
		// characters that the set B subclass allows.
		this.allowedSymbols = "\x0000\x0001\x0002\x0003\x0004\x0005\x0006\x0007\x0008\x0009\x000A\x000B\x000C\x000D\x000E\x000F\x0010\x0011\x0012\x0013\x0014\x0015\x0016\x0017\x0018\x0019\x001A\x001B\x001C\x001D\x001E\x001F" + " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x007Fðñòóô";

		// A gap of zero draws consecutive symbol patterns with no extra space added between them.
		this.intercharacterGapSize = 0;

		// With this on, GetCheckSumSymbols returns one checksum symbol; with it off,
		// GetCheckSumSymbols returns null.
		this.enableCheckSum = true;
		this.showCheckSum = false;
	}

	/// <summary>
	/// Computes the checksum symbols.
	/// </summary>
	/// <returns>Check sum symbols.</returns>
	protected internal override char[] GetCheckSumSymbols()
	{
		if (this.enableCheckSum)
		{
			// GetDataToEncode rebuilds symbolPatterns and resets startSymbol, so it must run before
			// the start symbol's value is read below.
			string dataToEncode = this.GetDataToEncode(this.data);
			// The start symbol's check value seeds the sum, for example 104 for set B's 'ý'. The
			// start key must therefore be in symbolPatterns at this point.
			int checksum = this.symbolPatterns[this.startSymbol].CheckValue;

			for (int index = 0; index < dataToEncode.Length; index++)
			{
				// A key with no entry adds nothing, but the weight index+1 still advances past it,
				// so later symbols keep their position weights.
				if (this.symbolPatterns.ContainsKey(dataToEncode[index]))
				{
					checksum += this.symbolPatterns[dataToEncode[index]].CheckValue * (index + 1);
				}
			}

			// Reduces the sum to the range 0 to 102, the check values a checksum symbol can carry.
			checksum %= 103;

			char checksumChar = '\0';

			// In mixed mode the checksum key was chosen by GetUniqueSymbol. Value plus
			// checksumSymbolOffset gives that key only when this sum equals the one
			// GetDataToEncode computed; for example, checksum 5 with offset 256 gives key 261.
			if (this.isMixedBarcode)
			{
				checksumChar = (char)(checksum + this.checksumSymbolOffset);
			}
			else
			{
				// Single-set subclasses keep one key per check value in their own table, so a
				// lookup by value finds the checksum symbol directly.
				checksumChar = this.GetSymbolByValue(checksum);
			}

			return [checksumChar];
		}

		// Returns null, not an empty array, when checksums are disabled.
		return null;
	}

	/// <summary>
	/// Converts the original data into the symbols to encode.
	/// </summary>
	/// <param name="originalData">Original data.</param>
	/// <returns>Data to encode.</returns>
	protected override string GetDataToEncode(string originalData)
	{
		// Running weighted sum. Each branch below seeds it with 103, 104 or 105, depending on the
		// set it starts in, before adding symbols.
		int checksum = 0;

		RegistrySettings symbolEncodingInfo = null;

		// These single-set barcodes serve as source tables: every pattern copied into this
		// instance below comes from one of them.
		PdfCode128ABarcode code128ABarcode = new PdfCode128ABarcode();
		PdfCode128BBarcode code128BBarcode = new PdfCode128BBarcode();
		PdfCode128CBarcode code128CBarcode = new PdfCode128CBarcode();

		// The table is rebuilt from scratch on each call, so keys from an earlier Data value are
		// not carried into this encoding.
		this.symbolPatterns.Clear();

		// empty barcode

		if (string.IsNullOrEmpty(originalData))
		{
			// Empty or null data keeps set A's start and stop entries plus its '\0' entry and
			// returns no data symbols. checksumSymbolOffset is left as it was.
			this.startSymbol = code128ABarcode.StartSymbol;
			this.symbolPatterns[code128ABarcode.StartSymbol] = code128ABarcode.SymbolPatterns[code128ABarcode.StartSymbol];

			this.stopSymbol = code128ABarcode.StopSymbol;
			this.symbolPatterns[code128ABarcode.StopSymbol] = code128ABarcode.SymbolPatterns[code128ABarcode.StopSymbol];

			this.symbolPatterns['\0'] = code128ABarcode.SymbolPatterns['\0'];

			return "";
		}

		// single char

		if (originalData.Length == 1)
		{
			// A lone character goes through set A when that set allows it, otherwise through set
			// B. It is stored under its own key rather than a unique one, so the returned string
			// is the input itself.
			if (code128ABarcode.AllowedSymbols.IndexOf(originalData[0]) != -1)
			{
				checksum = 103;

				this.startSymbol = code128ABarcode.StartSymbol;
				this.symbolPatterns[code128ABarcode.StartSymbol] = code128ABarcode.SymbolPatterns[code128ABarcode.StartSymbol];

				this.stopSymbol = code128ABarcode.StopSymbol;
				this.symbolPatterns[code128ABarcode.StopSymbol] = code128ABarcode.SymbolPatterns[code128ABarcode.StopSymbol];

				this.symbolPatterns[originalData[0]] = code128ABarcode.SymbolPatterns[originalData[0]];

				symbolEncodingInfo = code128ABarcode.SymbolPatterns[originalData[0]];
				checksum += symbolEncodingInfo.CheckValue;
				checksum %= 103;

				char checksumSymbol1 = code128ABarcode.GetSymbolByValue(checksum);

				// GetUniqueSymbol picks a free key starting from the checksum value, so the
				// checksum entry cannot overwrite the start, stop or data entry. The offset lets
				// GetCheckSumSymbols recover that key.
				char checksumChar1 = this.GetUniqueSymbol((char)checksum);

				this.checksumSymbolOffset = checksumChar1 - checksum;

				this.symbolPatterns[checksumChar1] = code128ABarcode.SymbolPatterns[checksumSymbol1];

				return originalData;
			}
			else
			{
				// For a lone character the sum is the start value plus its check value times 1.
				// Through set B, a single 'a' gives 104 + 65 = 169, and 169 % 103 = 66.
				checksum = 104;

				this.startSymbol = code128BBarcode.StartSymbol;
				this.symbolPatterns[code128BBarcode.StartSymbol] = code128BBarcode.SymbolPatterns[code128BBarcode.StartSymbol];

				this.stopSymbol = code128BBarcode.StopSymbol;
				this.symbolPatterns[code128BBarcode.StopSymbol] = code128BBarcode.SymbolPatterns[code128BBarcode.StopSymbol];

				this.symbolPatterns[originalData[0]] = code128BBarcode.SymbolPatterns[originalData[0]];

				symbolEncodingInfo = code128BBarcode.SymbolPatterns[originalData[0]];
				checksum += symbolEncodingInfo.CheckValue;
				checksum %= 103;
				char checksumSymbol2 = code128BBarcode.GetSymbolByValue(checksum);

				char checksumChar2 = this.GetUniqueSymbol((char)checksum);
				this.checksumSymbolOffset = checksumChar2 - checksum;

				this.symbolPatterns[checksumChar2] = code128BBarcode.SymbolPatterns[checksumSymbol2];

				return originalData;
			}
		}

		// mixed barcode

		string currentCode128Set = "";
		// currentIndex marks the next unconsumed input character. The weight starts at 1 and rises
		// by one for every emitted symbol, switch and shift symbols included.
		int currentIndex = 0;
		System.Text.StringBuilder mixedSymbols = new System.Text.StringBuilder();
		int checksumWeitghtCoefficient = 1;

		// Reads two characters, which the earlier returns guarantee exist. Two leading digits
		// start in set C. Otherwise set B is chosen when it allows both characters, then set A for
		// both, then set B for the first alone, and set A as the last choice.
		if (char.IsDigit(originalData[0]) && char.IsDigit(originalData[1]))
		{
			#region switch to code128 C inside code

			currentCode128Set = "C";

			checksum = 105;

			this.startSymbol = code128CBarcode.StartSymbol;
			this.symbolPatterns[code128CBarcode.StartSymbol] = code128CBarcode.SymbolPatterns[code128CBarcode.StartSymbol];

			// Packs two digits into one value: '4' and '7' give (52-48)*10 + (55-48) = 47, which
			// is then used as the key into set C's table.
			char dataValue1 = (char)(((originalData[0] - 48) * 10) + (originalData[1] - 48));

			char dataValueSymbol = this.GetUniqueSymbol(dataValue1);
			this.symbolPatterns[dataValueSymbol] = code128CBarcode.SymbolPatterns[dataValue1];

			mixedSymbols.Append(dataValueSymbol);

			currentIndex += 2;

			symbolEncodingInfo = code128CBarcode.SymbolPatterns[dataValue1];
			checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
			checksumWeitghtCoefficient++;

			#endregion switch to code128 C inside code
		}
		else if (code128BBarcode.AllowedSymbols.IndexOf(originalData[0]) != -1 && code128BBarcode.AllowedSymbols.IndexOf(originalData[1]) != -1)
		{
			#region switch to code128 B inside code

			currentCode128Set = "B";

			checksum = 104;

			this.startSymbol = code128BBarcode.StartSymbol;
			this.symbolPatterns[code128BBarcode.StartSymbol] = code128BBarcode.SymbolPatterns[code128BBarcode.StartSymbol];

			// Each data character gets a fresh key, so a later second 'A' is stored at 65 + 256 =
			// 321 and both entries are kept.
			char dataValueSymbol1 = this.GetUniqueSymbol(originalData[0]);
			this.symbolPatterns[dataValueSymbol1] = code128BBarcode.SymbolPatterns[originalData[0]];
			mixedSymbols.Append(dataValueSymbol1);

			char dataValueSymbol2 = this.GetUniqueSymbol(originalData[1]);
			this.symbolPatterns[dataValueSymbol2] = code128BBarcode.SymbolPatterns[originalData[1]];
			mixedSymbols.Append(dataValueSymbol2);

			currentIndex += 2;

			// For data starting with "AB" in set B, this adds 33×1 + 34×2 = 101 to the seed of
			// 104.
			symbolEncodingInfo = code128BBarcode.SymbolPatterns[originalData[0]];
			checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
			checksumWeitghtCoefficient++;

			symbolEncodingInfo = code128BBarcode.SymbolPatterns[originalData[1]];
			checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
			checksumWeitghtCoefficient++;

			#endregion switch to code128 B inside code
		}
		else if (code128ABarcode.AllowedSymbols.IndexOf(originalData[0]) != -1 && code128ABarcode.AllowedSymbols.IndexOf(originalData[1]) != -1)
		{
			#region switch to code128 A inside code

			currentCode128Set = "A";

			checksum = 103;

			this.startSymbol = code128ABarcode.StartSymbol;
			this.symbolPatterns[code128ABarcode.StartSymbol] = code128ABarcode.SymbolPatterns[code128ABarcode.StartSymbol];

			char dataValueSymbol1 = this.GetUniqueSymbol(originalData[0]);
			this.symbolPatterns[dataValueSymbol1] = code128ABarcode.SymbolPatterns[originalData[0]];
			mixedSymbols.Append(dataValueSymbol1);

			char dataValueSymbol2 = this.GetUniqueSymbol(originalData[1]);
			this.symbolPatterns[dataValueSymbol2] = code128ABarcode.SymbolPatterns[originalData[1]];
			mixedSymbols.Append(dataValueSymbol2);

			currentIndex += 2;

			symbolEncodingInfo = code128ABarcode.SymbolPatterns[originalData[0]];
			checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
			checksumWeitghtCoefficient++;

			symbolEncodingInfo = code128ABarcode.SymbolPatterns[originalData[1]];
			checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
			checksumWeitghtCoefficient++;

			#endregion switch to code128 A inside code
		}
		else if (code128BBarcode.AllowedSymbols.IndexOf(originalData[0]) != -1)
		{
			#region switch to code128 B inside code

			currentCode128Set = "B";

			checksum = 104;

			this.startSymbol = code128BBarcode.StartSymbol;
			this.symbolPatterns[code128BBarcode.StartSymbol] = code128BBarcode.SymbolPatterns[code128BBarcode.StartSymbol];

			char dataValueSymbol1 = this.GetUniqueSymbol(originalData[0]);
			this.symbolPatterns[dataValueSymbol1] = code128BBarcode.SymbolPatterns[originalData[0]];
			mixedSymbols.Append(dataValueSymbol1);

			currentIndex += 1;

			symbolEncodingInfo = code128BBarcode.SymbolPatterns[originalData[0]];
			checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
			checksumWeitghtCoefficient++;

			#endregion switch to code128 B inside code
		}
		else
		{
			#region switch to code128 A inside code

			currentCode128Set = "A";

			checksum = 103;

			this.startSymbol = code128ABarcode.StartSymbol;
			this.symbolPatterns[code128ABarcode.StartSymbol] = code128ABarcode.SymbolPatterns[code128ABarcode.StartSymbol];

			char dataValueSymbol1 = this.GetUniqueSymbol(originalData[0]);
			this.symbolPatterns[dataValueSymbol1] = code128ABarcode.SymbolPatterns[originalData[0]];
			mixedSymbols.Append(dataValueSymbol1);

			currentIndex += 1;

			symbolEncodingInfo = code128ABarcode.SymbolPatterns[originalData[0]];
			checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
			checksumWeitghtCoefficient++;

			#endregion switch to code128 A inside code
		}

		// Each pass either consumes input or only changes set. A set change emits its switch
		// symbol and re-enters the loop at the same index.
		while (currentIndex < originalData.Length)
		{
			switch (currentCode128Set)
			{
				#region Code 128 A

				case "A":
					// Counts the digit run that starts at currentIndex. Four or more digits switch
					// to set C, where each following pair of digits takes a single symbol.
					int digitCount = 0;
					for (; currentIndex + digitCount < originalData.Length; digitCount++)
					{
						if (!char.IsDigit(originalData[currentIndex + digitCount]))
						{
							break;
						}
					}

					if (digitCount >= 4)
					{
						currentCode128Set = "C";

						mixedSymbols.Append(PdfCode128BBarcode.CodeCSymbol);
						// The set C switch symbol's pattern comes from the current set's table,
						// here A. The index is not advanced, so the C case consumes the digits.
						this.symbolPatterns[PdfCode128BBarcode.CodeCSymbol] = code128ABarcode.SymbolPatterns[PdfCode128BBarcode.CodeCSymbol];

						symbolEncodingInfo = code128ABarcode.SymbolPatterns[PdfCode128BBarcode.CodeCSymbol];
						checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
						checksumWeitghtCoefficient++;

						continue;
					}

					if (code128ABarcode.AllowedSymbols.IndexOf(originalData[currentIndex]) != -1)
					{
						char dataValueSymbol1 = this.GetUniqueSymbol(originalData[currentIndex]);

						mixedSymbols.Append(dataValueSymbol1);

						this.symbolPatterns[dataValueSymbol1] = code128ABarcode.SymbolPatterns[originalData[currentIndex]];

						symbolEncodingInfo = code128ABarcode.SymbolPatterns[originalData[currentIndex]];
						checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
						checksumWeitghtCoefficient++;

						currentIndex++;
						continue;
					}
					else if (code128BBarcode.AllowedSymbols.IndexOf(originalData[currentIndex]) != -1)
					{
						// A B-only character followed by another B character switches to set B
						// with 'û'. A lone one is shifted instead, so the set stays A for the
						// character after it.
						if (currentIndex + 1 < originalData.Length && code128BBarcode.AllowedSymbols.IndexOf(originalData[currentIndex + 1]) != -1)
						{
							currentCode128Set = "B";

							mixedSymbols.Append('û');
							this.symbolPatterns['û'] = code128ABarcode.SymbolPatterns['û'];

							symbolEncodingInfo = code128ABarcode.SymbolPatterns['û'];
							checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
							checksumWeitghtCoefficient++;

							continue;
						}


						// For a shifted character, the shift symbol and the character each take a
						// weight. The character's pattern and check value come from set B.
						mixedSymbols.Append(PdfCode128BBarcode.ShiftSymbol);
						this.symbolPatterns[PdfCode128BBarcode.ShiftSymbol] = code128ABarcode.SymbolPatterns[PdfCode128BBarcode.ShiftSymbol];

						char dataValueSymbol1 = this.GetUniqueSymbol(originalData[currentIndex]);

						mixedSymbols.Append(dataValueSymbol1);

						this.symbolPatterns[dataValueSymbol1] = code128BBarcode.SymbolPatterns[originalData[currentIndex]];

						symbolEncodingInfo = code128ABarcode.SymbolPatterns[PdfCode128BBarcode.ShiftSymbol];
						checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
						checksumWeitghtCoefficient++;

						symbolEncodingInfo = code128BBarcode.SymbolPatterns[originalData[currentIndex]];
						checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
						checksumWeitghtCoefficient++;

						currentIndex++;
						continue;
					}

					break;

				#endregion Code 128 A

				#region Code 128 B

				case "B":

					// Mirrors the set A case with the roles of A and B swapped; a switch to A
					// emits CodeASymbol where the A case emits 'û'.
					int digitCount2 = 0;

					for (; currentIndex + digitCount2 < originalData.Length; digitCount2++)
					{
						if (!char.IsDigit(originalData[currentIndex + digitCount2]))
						{
							break;
						}
					}

					if (digitCount2 >= 4)
					{
						currentCode128Set = "C";

						mixedSymbols.Append(PdfCode128BBarcode.CodeCSymbol);
						this.symbolPatterns[PdfCode128BBarcode.CodeCSymbol] = code128BBarcode.SymbolPatterns[PdfCode128BBarcode.CodeCSymbol];

						symbolEncodingInfo = code128BBarcode.SymbolPatterns[PdfCode128BBarcode.CodeCSymbol];
						checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
						checksumWeitghtCoefficient++;

						continue;
					}

					if (code128BBarcode.AllowedSymbols.IndexOf(originalData[currentIndex]) != -1)
					{
						char dataValueSymbol1 = this.GetUniqueSymbol(originalData[currentIndex]);

						mixedSymbols.Append(dataValueSymbol1);

						this.symbolPatterns[dataValueSymbol1] = code128BBarcode.SymbolPatterns[originalData[currentIndex]];

						symbolEncodingInfo = code128BBarcode.SymbolPatterns[originalData[currentIndex]];
						checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
						checksumWeitghtCoefficient++;

						currentIndex++;
						continue;
					}
					else if (code128ABarcode.AllowedSymbols.IndexOf(originalData[currentIndex]) != -1)
					{
						if (currentIndex + 1 < originalData.Length && code128ABarcode.AllowedSymbols.IndexOf(originalData[currentIndex + 1]) != -1)
						{
							currentCode128Set = "A";

							mixedSymbols.Append(PdfCode128BBarcode.CodeASymbol);
							this.symbolPatterns[PdfCode128BBarcode.CodeASymbol] = code128BBarcode.SymbolPatterns[PdfCode128BBarcode.CodeASymbol];

							symbolEncodingInfo = code128BBarcode.SymbolPatterns[PdfCode128BBarcode.CodeASymbol];
							checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
							checksumWeitghtCoefficient++;

							continue;
						}

						mixedSymbols.Append(PdfCode128BBarcode.ShiftSymbol);
						this.symbolPatterns[PdfCode128BBarcode.ShiftSymbol] = code128BBarcode.SymbolPatterns[PdfCode128BBarcode.ShiftSymbol];

						char dataValueSymbol1 = this.GetUniqueSymbol(originalData[currentIndex]);

						mixedSymbols.Append(dataValueSymbol1);

						this.symbolPatterns[dataValueSymbol1] = code128ABarcode.SymbolPatterns[originalData[currentIndex]];

						symbolEncodingInfo = code128BBarcode.SymbolPatterns[PdfCode128BBarcode.ShiftSymbol];
						checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
						checksumWeitghtCoefficient++;

						symbolEncodingInfo = code128ABarcode.SymbolPatterns[originalData[currentIndex]];
						checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
						checksumWeitghtCoefficient++;

						currentIndex++;
						continue;
					}

					break;

				#endregion Code 128 B

				#region Code 128 C

				case "C":


					// Set C consumes digit pairs while at least two characters remain and both are
					// digits.
					if (currentIndex + 1 < originalData.Length)
					{
						if (char.IsDigit(originalData[currentIndex]))
						{
							if (char.IsDigit(originalData[currentIndex + 1]))
							{
								char numericValue = (char)(((originalData[currentIndex] - 48) * 10) + (originalData[currentIndex + 1] - 48));

								char dataValueSymbol = this.GetUniqueSymbol(numericValue);

								this.symbolPatterns[dataValueSymbol] = code128CBarcode.SymbolPatterns[numericValue];

								mixedSymbols.Append(dataValueSymbol);

								currentIndex += 2;

								symbolEncodingInfo = code128CBarcode.SymbolPatterns[numericValue];
								checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
								checksumWeitghtCoefficient++;
								continue;
							}
						}
					}

					// When the pair is not two digits, the next two characters decide the new set:
					// B if it allows both of them, then A.
					if (currentIndex + 1 < originalData.Length)
					{
						if (code128BBarcode.AllowedSymbols.IndexOf(originalData[currentIndex]) != -1 && code128BBarcode.AllowedSymbols.IndexOf(originalData[currentIndex + 1]) != -1)
						{
							currentCode128Set = "B";

							mixedSymbols.Append('û');
							this.symbolPatterns['û'] = code128CBarcode.SymbolPatterns['û'];

							symbolEncodingInfo = code128CBarcode.SymbolPatterns['û'];
							checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
							checksumWeitghtCoefficient++;

							continue;
						}
					}

					if (currentIndex + 1 < originalData.Length)
					{
						if (code128ABarcode.AllowedSymbols.IndexOf(originalData[currentIndex]) != -1 && code128ABarcode.AllowedSymbols.IndexOf(originalData[currentIndex]) != -1)
						{
							currentCode128Set = "A";

							mixedSymbols.Append(PdfCode128BBarcode.CodeASymbol);
							this.symbolPatterns[PdfCode128BBarcode.CodeASymbol] = code128CBarcode.SymbolPatterns[PdfCode128BBarcode.CodeASymbol];

							symbolEncodingInfo = code128CBarcode.SymbolPatterns[PdfCode128BBarcode.CodeASymbol];
							checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
							checksumWeitghtCoefficient++;

							continue;
						}
					}


					// Reached with one character left or when no two-character test matched:
					// switches to B if it allows the character, otherwise to A. For example,
					// "12345" starts in C with 12, then 34, and the final '5' lands here, emitting
					// 'û' and leaving '5' for the B case.
					if (code128BBarcode.AllowedSymbols.IndexOf(originalData[currentIndex]) != -1)
					{
						currentCode128Set = "B";

						mixedSymbols.Append('û');
						this.symbolPatterns['û'] = code128CBarcode.SymbolPatterns['û'];

						symbolEncodingInfo = code128CBarcode.SymbolPatterns['û'];
						checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
						checksumWeitghtCoefficient++;
					}
					else
					{
						currentCode128Set = "A";

						mixedSymbols.Append(PdfCode128BBarcode.CodeASymbol);
						this.symbolPatterns[PdfCode128BBarcode.CodeASymbol] = code128CBarcode.SymbolPatterns[PdfCode128BBarcode.CodeASymbol];

						symbolEncodingInfo = code128CBarcode.SymbolPatterns[PdfCode128BBarcode.CodeASymbol];
						checksum += symbolEncodingInfo.CheckValue * checksumWeitghtCoefficient;
						checksumWeitghtCoefficient++;
					}

					break;

					#endregion Code 128 C
			}
		}

		// Reduces the final sum to 0 to 102. Set A's GetSymbolByValue turns it back into a key of
		// that table, and the pattern is copied from set A whatever set the data ended in.
		checksum %= 103;

		char checksumSymbol = code128ABarcode.GetSymbolByValue(checksum);

		// Finds a free key from the checksum value. For example, value 66 with key 66 already
		// taken by a data symbol becomes 322, making the offset 256.
		char checksumChar = this.GetUniqueSymbol((char)checksum);

		this.checksumSymbolOffset = checksumChar - checksum;

		this.symbolPatterns[checksumChar] = code128ABarcode.SymbolPatterns[checksumSymbol];

		// add stop symbol

		this.stopSymbol = code128ABarcode.StopSymbol;
		this.symbolPatterns[code128ABarcode.StopSymbol] = code128ABarcode.SymbolPatterns[code128ABarcode.StopSymbol];

		// Returns the unique keys, not the input characters, so two-digit set C values and switch
		// symbols appear as single keys.
		return mixedSymbols.ToString();
	}

	/// <summary>
	/// Returns a symbol key that is not yet used in the symbol table, by adding 256 to the given key until it is free.
	/// </summary>
	/// <param name="addressPosition">Initial symbol key.</param>
	/// <returns>Unused symbol key.</returns>
	private char GetUniqueSymbol(char addressPosition)
	{
		// Steps by 256 until a key is free, for example 'A' at 65 moves to 321, then 577; the low
		// byte of the key never changes.
		while (this.symbolPatterns.ContainsKey(addressPosition))
		{
			addressPosition += (char)256;
		}

		return addressPosition;
	}

	#endregion Methods
}
