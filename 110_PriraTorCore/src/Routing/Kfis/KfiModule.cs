using PriraTor.Kfis.Containers;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Searches;
using PriraTor.Kfis.ViewManagers;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing.Kfis;

/// <summary>
/// Non-interactive implementation of <see cref="IKfiUserPrompts"/>: accepts suggested values and logs
/// messages instead of prompting the user.
/// </summary>
internal class KfiUserPrompts : IKfiUserPrompts
{
    private readonly ILogger _logger;

    public KfiUserPrompts(ILogger logger)
    {
        _logger = logger;
    }

    /// <inheritdoc/>
    public bool EnterOutputIndexFileBaseName(string suggested_name, CleanseOutputIndexNameDelegate input_filter, out string new_name)
    {
        // Always accepts the suggestion after passing it through the supplied filter, and reports
        // success, as there is no user to ask.
        _logger.LogInformation("Using suggested value '" + suggested_name + "' for output index file base name");

        new_name = input_filter(suggested_name);
        return true;
    }

    /// <inheritdoc/>
    public void ZonePageMissingError(string message)
    {
        // Missing zone pages are only logged as a warning; processing is not stopped here.
        _logger.LogWarning(message);
    }
}

/// <summary>
/// Null object implementation of <see cref="IKfiViewManager"/> and
/// <see cref="IKfiFieldViewManager"/>, provides no implementation (no-op) for the Workstation UI manager/supervisor.
/// </summary>
internal class KfiViewManager : IKfiViewManager, IKfiFieldViewManager
{
    /// <inheritdoc/>
    public IActiveDocumentViewManager ActiveDocument { get; } = NullActiveDocumentViewManager.Instance;

    /// <inheritdoc/>
    public bool CanViewPages { get; }

    /// <inheritdoc/>
    public bool ShowingHiddenFields { get; }

    /// <inheritdoc/>
    public void FieldSelected() { }

    /// <inheritdoc/>
    public void FieldsInitialised() { }

    /// <inheritdoc/>
    public void FieldZoneSelected(IKfiFieldContext field_context, FieldZone zone) { }

    /// <inheritdoc/>
    public void PropertyChanged(int field_index, string property_name) { }

    /// <inheritdoc/>
    public void ReloadFields() { }

    /// <inheritdoc/>
    public void ResetViewToFirstPageOfActiveDocument() { }

    /// <inheritdoc/>
    public void SelectPageByIndex(int page_index) { }

    /// <inheritdoc/>
    public void UpdateRegistrationPointStatus(bool using_rego_points, int minimum_points_required, int points_found, bool has_rego_point_error) { }

    /// <inheritdoc/>
    public void SubmitStarted() { }
}
