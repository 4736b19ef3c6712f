/*
 * Defines helper types nested in the route form: an enumeration naming its tabs, string constants
 * identifying import settings, and an immutable item that pairs a routing mode with its display
 * text, tooltip, licensing flag and tab page. The types hold no shared state and need no call
 * order.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Security.Cryptography;
using System.Windows.Forms;

using PriraTor.Configuration.Models;
using PriraTor.Core.Application;
using PriraTor.Core.Encoding;
using PriraTor.Core.Extensions;
using PriraTor.Core.Sdk.Support.Connectors.Specifications;
using PriraTor.Core.Security;
using PriraTor.Core.ServiceFacades;
using PriraTor.Settings.Configuration;
using PriraTor.Integrations.TokenServices;

using PriraTor.Desktop.CommandLine;
using PriraTor.Desktop.Components.ConnectorManager.Runtime;
using PriraTor.Desktop.Components.ConnectorManager.UI;
using PriraTor.Desktop.Components.GroupFeatures.Services;
using PriraTor.Desktop.Components.Gui.Services;
using PriraTor.Desktop.Components.Imaging;
using PriraTor.Desktop.Controls;
using PriraTor.Desktop.Extensions;
using PriraTor.Desktop.Helpers;
using PriraTor.Desktop.Properties;
using PriraTor.Desktop.Routing.UI.Wpf.Logic.WildcardSettings;
using PriraTor.Desktop.Routing.UI.Wpf.RouteEditor;
using PriraTor.Desktop.Routing.UI.Wpf.Services.WildcardToken;
using PriraTor.Desktop.Messaging;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.WinForms;

using MediatR;

namespace PriraTor.Desktop.Dialogs;

partial class Route_Form : FenveTia, IRouteEditorPresenter
{
    private enum RouteFormTab
    {
        /// <summary>
        /// None is zero, so a default-initialized field of this type reads as no tab.
        /// </summary>
        None = 0,
        Mode,
        Import,
        Profiling,
        Rules,
        Logging,
        /// <summary>
        /// The explicit 7 leaves 6 unassigned, and the members after it count on from there, so
        /// Processing is 8 and Enhancement is 12.
        /// </summary>
        Cascading = 7,
        Processing,
        Ocr,
        Schedule,
        Identifiers,
        Enhancement,
    }

    private static class ImportSettingsIds
    {
        /// <summary>
        /// nameof makes each constant's value equal its own name, here "MoveLargeDocuments", so
        /// renaming the constant also changes the string.
        /// </summary>
        public const string MoveLargeDocuments = nameof(MoveLargeDocuments);
        public const string ImportSources = nameof(ImportSources);
    }

    private class RoutingModeComboBoxItem
    {
        public RoutingModes Mode { get; }

        public string Name { get; }

        public string Tooltip { get; }

        public bool IsLicensed { get; }

        public TabPage TabPage { get; }

        /// <summary>
        /// All properties are get-only and set only here, so an item cannot change after
        /// construction.
        /// </summary>
        public RoutingModeComboBoxItem(RoutingModes mode, string name, string tooltip, bool is_licensed, TabPage tab_page)
        {
            Mode = mode;
            Name = name;
            Tooltip = tooltip;
            IsLicensed = is_licensed;
            TabPage = tab_page;
        }
    }
}
