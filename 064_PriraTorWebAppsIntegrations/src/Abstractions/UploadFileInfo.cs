/*
 * A file to upload: its name, its length and its content stream.
 */
namespace PriraTor.WebApps.Integrations.Abstractions;

public class UploadFileInfo
{
    public required string Name { get; init; }
    public required long Length { get; init; }
    public required Stream Stream { get; init; }
}
