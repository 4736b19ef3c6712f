/*
 * Selects which message statuses a sweep handles; by default, only Pending.
 */
namespace PriraTor.WebApps.SMTP;

public class ProcessInclusion
{
    public bool Pending { get; set; } = true;
    public bool Held { get; set; }
    public bool Failed { get; set; }

    public static ProcessInclusion Default => new ProcessInclusion();
}
