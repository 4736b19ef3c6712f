/*
 * Contract for an uploaded file, exposing its name and length.
 */
namespace PriraTor.WebApps.App.Upload
{
    public interface IUploadFile
    {
        string Name { get; }

        long Length { get; }
    }
}
