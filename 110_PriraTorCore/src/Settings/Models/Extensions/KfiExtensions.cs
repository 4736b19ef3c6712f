/*
 * Works on a KFI configuration: 1-based template page lookup, field and registration point
 * queries, redaction checks per output file, and template path handling. SetTemplatePath and
 * GetTemplatePath with an app context form a pair. The setter stores a file in the templates
 * folder by its bare file name, and the getter joins that folder back on.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.IO;

namespace PriraTor.Core.Settings.Models.Extensions;

public static class KfiExtensions
{
  /// <summary>
  /// Page numbers are 1-based, so the valid range is 1 to TemplatePages.Count. A null page list
  /// means no page exists.
  /// </summary>
  public static bool TemplatePageExists( this KfiConfiguration kfi, int page_number )
    => page_number > 0 && kfi.TemplatePages is not null && page_number <= ( kfi.TemplatePages.Count );

  public static KfiTemplatePageConfiguration TemplatePageByNumber( this KfiConfiguration kfi, int page_number )
  {
    if ( !kfi.TemplatePageExists( page_number ) )
    {
      return null;
    }

    // Converts the 1-based page number to a list index; for example, page 1 reads
    // TemplatePages[0].
    return kfi.TemplatePages[page_number - 1];
  }

  /// <summary>
  /// Returns a materialized list, and a null Fields list yields an empty sequence instead of null.
  /// </summary>
  public static IEnumerable<KfiFieldConfiguration> FieldsWithZoneOnPageNumber( this KfiConfiguration kfi, int page_number )
    => kfi.Fields?.Where( field => field.ZonePageNumber == page_number ).ToList() ?? Enumerable.Empty<KfiFieldConfiguration>();

  /// <summary>
  /// True only when some page has a registration point that is both enabled and marked for
  /// recognition. A null kfi, page list or point list gives false.
  /// </summary>
  public static bool HasRecognitionPoints( this KfiConfiguration kfi )
    => kfi?.TemplatePages?.Any( page =>
    {
      var registration_points = page.RegistrationPoints;

      if ( registration_points is null )
      {
        return false;
      }

      return registration_points.Any( point => point.PointEnabled && point.UseForRecognition );
    } ) == true;

  public static bool UsesFieldAsRoutingText( this KfiConfiguration kfi )
    => kfi?.Fields?.Any( f => f.UseFieldAsRoutingText ) == true;

  /// <summary>
  /// Only output files 1 and 2 are accepted; any other number throws ArgumentException.
  /// </summary>
  public static bool UsingKfiRedactionOnOutputFile( this KfiConfiguration kfi, int output_file_number ) =>
    output_file_number switch
    {
      1 => kfi.Fields.Any( field => field.BlackoutZoneOn1stOutputFile ),
      2 => kfi.Fields.Any( field => field.BlackoutZoneOn2ndOutputFile ),
      _ => throw new ArgumentException( $"{output_file_number} is not a valid {nameof( output_file_number )} must be 1 or 2", nameof( output_file_number ) )
    };

  public static string GetTemplatePath( this KfiConfiguration kfi, Core.Common.AppContext app_context )
  {
    if ( string.IsNullOrEmpty( kfi.TemplatePath ) )
    {
      return kfi.TemplatePath;
    }

    // A path equal to its own file name has no directory part, so it is taken as relative to the
    // templates folder. For example, "a.tif" becomes the templates folder combined with "a.tif",
    // while a path with a folder is returned unchanged.
    if ( kfi.TemplatePath == Path.GetFileName( kfi.TemplatePath ) )
    {
      return PathUtil.Combine( AppFolderPaths.KfiTemplates( app_context ), kfi.TemplatePath );
    }

    return kfi.TemplatePath;
  }

  /// <summary>
  /// Resolves a bare file name like the other overload, but against the directory the caller
  /// passes.
  /// </summary>
  public static string GetTemplatePath( this KfiConfiguration kfi, string templates_directory )
  {
    if ( string.IsNullOrEmpty( kfi.TemplatePath ) )
    {
      return kfi.TemplatePath;
    }

    if ( kfi.TemplatePath == Path.GetFileName( kfi.TemplatePath ) )
    {
      return PathUtil.Combine( templates_directory, kfi.TemplatePath );
    }

    return kfi.TemplatePath;
  }

  public static void SetTemplatePath( this KfiConfiguration kfi, Core.Common.AppContext app_context, string value )
  {
    if ( string.IsNullOrEmpty( value ) )
    {
      // A null or empty value is stored as given, and the getters return it without combining.
      kfi.TemplatePath = new PathSetting( value );

      return;
    }

    var path_directory = Path.GetDirectoryName( value );
    var templates_directory = AppFolderPaths.KfiTemplates( app_context );

    // The directory comparison is plain text that ignores case, so a differently written path to
    // the same folder is stored in full.
    kfi.TemplatePath = string.Equals( path_directory, templates_directory, StringComparison.CurrentCultureIgnoreCase )
      ? new PathSetting( Path.GetFileName( value ) )
      : new PathSetting( value );
  }
}
