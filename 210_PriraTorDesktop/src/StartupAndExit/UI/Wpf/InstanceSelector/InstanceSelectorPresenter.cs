/*
 * Runs the dialog in which the user picks one of the configured instances or renames them.
 * OnInitialise builds one row per name, and each row's Select command closes the dialog with that
 * row's 1-based number. Edit snapshots the current names and turns on edit mode. SaveChanges then
 * writes the names through OverrideIniWriter, while CancelChanges restores the snapshot.
 * UserCancelled stays true unless a row is selected, so closing the window any other way reports a
 * cancellation.
 */
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.Settings;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Core.Common;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace PriraTor.Desktop.StartupAndExit.UI.Wpf.InstanceSelector;
internal class InstanceSelectorPresenter : PresenterWindow<InstanceSelectorViewModel, InstanceSelectorView>
{
    private readonly List<string> _instanceNames;
    private readonly OverrideIniWriter _iniWriter;
    private readonly IApplicationInfo _applicationInfo;
    private readonly ILogger _logger;

    public bool UserCancelled { get; private set; } = true;

    /// <summary>
    /// This is the snapshot taken by EditInstances. It stays empty until the first edit, so
    /// cancelling before then restores nothing.
    /// </summary>
    private string[] _previousNames = [];

    public InstanceSelectorPresenter(List<string> instance_names, 
        OverrideIniWriter ini_writer, 
        IApplicationInfo application_info,
        IWindowPositioner window_positioner,
        ILogger logger)
        : base(window_positioner)
    {
        _instanceNames = instance_names;
        _iniWriter = ini_writer;
        _applicationInfo = application_info;
        _logger = logger;
    }

    protected override void OnInitialise()
    {
        ViewModel = new()
        {
            WindowTitle = GenerateWindowTitle(),
            SaveChanges = new DelegateCommand(() => SaveChanges()),
            CancelChanges = new DelegateCommand(() => CancelChanges())
        };

        for (int i = 0; i < _instanceNames.Count; i++)
        {
            // A per-iteration copy is needed because all lambdas would otherwise share the single
            // loop variable i. Each Select would then see the final count.
            var instance_index = i;

            ViewModel.Instances.Add(new()
            {
                InstanceNumber = i + 1,
                Name = _instanceNames[i],
                Select = new DelegateCommand(() => SelectInstance(instance_index)),
                Edit = new DelegateCommand(() => EditInstances())
            });
        }
    }

    public int SelectedInstance { get; private set; }

    private void SelectInstance(int i)
    {
        UserCancelled = false;
        // Converts the 0-based row index to the instance number shown on screen, so the first row
        // gives 1.
        SelectedInstance = i + 1;
        _logger.LogInformation("User selected Instance #{instance}", SelectedInstance);

        View.DialogResult = true;
        View.Close();
    }

    private void EditInstances()
    {
        _logger.LogInformation("Editing instance names");

        _previousNames = InstanceNames();
        ViewModel.IsEditing = true;
    }

    private string[] InstanceNames() => ViewModel.Instances.Select(v => v.Name).ToArray();

    protected override void OnAttachViewEvents()
    {
        WindowManagerDeprecated.AttachLoggerKeyBindings(View, _logger);

        View.Loaded += View_Loaded;
        View.ContentRendered += View_ContentRendered;
    }

    private async void View_ContentRendered(object? sender, EventArgs e)
    {
        // After a half-second delay, the content-fitted sizing is switched off and the height cap
        // set in View_Loaded is lifted. This leaves the window free to be resized.
        await Task.Delay(500);

        View.SizeToContent = SizeToContent.Manual; //<-- https://learn.microsoft.com/en-us/dotnet/desktop/wpf/properties/how-to-size-a-window-to-fit-its-content?view=netdesktop-6.0            
        View.MaxHeight = double.PositiveInfinity;
    }

    private void View_Loaded(object sender, RoutedEventArgs e)
    {
        // Fitting the height to the content while capping it at the designed Height lets short
        // lists shrink the window but never grow it past that height.
        View.MaxHeight = View.Height;
        View.SizeToContent = SizeToContent.Height;
    }

    protected override void OnAttachViewModelEvents()
    {

    }

    private string GenerateWindowTitle()
    {
        return $"{_applicationInfo.ApplicationName} - Select Instance";
    }

    private void SaveChanges()
    {
        _logger.LogInformation("Saving instance names");
        ViewModel.IsEditing = false;
        _iniWriter.SaveInstanceNames(InstanceNames());
    }

    private void CancelChanges()
    {
        _logger.LogInformation("Discarding any changes to instance names");
        ViewModel.IsEditing = false;
        // The names are restored by position. This relies on the rows being unchanged in count and
        // order since the snapshot was taken.
        for (int i = 0; i < _previousNames.Length; i++)
            ViewModel.Instances[i].Name = _previousNames[i];
    }
}
