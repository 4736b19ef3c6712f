using System.Drawing;

namespace PriraTor.Kfis.Models;

/// <summary>
/// Index zone within a page.
/// </summary>
public class FieldZone
{
    /// <summary>
    /// Page the zone Area belongs to.
    /// </summary>
    public int PageNumber { get; set; }
    public Rectangle Area { get; set; }
}
