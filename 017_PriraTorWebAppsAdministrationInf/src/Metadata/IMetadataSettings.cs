/*
 * Declares the settings contract that exposes a metadata type name.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Metadata;

public interface IMetadataSettings
{
    string Type { get; }
}
