/*
 * Cleansed capture text plus field errors; Errors may be left null.
 */
using PriraTor.Kfis.Models;

namespace PriraTor.Kfis
{
    public class CleanseCaptureTextResult
    {
        public required string CleansedText { get; init; }

        public List<FieldError> Errors { get; init; }
    }
}
