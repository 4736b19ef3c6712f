/*
 * Draws each browse-tree icon on first request and caches it in a dictionary keyed by letter plus
 * colour name. Every property getter goes through Tile, so repeated reads return the same Icon
 * object. The lock makes the lookup and the creation one step across threads.
 */
using System.Drawing;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Resources;

/// <summary>
/// The browse trees' 16x16 node icons: a coloured tile with the kind's letter, one per kind of
/// object, made once.
/// </summary>
internal static class Icons
{
    private static readonly Dictionary<string, Icon> Made = new();

    public static Icon CatalogueIcon => Tile("C", Color.SteelBlue);
    public static Icon CatalogueFieldIcon => Tile("f", Color.LightSteelBlue);
    public static Icon DocumentIcon => Tile("D", Color.RoyalBlue);
    public static Icon ElectronicObjectIcon => Tile("E", Color.MediumPurple);
    public static Icon FileIcon => Tile("F", Color.SaddleBrown);
    public static Icon FolderIcon => Tile("F", Color.Goldenrod);
    public static Icon GroupIcon => Tile("G", Color.SeaGreen);
    public static Icon KeywordLibraryIcon => Tile("L", Color.DarkCyan);
    public static Icon KeywordIcon => Tile("K", Color.CadetBlue);
    public static Icon LocationIcon => Tile("L", Color.IndianRed);
    public static Icon RepositoryIcon => Tile("R", Color.DimGray);
    public static Icon UserIcon => Tile("U", Color.OliveDrab);
    public static Icon WorkflowIcon => Tile("W", Color.DarkOrange);

    private static Icon Tile(string letter, Color colour)
    {
        // Joining letter and colour name keeps FileIcon and FolderIcon apart although both use
        // "F": their keys are "FSaddleBrown" and "FGoldenrod".
        var key = letter + colour.Name;

        lock (Made)
        {
            if (!Made.TryGetValue(key, out var icon))
            {
                using var bitmap = new Bitmap(16, 16);
                using (var graphics = Graphics.FromImage(bitmap))
                using (var brush = new SolidBrush(colour))
                using (var font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold, GraphicsUnit.Pixel))
                {
                    // The fill leaves a one-pixel transparent border, and the white letter is
                    // drawn at (3,2) in an 8-pixel bold font.
                    graphics.FillRectangle(brush, 1, 1, 14, 14);
                    graphics.DrawString(letter, font, Brushes.White, 3, 2);
                }

                // The icon wraps an HICON created from the bitmap, so it stays valid after the
                // bitmap is disposed at the end of this block. Cached icons are never removed or
                // disposed.
                icon = Icon.FromHandle(bitmap.GetHicon());
                Made[key] = icon;
            }

            return icon;
        }
    }
}
