/*
 * Lets the user edit an upload's SQL statement in an ODBC dialog. The stored value is widened to
 * the long placeholder form, a placeholder replacer bound to the current source record is handed
 * to the dialog, and the returned SQL is narrowed back to the short form in property_value.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Uploads.Placeholders;
using PriraTor.Desktop.Uploads.UI.WinForms;
using PriraTor.Placeholders;
using PriraTor.Uploads;
using Microsoft.Extensions.Logging;
using System.Linq;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Uploads.UI;

internal class DataSourceUploadUI
{
    private readonly AppContext _appContext;
    private readonly ILogger _logger;
    
    public DataSourceUploadUI(AppContext app_context, ILogger logger)
    {
        _appContext = app_context;
        _logger = logger;

    }

    public void BrowseSqlStatement(UploadConfiguration upload, PriraTor.Core.Integrations.IIntegrationSettings upload_settings, SourceFields source_fields, IWin32Window owner_window, ref string property_value, ref bool cancel_change)
    {
        // The SqlStatement entry supplies only the dialog's captions and tooltip; its DisplayName
        // fills both title arguments.
        var settings = upload_settings["SqlStatement"];
        string initial_sql_value = source_fields.ConvertToLongUploadPlaceholderFormat(property_value ?? string.Empty);

        PlaceholderReplacer place_holder_replacer = UploadPlaceholderReplacerFactory.Create(upload, _appContext, _logger, source_fields.CurrentRecord);

        using (ODBC_Dialog dlgODBC = new ODBC_Dialog(_appContext, source_fields.FieldNames.ToArray(), place_holder_replacer, _logger))
        {
            string sql = dlgODBC.ShowOdbcDialog(initial_sql_value, settings.DisplayName, settings.DisplayName, settings.Tooltip, owner_window);
            // A null conversion result becomes an empty string, so property_value is never left
            // null.
            property_value = source_fields.ConvertToShortUploadPlaceholderFormat(sql) ?? string.Empty;
        }
    }
}
