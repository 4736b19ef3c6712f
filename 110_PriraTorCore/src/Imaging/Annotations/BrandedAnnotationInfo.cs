/*
 * Describes one branded annotation: its required type, its area as a rectangle, back style, reason
 * code and captured redacted text, the last two empty by default.
 */
using System.Drawing;
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Imaging.Annotations;

public class BrandedAnnotationInfo
{
    public required string Type { get; init; }

    public Rectangle Area { get; set; }

    public AnnotationBackStyles BackStyle { get; set; }

    public string ReasonCode { get; set; } = string.Empty;

    public string RedactedText { get; set; } = string.Empty;
}
