/*
 * Observee of type "filesystem" with a ShowDeleted setting held as a string.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Monitoring;

public class FilesystemObservee : Observee
{
    public override string Type => "filesystem";
    public string? ShowDeleted { get; set; }
}
