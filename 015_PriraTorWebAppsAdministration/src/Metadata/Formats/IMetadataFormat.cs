namespace PriraTor.WebApps.Administration.Metadata.Formats
{
    /// <summary>
    /// Marks a metadata file format an output can write (XML, JSON, CSV).
    /// </summary>
    public interface IMetadataFormat
    {
    }
}
