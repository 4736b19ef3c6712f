/*
 * Resolves and filters grid input document configurations: finding the output document that an
 * input document refers to within a field, matching input documents by uid with a fallback to
 * name, and dropping later entries whose names repeat. Uid matches are ordinal and ignore case.
 * Failed lookups are logged as warnings and yield null, except ItemByUid, which throws when
 * nothing matches.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.LineItems;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Settings.Models.Extensions;

internal static class GridInputDocumentExtensions
{
  /// <summary>
  /// Returns the field's output document named by this input document's reference. It returns null
  /// when the reference is empty, when no output document matches (logged as a warning), or when
  /// anything in the lookup throws (logged as an error).
  /// </summary>
  public static GridOutputDocumentConfiguration OutputDocument( this GridInputDocumentConfiguration document, KfiFieldConfiguration field, ILogger logger )
  {
    try
    {
      if ( !document.OutputDocument.IsEmpty )
      {
        var output_document = field.GridOutputDocumentOrNullByNamedReference( document.OutputDocument );

        if ( output_document is not null )
        {
          return output_document;
        }

        logger.LogWarning( $"Could not find grid output document by uid '{document.OutputDocument.Uid}' or name '{document.OutputDocument.Name}'" );
      }
    }
    catch (Exception ex)
    {
      logger.LogError( "{ex}", ex );
    }

    return null;
  }

  public static bool ContainsUid( this IEnumerable<GridInputDocumentConfiguration> collection, string uid )
    => collection.Any( document => string.Equals( document.Uid, uid, StringComparison.OrdinalIgnoreCase ) );

  public static GridInputDocumentConfiguration ItemByUid( this IEnumerable<GridInputDocumentConfiguration> collection, string uid )
    => collection.First( document => string.Equals( document.Uid, uid, StringComparison.OrdinalIgnoreCase ) );

  /// <summary>
  /// Tries the link's uid first and falls back to its name only when no uid matches. A null link
  /// returns null without logging anything.
  /// </summary>
  public static GridInputDocumentConfiguration FindItem( this IEnumerable<GridInputDocumentConfiguration> collection, GridDocumentLink link, ILogger logger )
  {
    GridInputDocumentConfiguration document = null;

    if ( link is { } )
    {
      document = collection.FirstOrDefault( document => string.Equals( document.Uid, link.Uid, StringComparison.OrdinalIgnoreCase ) );

      if ( document is null )
      {
        document = collection.FirstOrDefault( document => string.Equals( document.Name, link.Name, StringComparison.OrdinalIgnoreCase ) );

        if ( document is null )
        {
          logger.LogWarning( $"Could not find grid input document: {link}" );
        }
      }
    }

    return document;
  }

  /// <summary>
  /// Keeps the first document for each name, compared with current-culture rules that ignore case,
  /// so "Invoice" and "INVOICE" collapse to the earlier one. Later duplicates are logged and left
  /// out of the new list, and the input list is not changed.
  /// </summary>
  public static List<GridInputDocumentConfiguration> RemoveDuplicateNames( this List<GridInputDocumentConfiguration> collection, ILogger logger )
  {
    var result = new Dictionary<string, GridInputDocumentConfiguration>( collection.Count, StringComparer.CurrentCultureIgnoreCase );

    foreach ( var document in collection )
    {
      if ( result.ContainsKey( document.Name ) )
      {
        logger.LogWarning( $"Removing {nameof( GridInputDocumentConfiguration )} with duplicate name: Name='{document.Name}' Uid={document.Uid}" );
      }
      else
      {
        result.Add( document.Name, document );
      }
    }

    return result.Values.ToList();
  }
}
