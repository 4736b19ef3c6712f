// Written for the build: the stored file that the file-storage repository hands out (File implements it).
// Callers use it as a bundle, with its id and a settable metadata collection.
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.FileManagement;

public interface IFile : IBundle
{
    Guid Id { get; }

    new IMetadataCollection Metadata { get; set; }
}
