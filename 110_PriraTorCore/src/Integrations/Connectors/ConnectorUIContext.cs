namespace PriraTor.Core.Integrations.Connectors
{
  using PriraTor.Connectors.Sdk.Client;
  using PriraTor.Core.Abstractions.Progress;
  using PriraTor.Core.Common;

  /// <summary>
  /// Context for where connector UI should appear
  /// </summary>
  public record ConnectorUIContext
  {
    /// <summary>
    /// What types of dialogs to display
    /// </summary>
    public DialogFilter DialogFilter { get; init; }

    /// <summary>
    /// Only NoUI sets this; ForWindow leaves it false.
    /// </summary>
    public bool HeadlessMode { get; init; }


    /// <summary>
    /// Parent window to show any dialog from
    /// </summary>
    public required IWrappedWindowReference OwnerWindow { get; init; }

    /// <summary>
    /// Per-item progress reporting
    /// </summary>
    public required IItemProgressFactory ItemProgressFactory { get; init; }

    /// <summary>
    /// Create UI Context that doesn't show any dialog
    /// </summary>
    public static ConnectorUIContext NoUI(Microsoft.Extensions.Logging.ILogger logger)
    {
      // Null window and progress objects stand in so that connector code can use OwnerWindow and
      // ItemProgressFactory without null checks.
      return new ConnectorUIContext
      {
        DialogFilter = DialogFilter.None,
        HeadlessMode = true,
        OwnerWindow = new NullWindowReference(),
        ItemProgressFactory = new NullItemProgressFactory(logger),
      };
    }

    /// <summary>
    /// Allows every dialog type, parented to the given window.
    /// </summary>
    public static ConnectorUIContext ForWindow(IWrappedWindowReference window, IItemProgressFactory item_progress_factory)
    {
      return new ConnectorUIContext
      {
        DialogFilter = DialogFilter.All,
        OwnerWindow = window,
        ItemProgressFactory = item_progress_factory
      };
    }



  }
}
