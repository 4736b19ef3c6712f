/*
 * Stores one recognised character together with its alternate readings, confidence, bounding area,
 * baseline, bold and italic flags, font family and size, and the letter source.
 */
using Rectangle = System.Drawing.Rectangle;
using PriraTor.Recognition.Text;

namespace PriraTor.Core.Documents.Serialisation;

public class RecognitionLetterStorageModel
{
	public char Character{ get; init; }
	public string[] AlternateCharacters{ get; init; }
	public int Confidence{ get; init; }
	/// <summary>
	/// The alias at the top makes this System.Drawing.Rectangle.
	/// </summary>
	public Rectangle Area{ get; init; }
	public int BaseLine{ get; init; }
	public bool FontBold{ get; init; }
	public bool FontItalic{ get; init; }
	public string FontFamily{ get; init; }
	public double FontSize{ get; init; }
	public LetterSource Source{ get; init; }
}
