namespace PriraTor.RestSync.UI.Blazor.Pages.Job;

/// <summary>
/// One connection profile offered as a job's file data source.
/// </summary>
public record FileDataSourceOption(Guid Id, string? DisplayName);
