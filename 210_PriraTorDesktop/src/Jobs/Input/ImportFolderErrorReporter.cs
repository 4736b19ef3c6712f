/*
 * Shows import-folder errors to the user in a dialog. An empty list produces no dialog and no log
 * entry. Otherwise the error count is logged and a modal presenter is opened with the reporter's
 * window positioner and logger.
 */
using PriraTor.Desktop.Jobs.UI.Wpf.ImportFolderErrors;
using PriraTor.UI.Wpf;
using PriraTor.Core.Documents.Contexts;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.Input;

internal class ImportFolderErrorReporter
{
    private readonly IWindowPositioner _windowPosition;
    private readonly ILogger _logger;

    public ImportFolderErrorReporter(IWindowPositioner window_position, ILogger logger)
    {
        _windowPosition = window_position;
        _logger = logger;
    }

    public void ReportErrors(IReadOnlyList<ImportFolderError> errors)
    {
        if (errors.Count <= 0) return;
        
        _logger.LogInformation("Displaying {error_count} import folder errors to the user", errors.Count);
        new ImportFolderErrorsPresenter(errors, _windowPosition, _logger).ShowDialog();
    }
}
