// Written for the build (not shipped): the outcome of outputting a document through a KFI.
namespace PriraTor.Core.Routing.Kfis;

internal enum OutputDocumentToKfiOutcome
{
    Success,
    KfiFailed,
    UploadFailed
}
