/*
 * Keeps one OCR text line's words in order, joined by single spaces for Text, and recomputes
 * BaselineAngle after each Prepend, Append or Remove.
 */
using System.Diagnostics;
using System.Numerics;

namespace PriraTor.WebApps.Indexing.Helpers.Ocr;

[DebuggerDisplay("Angle={BaselineAngle} Text={Text}")]
public sealed class AzFormsDocumentLine
{
    private readonly List<AzFormsDocumentWord> _words = new List<AzFormsDocumentWord>();

    public string Text => string.Join(' ', _words.Select(word => word.Text));

    public IReadOnlyList<AzFormsDocumentWord> Words => _words;

    public double BaselineAngle { get; private set; }

    public void Prepend(AzFormsDocumentWord word)
    {
        _words.Insert(0, word);
        RefreshBaselineAngle();
    }

    public void Append(AzFormsDocumentWord word)
    {
        _words.Add(word);
        RefreshBaselineAngle();
    }

    public void Remove(AzFormsDocumentWord word)
    {
        _words.Remove(word);
        RefreshBaselineAngle();
    }

    private void RefreshBaselineAngle()
    {
        // The baseline runs from the first word's lower-left corner to the last word's lower-right
        // corner; with no words left the index read throws, so a line's only word must not be
        // removed.
        var baselineStartPoint = _words[0].BoundingBox.LowerLeft;
        var baselineEndPoint = _words[_words.Count - 1].BoundingBox.LowerRight;
        var baselineLine = new LineSegment(baselineStartPoint, baselineEndPoint);
        BaselineAngle = baselineLine.Angle;
    }
}
