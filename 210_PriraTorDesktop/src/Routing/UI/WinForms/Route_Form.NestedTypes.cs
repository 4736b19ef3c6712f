/*
 * Declares helper types nested in the route form: string keys for two import settings, an
 * immutable item that pairs a routing mode with its display name, optional tooltip, licence flag
 * and optional tab page, and an enumeration of the form's tabs.
 */
using System.Windows.Forms;
using Drarivan.NotateXpressSdk;
using Drarivan.ImagXpressSdk;
using Drarivan.PrintProSdk;
using PriraTor.Desktop.Routing;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Core;
using PriraTor.Desktop.Routing.ImportProcessing;
using PriraTor.Desktop.Routing.IndexerProcessing;
using PriraTor.Desktop.Routing.OutputProcessing;
using PriraTor.Desktop.Routing.OutputProcessing.PluggableOutput;
using PriraTor.Desktop.Routing.UI.Profiling;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.Routing.UI.Wpf.ScheduleEditor;
using PriraTor.Configuration.Models;
using PriraTor.Desktop.UI.WinForms.Wpf;
using PriraTor.Images;
using PriraTor.Ocr;
using PriraTor.Scanning;
using PriraTor.Desktop.UI.WinForms.Forms;
using PriraTor.IO;
using PriraTor.UI.Wpf;
using Button = System.Windows.Forms.Button;
using Microsoft.Extensions.Hosting;

namespace PriraTor.Desktop.Routing.UI.WinForms
{
    internal partial class Route_Form : FenveTia, IRouteEditorPresenter, IRouteFolderValidator
    {
        /// <summary>
        /// Each key's text matches its constant name, so editing the text changes the key itself,
        /// not just the identifier.
        /// </summary>
        private static class ImportSettingsIds
        {
            public const string MoveLargeDocuments = "MoveLargeDocuments";
            public const string ImportSources = "ImportSources";
        }

        /// <summary>
        /// All properties are get-only and set once in the constructor, so an item never changes
        /// after creation.
        /// </summary>
        private class RoutingModeComboBoxItem
        {
            public RoutingModeComboBoxItem(RoutingModes mode, string name, string tooltip, bool is_licensed, TabPage tab_page)
            {
                Mode = mode;
                Name = name;
                Tooltip = tooltip;
                IsLicensed = is_licensed;
                TabPage = tab_page;
            }

            public RoutingModes Mode { get; }

            public string Name { get; }

            public string? Tooltip { get; }

            public bool IsLicensed { get; }

            /// <summary>
            /// Nullable, so readers must allow for a mode with no tab page.
            /// </summary>
            public TabPage? TabPage { get; }
        }

        /// <summary>
        /// None starts at 0, and the values count up to Logging at 5.
        /// </summary>
        private enum RouteFormTab
        {
            None,
            Mode,
            Import,
            Profiling,
            Rules,
            Logging,
            /// <summary>
            /// Setting Cascading to 7 skips 6, so the members after it run on from 7: Processing is
            /// 8, and so on up to Enhancement at 12.
            /// </summary>
            Cascading = 7,
            Processing,
            Ocr,
            Schedule,
            Identifiers,
            Enhancement,
        }
    }
}
