/*
 * Sides a Kfi panel can dock to: bottom, left or right, with no top option unlike
 * ThumbnailPanelDock; Bottom is the default value zero.
 */
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Models.Auditing;
using PriraTor.Configuration.Models.Importing;
using PriraTor.Core.Common;
using PriraTor.Core.Configuration;
using PriraTor.Core.Kfis;
using PriraTor.Core.Models;
using PriraTor.Core.Settings.Serialisers;
using PriraTor.Desktop.UI.Wpf.Presenters;
using System.Windows;

namespace PriraTor.Desktop.UI.Wpf.ViewModels
{
    internal enum KfiPanelDock
    {
        Bottom,
        Left,
        Right
    }
}
