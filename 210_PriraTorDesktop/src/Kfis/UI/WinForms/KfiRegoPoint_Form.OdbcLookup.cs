/*
 * Handles the ODBC settings button on the registration point form. It builds lookup settings from
 * the current point and opens a KFI ODBC dialog restricted to plain lookups. Only when the dialog
 * returns true are the data source and SQL statement copied back onto the point. The dialog runs
 * inside a TransparentWindowEffect scope on this window's handle, which is disposed once the
 * dialog closes.
 */
using System;
using System.Drawing;
using System.IO;
using Microsoft.Extensions.Logging;
using System.Windows.Forms;
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Connectors;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Models;
using PriraTor.Core.Common.ImageProcessing;
using PriraTor.Core.Models;
using PriraTor.Core.Server.Models;
using PriraTor.Core.UI;
using PriraTor.Data.Windows;
using PriraTor.Desktop.Kfis.UI.WinForms.Utilities;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Device.Interfaces;
using PriraTor.Device.Models;
using PriraTor.Environment;
using PriraTor.Events;
using PriraTor.Images;
using PriraTor.IO;
using PriraTor.Kfis;
using PriraTor.Kfis.Data;
using PriraTor.Localisation;
using PriraTor.Placeholders;
using PriraTor.Settings.Serialisers;
using PriraTor.Windows.Native;
using PriraTor.Xml;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Core.Common.Processing;
using PriraTor.Core.Common.Argument;
using PriraTor.Observer.Core.Services.Processing;
using PriraTor.Core.Observer.Options;
using PriraTor.Connectors.Sdk.Client.Processing;
using PriraTor.Integrations.Tokens;
using PriraTor.WebServices.Abstractions.Models;
using PriraTor.Windows.Formatting;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Connectors.Sdk;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class KfiRegoPoint_Form : FenveTia
    {
        private void OdbcSettings_Button_Click(object sender, EventArgs e)
        {
            using (new TransparentWindowEffect(Handle, 0))
            {
                var lookup_settings =  KfiOdbc.CreateRegoPointOdbcLookupSettings(_point, false);
                var odbc_form_settings = new KfiOdbc_Form.FormSettings()
                {
                    FormTitle = $"{Core.Common.ApplicationInstance.ApplicationInfo.ApplicationName} - KFI ODBC Settings for Registration Point {_pointIndex + 1}",
                    EnableLookupTypes = new [] {OdbcLookupTypes.Lookup},
                    EnableOutputParameter = false,
                    AllowFallbackSearch = false
                };
                using var form = new KfiOdbc_Form(_appContext, _eventNotifier, _logger);

                _logger.LogInformation(@"Opening KFI ODBC Form");

                // If the dialog returns false, the point keeps its previous settings. On true, the
                // same lookup_settings instance passed in is saved.
                if (form.ShowOdbcForm(this, _kfi, null, lookup_settings, odbc_form_settings, _placeholderReplacer,
                    _itemProgressFactory))
                {
                    SaveOdbcLookupSettings(lookup_settings);
                }

                _logger.LogInformation(@"Closing KFI ODBC form");
            }
        }

        private void SaveOdbcLookupSettings(OdbcLookupSettings lookup_settings)
        {
            try
            {
                // The point gets a DeepClone of the data source, not the settings object's own
                // instance.
                _point.DataSource = lookup_settings.DataSource.DeepClone();
                _point.OdbcSQLStatement = lookup_settings.SqlStatement;
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed. For example, a null DataSource fails
                // before either assignment, so the point keeps its old values.
                _logger.LogError(@"{ex}", ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal. The base class always
            // runs afterwards.
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }
    }
}
