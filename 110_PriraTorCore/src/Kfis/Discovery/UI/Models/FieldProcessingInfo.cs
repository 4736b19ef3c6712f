/*
 * Carries one field's value and its last joined OCR words.
 */
namespace PriraTor.Core.Kfis.Discovery.UI.Models
{
    public class FieldProcessingInfo
    {
        public required string FieldValue { get; init; }
        public required string LastJoinedOcrWords { get; init; }


    }
}
