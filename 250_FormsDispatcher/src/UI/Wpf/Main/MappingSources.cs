/*
 * Holds two shared MappingSourceModel entries, each with a display label and a null third
 * argument.
 */
namespace Forms_Dispatcher.UI.Wpf.Main;


internal static class MappingSources
{
    public static readonly MappingSourceModel Ignore = new(MappingSourceTypes.Ignore, "(ignore)", null);
    public static readonly MappingSourceModel StaticValue = new(MappingSourceTypes.StaticValue, "(static value)", null);
}
