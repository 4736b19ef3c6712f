/*
 * Builds the options view model with no-op commands and no migration tools, then changes its
 * selections and checks the derived flags and the change notifications. The audit folder becomes
 * editable only once the custom directory location is chosen. The local batch counter applies only
 * while batch ids are generated and the chosen server counter has an empty name.
 */
using PriraTor.Configuration.Models;
using PriraTor.Desktop.UI.Wpf.Options;
using PriraTor.UI.Wpf.Framework;

namespace Desktop.Tests.Desktop;

/// <summary>
/// The options dialog's rules: the audit folder is typed in only for a custom location, and ids are
/// counted locally only when they are generated and no server counter is chosen.
/// </summary>
public class OptionsTests
{
    [Fact]
    public void Audit_folder_and_id_counters_follow_the_selections()
    {
        // One no-op command fills every required command property, since the test never runs any
        // of them.
        var none = new DelegateCommand(() => { });
        var options = new OptionsViewModel
        {
            MigrationTools = [], SetLocalBatchIdentifierValue = none, SetLocalDocumentIdentifierValue = none,
            SetLocalDailyDocumentIdentifierValue = none, RefreshLocalBatchIdentifierPreview = none,
            RefreshLocalDocumentIdentifierPreview = none, RefreshLocalDailyDocumentIdentifierPreview = none,
        };
        var changed = new List<string>();
        options.PropertyChanged += (_, e) => changed.Add(e.PropertyName!);

        Assert.True(options.AuditDirectoryIsReadonly);
        options.AuditDatabaseSelectedLocation = options.AuditDatabaseLocations.Single(l => l.Location == AuditDatabaseLocations.CustomDirectory);
        Assert.Equal((true, false), (options.AuditDirectoryIsEditable, options.AuditDirectoryIsReadonly));

        Assert.False(options.IsLocalBatchIdCounter);
        options.GenerateBatchIdentifiers = true;
        // An empty Name is what marks the "(none)" entry as no server counter.
        options.SelectedBatchServerIdCounter = new ServerIdCounterModel { DisplayName = "(none)", Name = "" };
        Assert.True(options.IsLocalBatchIdCounter);
        options.SelectedBatchServerIdCounter = new ServerIdCounterModel { DisplayName = "Batch", Name = "Batch" };
        Assert.False(options.IsLocalBatchIdCounter);
        Assert.Contains(nameof(OptionsViewModel.AuditDirectoryIsEditable), changed);
        // Exactly three notifications for the local counter flag are expected across the three
        // assignments above.
        Assert.Equal(3, changed.Count(c => c == nameof(OptionsViewModel.IsLocalBatchIdCounter)));
    }
}
