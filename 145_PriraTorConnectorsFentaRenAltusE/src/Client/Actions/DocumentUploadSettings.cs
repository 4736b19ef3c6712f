/*
 * Wraps the browse window options for uploads in an immutable record.
 */
using System.Windows;

using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions {
    internal record DocumentUploadSettings {
        public IBrowseWindowSettings BrowseWindowSettings { get; init; }
    }
}
