namespace PriraTor.Core.IO;

public enum PathComparisonResults
{
    /// <summary>
    /// These values are not a sort order: Different -1, Equal 0, Child 1.
    /// </summary>
    Different = -1,
    Equal = 0,
    Child = 1,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    SourceIsWithinTarget = Child,
}
