/*
 * Turns a registration point configuration into drawing geometry: its position as a Point, its
 * bounding rectangle, and a search rectangle scaled by a percentage around that rectangle's
 * center.
 */
using PriraTor.Configuration.Models;
using PriraTor.Drawing.Extensions;

namespace PriraTor.Core.Settings.Models.Extensions;

public static class KfiPointExtensions
{
  public static System.Drawing.Point ToPoint( this KfiPointConfiguration registration_point ) => new( registration_point.PosX, registration_point.PosY );

  /// <summary>
  /// Min and max normalize the edges, so swapped Left/Right or Top/Bottom still give a non-negative
  /// width and height.
  /// </summary>
  public static System.Drawing.Rectangle Area( this KfiPointConfiguration point )
    => System.Drawing.Rectangle.FromLTRB(
      Math.Min( point.Left, point.Right ),
      Math.Min( point.Top, point.Bottom ),
      Math.Max( point.Left, point.Right ),
      Math.Max( point.Top, point.Bottom )
    );

  /// <summary>
  /// Example: a 100x40 area centered at (200,100) with SearchAreaPercent 150 gives a 150x60 search
  /// area, x=200-75=125 and y=100-30=70, so the rectangle runs from (125,70) to (275,130).
  /// </summary>
  public static System.Drawing.Rectangle SearchArea( this KfiPointConfiguration point )
  {
    var area = point.Area();
    var point_center = area.Center();
    var search_area_width = Convert.ToInt32( Math.Round( area.Width * ( point.SearchAreaPercent / 100d ), MidpointRounding.AwayFromZero ) );
    var search_area_height = Convert.ToInt32( Math.Round( area.Height * ( point.SearchAreaPercent / 100d ), MidpointRounding.AwayFromZero ) );
    var x = Convert.ToInt32( point_center.X - Math.Round( search_area_width / 2d, MidpointRounding.AwayFromZero ) );
    var y = Convert.ToInt32( point_center.Y - Math.Round( search_area_height / 2d, MidpointRounding.AwayFromZero ) );

    // Every edge is clamped at zero, so near the origin the rectangle is cut off rather than
    // shifted.
    return System.Drawing.Rectangle.FromLTRB( Math.Max( 0, x ), Math.Max( 0, y ), Math.Max( 0, x + search_area_width ), Math.Max( 0, y + search_area_height ) );
  }
}
