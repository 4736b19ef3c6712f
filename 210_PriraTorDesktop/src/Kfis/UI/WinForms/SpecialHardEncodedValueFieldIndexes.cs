// Written for the build (not shipped): the special (negative) values of a KFI field's PreviousValueField, which the
// field editor offers by name. Positive values count fields from 1 and 0 takes no value; the values below are the
// ones Core's field processing (110, FieldProcessing) reads.
namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal enum SpecialHardEncodedValueFieldIndexes
{
    None = 0,
    Filename = -1,
    RelativeFilePath = -2,
    FilePath = -3,
    // The old "AAA.BBB.CCC.DDD" extraction, no longer supported; the editor turns it into None.
    DeprecatedNone = -4,
    WindowTitle = -5,
    ComputerName = -6,
    UserName = -7,
    JobName = -8,
    BatchPrefixOnly = -9,
    BatchSuffixOnly = -10,
    BatchPrefixAndSuffix = -11,
    BatchDocID = -12,
    UniqueDocumentID = -13,
    PreviousRecordId = -14,
    UserEmailAddress = -15,
    PromptedIndexFilename = -16,
    BaseFilename = -17,
    NextNumber = -18,
    BaseFilenameAndNextNumber = -19,
    PagesInDocument = -20,
    IncrementingDocumentIdentifierForDay = -21,
    PagesInBatch = -22,
}
