/*
 * Describes a form type to try, by name and KFI key, and a match found at a 1-based starting page
 * that may need rotation.
 */
namespace PriraTor.Core.Recognition.FormsRecognition;

public class RecognitionFormType
{
    public required string RecognitionFormName { get; init; }
    public required string RecognitionFormKfi { get; init; }
}

public class RecognitionFormMatch
{
    public RecognitionFormType MatchedFormType { get; set; }
    public bool RotatePagesRequired { get; set; }
    public required int StartingPageNumber { get; set; }
}
