namespace PriraTor.Core.Integrations.Connectors
{
  using System;

  /// <summary>
  /// Both values are required; CleanupInterval limits how often the delete runs and
  /// LogRetentionPeriod sets how far back entries are kept.
  /// </summary>
  internal record ConnectorTokenRepositoryCleanupOptions
  {
    /// <summary>
    /// Time between cleanup checks
    /// </summary>
    public required TimeSpan CleanupInterval { get; init; }

    /// <summary>
    /// Time to retain log entries
    /// </summary>
    public required TimeSpan LogRetentionPeriod { get; init; }
  };
}
