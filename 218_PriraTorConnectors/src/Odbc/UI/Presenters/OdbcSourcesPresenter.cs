/*
 * Drives a dialog that lists the machine's ODBC system data sources and hands the chosen name back
 * to the caller. The constructor seeds the selection with the current name and loads the list. The
 * refresh command reloads the list, and the admin command launches the ODBC administrator tool,
 * waits for it to exit and then reloads, so new or removed sources show up. A left-click on a cell
 * or the select command copies the selection into SelectedDataSourceName and closes with a true
 * result; Cancel closes with false.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Connectors.Odbc.UI.Views;
using PriraTor.Connectors.Odbc.UI.ViewModels;
using PriraTor.Connectors.Odbc.Data.Windows.Odbc;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Odbc.UI.Presenters
{
    internal class OdbcSourcesPresenter :
        PresenterWindowBaseDeprecated<OdbcSourcesViewModel>
    {
        private const string SYSTEM_ROOT_ENV_VARIABLE = "SystemRoot";
        /// <summary>
        /// The path under the Windows directory is tried first; this bare file name is the fallback
        /// when no file exists there.
        /// </summary>
        private const string ODBC_ADMIN_TOOL_PATH = "odbcad32.exe";

        private readonly ILogger _logger;

        /// <summary>
        /// Null until SelectCurrentItem runs, so callers should read it only after a true dialog
        /// result.
        /// </summary>
        public string SelectedDataSourceName { get; private set; }

        public OdbcSourcesPresenter(ILogger logger, string current_data_source)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));

            ViewModel = new OdbcSourcesViewModel
            {
                SelectedDataSourceName = current_data_source
            };

            RefreshDataSourceList();

            // Register the commands that Views can execute.
            ViewModel.ShowOdbcAdmin = Register(new AsyncDelegateCommand(ShowOdbcAdmin, () => !ViewModel.IsBusy));
            ViewModel.RefreshList = Register(new DelegateCommand(RefreshDataSourceList, () => !ViewModel.IsBusy));

            ViewModel.DataGridCellClick = Register(new DelegateCommand<System.Windows.Input.MouseEventArgs>
                (DataGridCellClick, _ => !ViewModel.IsBusy));
            // Enabled only while a name is selected; SelectedDataSourceName is the property listed
            // for re-evaluation, beside IsBusy in the lambda.
            ViewModel.SelectCurrentItem = Register(new DelegateCommand(SelectCurrentItem, () =>
                !ViewModel.IsBusy && ViewModel.SelectedDataSourceName != null), new[] { nameof(ViewModel.SelectedDataSourceName) });
            ViewModel.Cancel = Register(new DelegateCommand(Cancel, () => !ViewModel.IsBusy));

            // We do this to let the UI properties know we're ready to receive property changed, data binding
            // notifications and have set up the additional commands etc. This allows them to then react
            // to our ViewModel updates in the constructor.
            AttachViewModelEvents();
        }

        private void DataGridCellClick(System.Windows.Input.MouseEventArgs e)
        {
            // Only a press of the left button selects and closes the dialog; other buttons leave
            // it open.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                SelectCurrentItem();
            }
        }

        private void RefreshDataSourceList()
        {
            ViewModel.IsBusy = true;

            try
            {
                _logger.LogInformation("Getting ODBC system data sources");

                var system_data_sources = new OdbcDataSources().SystemDataSources().ToArray();

                // The selection is set aside, cleared while the rows are rebuilt and then set
                // again, so it is re-applied against the new rows; a name with no matching row
                // still stays in the property.
                var current_selected_data_source_name = ViewModel.SelectedDataSourceName;

                ViewModel.DataSources.Clear();

                ViewModel.SelectedDataSourceName = null;

                foreach (var data_source in system_data_sources)
                {
                    ViewModel.DataSources.Add(new OdbcSourceViewModel()
                    {
                        DriverName = data_source.DriverName,
                        ServerName = data_source.ServerName,
                    });
                }

                ViewModel.SelectedDataSourceName = current_selected_data_source_name;
            }
            catch (Exception ex)
            {
                // If the read fails before Clear, the old rows stay; a later failure can leave the
                // list partial and the selection null.
                _logger.LogWarning(ex, ex.ToString());
            }
            finally
            {
                ViewModel.IsBusy = false;
            }
        }

        private void SelectCurrentItem()
        {
            SelectedDataSourceName = ViewModel.SelectedDataSourceName;
            View.DialogResult = true;
        }

        private void Cancel()
        {
            View.DialogResult = false;
        }

        /// <summary>
        /// Opens the system ODBC admin tool and waits for the user to close it.
        /// </summary>
        private async Task ShowOdbcAdmin()
        {
            ViewModel.IsBusy = true;

            try
            {
                // Completed by the Exited handler, which turns the process exit into an awaitable
                // task, so the UI thread is not blocked while the tool is open.
                var task_completion_source = new TaskCompletionSource<object>();

                using (var odbc_process = new Process())
                {
                    // Without this the Process class does not raise Exited, and the await below
                    // would never finish.
                    odbc_process.EnableRaisingEvents = true;

                    odbc_process.Exited += (s, args) => task_completion_source.TrySetResult(null);

                    odbc_process.StartInfo.UseShellExecute = true;

                    var system_root = Environment.GetEnvironmentVariable(SYSTEM_ROOT_ENV_VARIABLE);
                    var explicit_tool_path = Path.Combine(system_root, ODBC_ADMIN_TOOL_PATH);

                    // Prefers the tool inside the directory named by SystemRoot, for example
                    // C:\Windows\odbcad32.exe; otherwise the bare name is left for the system to
                    // locate.
                    if (File.Exists(explicit_tool_path))
                    {
                        odbc_process.StartInfo.FileName = explicit_tool_path;
                    }
                    else
                    {
                        odbc_process.StartInfo.FileName = ODBC_ADMIN_TOOL_PATH;
                    }

                    odbc_process.Start();

                    await task_completion_source.Task;

                    // Reloaded after the tool exits, so sources added or removed there appear in
                    // the list.
                    RefreshDataSourceList();
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
            }
            finally
            {
                ViewModel.IsBusy = false;
            }
        }
    }
}
