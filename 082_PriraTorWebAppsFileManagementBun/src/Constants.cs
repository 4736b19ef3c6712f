// Written for the build: the bundle's named constants that 089's thumbnail job reads. The artefact type is the
// one 050's ThumbnailDispatcher writes on each thumbnail it stores.
namespace PriraTor.WebApps.Bundle
{
    public static class Constants
    {
        public static class MediaTypes
        {
            public const string ThumbnailMediaType = "http://norvetra.prirator.com.au/bundle/artefacts/type/thumbnail";
        }
    }

    // The same artefact type under the name 056's attachment-merge pre-processing stage reads.
    public static class BundleConstants
    {
        public const string ArtefactTypeThumbNail = Constants.MediaTypes.ThumbnailMediaType;
    }
}
