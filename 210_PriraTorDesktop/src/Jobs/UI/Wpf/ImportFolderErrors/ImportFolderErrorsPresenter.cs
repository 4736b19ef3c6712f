/*
 * Drives a window that lists the errors from a folder import. OnInitialise turns each
 * ImportFolderError into a row holding its description and its Occurred value formatted with "T".
 * It also builds a title that carries the error count and wires the Close and CopyToClipboard
 * commands. The clipboard text formats times with "G" instead, so it can differ from what the rows
 * show.
 */
using System.Collections.ObjectModel;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using NodaTime;

namespace PriraTor.Desktop.Jobs.UI.Wpf.ImportFolderErrors;

internal class ImportFolderErrorsPresenter : PresenterWindow<ImportFolderErrorsViewModel, ImportFolderErrorsView>
{
    private readonly ILogger _logger;
    private readonly IReadOnlyList<ImportFolderError> _errors;

    public ImportFolderErrorsPresenter(IReadOnlyList<ImportFolderError> errors, IWindowPositioner window_positioner, ILogger logger) : base(window_positioner)
    {
        _errors = errors;
        _logger = logger;
    }

    protected override void OnInitialise()
    {
        ViewModel = new ImportFolderErrorsViewModel
        {
            WindowTitle = $"Import Folder Encountered {_errors.Count} Error{(_errors.Count == 1 ? string.Empty : "s")}",
            Errors = new ObservableCollection<ImportFolderErrorViewModel>(
                _errors.Select(v =>
                    new ImportFolderErrorViewModel
                    {
                        Description = v.Description,
                        Occurred = v.Occurred.ToString("T")
                    })),

            Close = new DelegateCommand(() => { View.Close(); }),

            CopyToClipboard = new DelegateCommand(CopyToClipboard),
        };
    }

    protected override void OnAttachViewEvents()
    {
        View.AttachLoggerKeyBindings(_logger);
    }

    protected override void OnAttachViewModelEvents()
    {
    }

    /// <summary>
    /// Writes one line per error, with the description, a tab, then the time. It reads _errors
    /// rather than the view-model rows, so changes to Errors never reach the clipboard.
    /// </summary>
    private void CopyToClipboard()
    {
        var sb = new System.Text.StringBuilder();
        foreach (var error in _errors)
        {
            sb.Append(error.Description);
            sb.Append('\t');
            sb.AppendLine(error.Occurred.ToString("G"));
        }

        System.Windows.Clipboard.SetText(sb.ToString());
    }
}
