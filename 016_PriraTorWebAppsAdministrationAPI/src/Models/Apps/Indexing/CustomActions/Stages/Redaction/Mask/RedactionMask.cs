// Written for the build: the redaction stage's mask (not shipped); no caller reads a member of it yet.
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages.Redaction.Mask;

public class RedactionMask
{
}
