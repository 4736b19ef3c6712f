/*
 * Derives views of a KFI field configuration. These are the cleaned replace text, grid header
 * keywords with a fallback list, the field's position in an input file, whether an operator types
 * its value, and an enhancement order completed with defaults. Field lists also get a name
 * projection and a blank-name check.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Settings.Models.Extensions;

public static class KfiFieldExtensions
{
  /// <summary>
  /// Turns each CRLF into a single space and maps null to an empty string.
  /// </summary>
  public static string CleansedReplaceInputStringFrom( this KfiFieldConfiguration field ) =>
    field.ReplaceInputStringFrom?.Replace( "\r\n", " " ) ?? string.Empty;

  /// <summary>
  /// Uses the built-in keywords when the list is null, empty or holds only blank entries; otherwise
  /// it returns the non-blank entries. In the fallback case the shared static list itself is
  /// returned.
  /// </summary>
  public static List<string> GridHeaderKeywordsOrDefault( this KfiFieldConfiguration field )
    => field.GridHeaderKeywords?.Any( w => !string.IsNullOrWhiteSpace( w ) ) != true
     ? _defaultGridHeaderKeywords
     : field.GridHeaderKeywords.Where( w => !string.IsNullOrWhiteSpace( w ) ).ToList();

  public static string PositionInFile( this KfiFieldConfiguration field, KfiConfiguration kfi, SourceType source_type )
  {
    // For database sources the position is derived. If the first index file is XML, it is
    // "//file/" plus the name with spaces turned to underscores, so "Invoice No" gives
    // "//file/Invoice_No"; otherwise it is the field's Index as text. Other sources use the
    // configured PositionInFile.
    if ( source_type == SourceType.Database )
    {
      // Only the first index file's type decides the XML form.
      if ( kfi.IndexFiles.Count > 0 && kfi.IndexFiles[0].FileType == IndexFileTypes.Xml )
      {
        return "//file/" + field.Name.Replace( " ", "_" );
      }
      else
      {
        return field.Index.ToString();
      }
    }

    return field.PositionInFile;
  }

  /// <summary>
  /// The short form the field editor shows: the position as configured (no database source to derive it from).
  /// </summary>
  public static string PositionInFile( this KfiFieldConfiguration field, KfiConfiguration kfi )
    => field.PositionInFile( kfi, SourceType.NoSource );

  public static IEnumerable<string> Names( this IEnumerable<KfiFieldConfiguration> fields )
    => fields.Select( field => field.Name );

  public static bool HasInvalidFieldName( this IEnumerable<KfiFieldConfiguration> fields )
    => fields.Any( field => string.IsNullOrWhiteSpace( field.Name ) );

  public static bool SupportsAdhocRecognition( this KfiFieldConfiguration field )
    => field.RecognitionType != RecognitionTypes.Zone;

  /// <summary>
  /// A ZoneSearchToPageNumber of 0 means no search across further pages.
  /// </summary>
  public static bool UsesDiscoveryMultiPageSearch( this KfiFieldConfiguration field )
    => field.RecognitionType == RecognitionTypes.Recognition && field.ZoneSearchToPageNumber != 0;

  /// <summary>
  /// Checks run in order. Barcode sources and the current time or date fill the value
  /// automatically. The listed OCR, ICR, magnetic and MICR types are manual only without zone
  /// coordinates. Any other type is manual when it copies no previous field (0) and is not hidden
  /// from the operator.
  /// </summary>
  public static bool IsManuallyEntered( this KfiFieldConfiguration field )
  {
    if ( field.UseBarcode || field.UseBarcode2 || field.UseBatchHeaderBarcode || field.UseBatchHeaderBarcode2 || field.UseDoc2Barcode || field.UseDoc2Barcode2 )
    {
      return false;
    }

    if ( field.UseCurrentTime || field.UseTodaysDate )
    {
      return false;
    }

    if ( field.RecognitionType == RecognitionTypes.ICREngineFullText || field.RecognitionType == RecognitionTypes.Magnetic || field.RecognitionType == RecognitionTypes.ICREngineNumeric || field.RecognitionType == RecognitionTypes.MICR || field.RecognitionType == RecognitionTypes.OcrText )
    {
      return !field.ZoneCoordinates;
    }

    return field.PreviousValueField == 0 && !field.HideFieldFromOperator;
  }

  public static IEnumerable<FieldEnhancements> GetEnhancementOrder( this KfiFieldConfiguration field )
  {
    // A null order becomes empty, and the ToList copy keeps the configured list unchanged.
    var result = ( field.EnhancementOrder ?? [] ).ToList();
    // A fresh configuration supplies the default order, and each default missing from the
    // configured order is appended in default order. For example, configured [B] with defaults
    // [A,B,C] gives [B,A,C].
    var defaults = new KfiFieldConfiguration().EnhancementOrder;

    foreach ( var enhancement in defaults )
    {
      if ( !result.Contains( enhancement ) )
      {
        result.Add( enhancement );
      }
    }

    return result;
  }

  /// <summary>
  /// True for Recognition, or for OcrText with a find text set.
  /// </summary>
  public static bool RequiresRecognitionSearchResultZone( this KfiFieldConfiguration field ) =>
    field.RecognitionType == RecognitionTypes.Recognition
    || ( field.RecognitionType == RecognitionTypes.OcrText
      && !string.IsNullOrEmpty( field.OcrFindText ) );

  private static readonly List<string> _defaultGridHeaderKeywords =
    [
      "Description",
      "Qty",
      "Qty.",
      "GST",
      "Value",
      "Price",
      "Tax",
      "Quantity",
      "Amount",
      "Amt"
    ];
}
