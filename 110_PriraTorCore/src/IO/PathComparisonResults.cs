namespace PriraTor.Core.IO;

public enum PathComparisonResults
{
    /// <summary>
    /// These values are not a sort order: Different -1, Equal 0, Child 1.
    /// </summary>
    Different = -1,
    Equal = 0,
    Child = 1
}
