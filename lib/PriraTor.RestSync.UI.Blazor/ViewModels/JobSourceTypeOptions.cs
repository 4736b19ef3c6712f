using PriraTor.RestSync.Api.Models;

namespace PriraTor.RestSync.UI.Blazor.ViewModels;

/// <summary>
/// One entry of the job pages' source type select.
/// </summary>
public record JobSourceTypeOption(JobSourceTypes Value, string DisplayName);

public static class JobSourceTypeOptions
{
    public static IReadOnlyList<JobSourceTypeOption> Options { get; } =
    [
        new(JobSourceTypes.RestApi, "REST API"),
        new(JobSourceTypes.LocalFile, "Local File"),
        new(JobSourceTypes.RemoteFile, "Remote File"),
    ];
}
