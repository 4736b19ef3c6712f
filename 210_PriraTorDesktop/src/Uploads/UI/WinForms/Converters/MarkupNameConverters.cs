using System;
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Core.Imaging.Annotations;

namespace PriraTor.Desktop.Uploads.UI.WinForms.Converters
{
    /// <summary>
    /// Names shown in the upload editor's property grid for the markup font style; a style with
    /// several flags reads "Bold, Italic". An unknown name gives Regular.
    /// </summary>
    internal static class FontStyleConverter
    {
        public static string ToName(FontStyles font_style) => font_style.ToString();

        public static FontStyles FromName(string name) =>
            Enum.TryParse(name, true, out FontStyles font_style) ? font_style : FontStyles.Regular;
    }

    /// <summary>
    /// Names for the markup background; an unknown name gives Transparent.
    /// </summary>
    internal static class BackColourConverter
    {
        public static string[] GetNames() => Enum.GetNames<MarkupBackColours>();

        public static string ToName(MarkupBackColours back_colour) => back_colour.ToString();

        public static MarkupBackColours FromName(string name) =>
            Enum.TryParse(name, true, out MarkupBackColours back_colour) && Enum.IsDefined(back_colour) ? back_colour : MarkupBackColours.Transparent;
    }

    /// <summary>
    /// One markup justification holds a horizontal and a vertical position OR-ed together; the
    /// grid shows each half as a list of its own.
    /// </summary>
    internal static class JustificationPositionConverter
    {
        private static readonly (string Name, JustificationPositions Position)[] _horizontal =
        {
            ("Left", JustificationPositions.LeftJustified),
            ("Centre", JustificationPositions.CenteredHorizontally),
            ("Right", JustificationPositions.RightJustified),
        };

        private static readonly (string Name, JustificationPositions Position)[] _vertical =
        {
            ("Top", JustificationPositions.TopJustified),
            ("Middle", JustificationPositions.CenteredVertically),
            ("Bottom", JustificationPositions.BottomJustified),
        };

        private const JustificationPositions HORIZONTAL_MASK = JustificationPositions.CenteredHorizontally | JustificationPositions.RightJustified;
        private const JustificationPositions VERTICAL_MASK = JustificationPositions.CenteredVertically | JustificationPositions.BottomJustified;

        private static (string Name, JustificationPositions Position)[] For(JustificationTypes type) =>
            type == JustificationTypes.Vertical ? _vertical : _horizontal;

        public static string[] GetNames(JustificationTypes type) => For(type).Select(x => x.Name).ToArray();

        public static string ToName(JustificationTypes type, JustificationPositions position)
        {
            var part = position & (type == JustificationTypes.Vertical ? VERTICAL_MASK : HORIZONTAL_MASK);
            var names = For(type);
            return names.FirstOrDefault(x => x.Position == part).Name ?? names[0].Name;
        }

        public static JustificationPositions FromName(JustificationTypes type, string name)
        {
            var names = For(type);
            var match = names.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.CurrentCultureIgnoreCase));
            return match.Name is null ? names[0].Position : match.Position;
        }
    }
}
