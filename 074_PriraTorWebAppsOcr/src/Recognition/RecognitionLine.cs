// Missing from the shipped part: written for the build (the line that 056's AzFormsDocumentLine
// holds, over this part's recognition words).
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.Ocr.Recognition;

/// <summary>
/// A line of recognised words in reading order.
/// </summary>
public sealed class RecognitionLine
{
	private readonly List<RecognitionWord> _words = new List<RecognitionWord>();

	public string Text => string.Join(' ', _words.Select(word => word.Text));

	public IReadOnlyList<RecognitionWord> Words => _words;

	internal void Prepend(RecognitionWord word) => _words.Insert(0, word);

	internal void Append(RecognitionWord word) => _words.Add(word);
}
