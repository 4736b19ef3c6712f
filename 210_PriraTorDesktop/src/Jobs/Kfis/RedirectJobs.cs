/*
 * Keeps only the job names that match a configured route-to name, ignoring case under the current
 * culture, in the input order.
 */
using PriraTor.Configuration.Models;
using PriraTor.Desktop.Settings.Models.Extensions;

namespace PriraTor.Desktop.Jobs.Kfis;

internal static class RedirectJobs
{
    public static IEnumerable<string> FilterValidNames(ApplicationConfiguration settings_file, IEnumerable<string> job_names)
    {
        return job_names.Where(name => settings_file.Jobs.RouteToNames().Contains(name, StringComparer.CurrentCultureIgnoreCase)).ToList();
    }
}
