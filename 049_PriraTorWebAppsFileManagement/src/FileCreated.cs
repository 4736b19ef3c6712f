// Written for the build: the history event that File.Create records when a stored file is made, with the
// creating user and the metadata it was created with.
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.FileManagement;

internal class FileCreated : HistoryEvent
{
    public FileCreated(string user, IMetadataCollection metadata)
        : base("PriraTor.WebApps.FileManagement.FileCreated", user)
    {
        if (metadata != null)
            Metadata = metadata;
    }
}
