// Written for the build: the configuration of the attachment stage (not shipped); no caller reads a
// member of it yet.
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages.Attachments;

public class AttachmentGeneratorConfiguration
{
}
