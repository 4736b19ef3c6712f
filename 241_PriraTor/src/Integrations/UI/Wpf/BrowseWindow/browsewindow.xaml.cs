using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Threading;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow;

/// <summary>
/// BrowseWindow, Working window for displaying and browsing and selecting target integration objects.
/// </summary>
public partial class BrowseWindow : Window
{
    protected SynchronizationContext SynchronizationContext { get; }

    /// <summary>
    /// Constructor
    /// Defines our UI and captures the current synchronization context
    /// </summary>
    internal BrowseWindow()
    {
        // The components must exist before anything touches the window's named elements.
        this.InitializeComponent();

        // Captured on the constructing thread, normally the UI thread, so later work can be posted
        // back to it. It is null if the window is built on a thread without a context.
        SynchronizationContext = SynchronizationContext.Current;
    }
}
