using PriraTor.Documents.Abstractions;
using System;

namespace PriraTor.Desktop.UI.Wpf.MainViewer;

/// <summary>
/// Thumbnail selection changed event arguments
/// </summary>
internal class ActiveThumbnailChangedEventArgs :
    EventArgs
{
    /// <summary>
    /// The thumbnail bar index of the active thumbnail
    /// </summary>
    public int ActiveIndex { get; init; }

    /// <summary>
    /// The active thumbnail page
    /// </summary>
    public required IFilePageReference Page { get; init; }
}
