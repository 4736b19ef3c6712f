/*
 * Mutable value type carrying one field's recognition output: page, search and found areas, text,
 * confidence, fill, rotation, barcode details, mark count, letters and discovery matches.
 */
using System.Collections.Generic;
using System.Drawing;
using PriraTor.Discovery;
using PriraTor.Recognition.Barcode;
using PriraTor.Recognition.Text;

namespace PriraTor.Kfis.Models;

/// <summary>
/// Per-field recognition result.
/// </summary>
public struct FieldRecognitionResult
{
    /// <summary>
    /// Default struct value: numbers are zero, rectangles are empty, strings and lists are null and
    /// MatchFound is false, with a fresh copy on each read.
    /// </summary>
    public static FieldRecognitionResult Empty => new FieldRecognitionResult();

    public int PageNumber { get; set; }

    public Rectangle SearchArea { get; set; }

    public string Text { get; set; }

    public Rectangle Area { get; set; }

    public int Confidence { get; set; }

    // Fill percentage of zone
    public double FillPercentage { get; set; }

    /// <summary>
    /// Set on its own; the struct does not derive this flag from FillPercentage.
    /// </summary>
    public bool HasQuestionableFill { get; set; }

    public int Rotation { get; set; }

    public string BarcodeName { get; set; }

    public BarcodeTypes BarcodeStyle { get; set; }

    public int MarkCount { get; set; }

    public List<RecognitionLetter> RecognitionLetters { get; set; }

    /// <summary>
    /// Discovery profile match results.
    /// </summary>
    public IReadOnlyList<FieldDiscoveryResult> DiscoveryResults { get; set; }

    public IEnumerable<DiscoveryPageResult> DiscoveryPageResults { get; set; }

    /// <summary>
    /// Profile name for the discovered match.
    /// </summary>
    public string DiscoveryProfileName { get; set; }

    public bool MatchFound { get; set; }
}
