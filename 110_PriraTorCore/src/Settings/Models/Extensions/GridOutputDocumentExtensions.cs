/*
 * Gives grid output document configurations the same uid lookup and duplicate-name pruning as
 * input documents. Uid matching is ordinal and ignores case; name matching uses current-culture
 * rules that ignore case.
 */
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Settings.Models.Extensions;

internal static class GridOutputDocumentExtensions
{
  public static bool ContainsUid( this IEnumerable<GridOutputDocumentConfiguration> collection, string uid )
    => collection.Any( document => string.Equals( document.Uid, uid, StringComparison.OrdinalIgnoreCase ) );

  /// <summary>
  /// Throws InvalidOperationException when no uid matches, so callers check with ContainsUid first.
  /// </summary>
  public static GridOutputDocumentConfiguration ItemByUid( this IEnumerable<GridOutputDocumentConfiguration> collection, string uid )
    => collection.First( document => string.Equals( document.Uid, uid, StringComparison.OrdinalIgnoreCase ) );

  /// <summary>
  /// The first document with a given name wins. Later duplicates are logged as warnings and left
  /// out of the returned new list.
  /// </summary>
  public static List<GridOutputDocumentConfiguration> RemoveDuplicateNames( this List<GridOutputDocumentConfiguration> collection, ILogger logger )
  {
    var result = new Dictionary<string, GridOutputDocumentConfiguration>( collection.Count, StringComparer.CurrentCultureIgnoreCase );

    foreach ( var document in collection )
    {
      if ( result.ContainsKey( document.Name ) )
      {
        logger.LogWarning( $"Removing {nameof( GridOutputDocumentConfiguration )} with duplicate name: Name='{document.Name}' Uid={document.Uid}" );
      }
      else
      {
        result.Add( document.Name, document );
      }
    }

    return result.Values.ToList();
  }
}
