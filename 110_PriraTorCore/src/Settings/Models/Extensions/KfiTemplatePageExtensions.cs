/*
 * Page-level checks for whether a template page has any omit zones and whether any of its
 * registration points is enabled; a null list counts as none.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Settings.Models.Extensions;

public static class KfiTemplatePageExtensions
{
  public static bool HasOmitZones( this KfiTemplatePageConfiguration page ) => page.OmitZones?.Any() == true;

  public static bool UseRegistrationPoints( this KfiTemplatePageConfiguration page )
    => page.RegistrationPoints is not null && page.RegistrationPoints.Any( point => point.PointEnabled );
}
