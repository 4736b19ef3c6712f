/*
 * Describes a capture field, identified only by its string id.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing;

public interface ICaptureField
{
    string Id { get; }
}
