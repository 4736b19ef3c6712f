/*
 * Shows import folder errors to the user in a modal dialog and logs how many were shown, using the
 * window positioner and logger the reporter was built with.
 */
using System.Collections.Generic;

using PriraTor.Core.Documents.Contexts;
using PriraTor.Desktop.Jobs.UI.Wpf.ImportFolderErrors;
using PriraTor.UI.Wpf;

using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs
{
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
            // An empty list logs nothing and opens no dialog.
            if (errors.Count > 0)
            {
                _logger.LogInformation("Displaying {error_count} import folder errors to the user", errors.Count);

                var errors_presenter = new ImportFolderErrorsPresenter(errors, _windowPosition, _logger);
                errors_presenter.ShowDialog();
            }
        }
    }
}
