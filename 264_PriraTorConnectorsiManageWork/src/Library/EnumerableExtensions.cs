namespace PriraTor.Connectors.iManageWork.Library;

/// <summary>Sequence helpers the search handlers call.</summary>
internal static class EnumerableExtensions
{
    /// <summary>The first item, or the type's default when the sequence is empty.</summary>
    public static T? BeltafenFirstOrDefault<T>(this IEnumerable<T> source) => source.FirstOrDefault();
}
