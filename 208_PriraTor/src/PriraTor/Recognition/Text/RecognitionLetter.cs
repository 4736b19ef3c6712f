using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PriraTor.Recognition.Text
{
  public sealed class RecognitionLetter
  {
    /// <summary>
    /// The primary character recognised in UTF16 format (ignoring high byte)
    /// </summary>
    public char Character { get; set; }

    /// <summary>
    /// All other possible unicode characters recognised in UTF32 format (stored as a string), includes backnling
    /// </summary>
    public string[] AlternateCharacters { get; set; }

    /// <summary>
    /// Recognition confidence for the character as a percentage 0-100. Not all sources include this
    /// information.
    /// </summary>
    public int Confidence { get; set; }

    /// <summary>
    /// The character location and size (doesn't always have consistent values from OCR engines but
    /// can be used reliably for determining word distances if the font size is consistent across
    /// all words in the word list. NOTE: if a character was read from pdf text the size is calculated
    /// from font metadata).
    /// </summary>
    public Rectangle Area { get; set; }

    /// <summary>
    /// Base line relative from the top of the page in pixels
    /// </summary>
    public int BaseLine { get; set; }


    /// <summary>
    /// Is the character bold
    /// </summary>
    public bool FontBold { get; set; }

    /// <summary>
    /// Is the character italic
    /// </summary>
    public bool FontItalic { get; set; }

    /// <summary>
    /// The font family as reported by the OCR
    /// </summary>
    public string FontFamily { get; set; }

    /// <summary>
    /// The character's font size. NOTE: if the character is derived from pdf text, it is more accurate than the calculated size.
    /// </summary>
    public double FontSize { get; set; }

    /// <summary>
    /// The origin of the character
    /// </summary>
    public LetterSource Source { get; set; }

    /// <summary>
    /// Letters are copied memberwise; only the alternate character array needs a new copy because
    /// it is the one mutable member.
    /// </summary>
    public RecognitionLetter DeepClone()
    {
      var copy = (RecognitionLetter)MemberwiseClone();

      copy.AlternateCharacters = AlternateCharacters?.ToArray();

      return copy;
    }

    /// <summary>
    /// Confidence is an int, so the 0.00 format always prints two zero decimals.
    /// </summary>
    public override string ToString() => $"Character='{Character}' Confidence={Confidence:0.00}%, Area='{Area}' BaseLine={BaseLine} {Source}";

    /// <summary>
    /// A new letter on each access, so callers can change it freely.
    /// </summary>
    public static RecognitionLetter CreateSpace => new RecognitionLetter
    {
      Character = ' ',
      Confidence = 100,
      Source = LetterSource.InternallyCreated
    };

    /// <summary>
    /// One letter per delimiter character, e.g. "\r\n" gives two letters; null gives none.
    /// </summary>
    public static IEnumerable<RecognitionLetter> CreateNewLine(string line_delimiter) => (line_delimiter ?? string.Empty).Select(character =>
        new RecognitionLetter
        {
          Character = character,
          Confidence = 100,
          Source = LetterSource.InternallyCreated
        });
  }
}
