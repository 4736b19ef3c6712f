/*
 * Maps a field name to a search field; TField is covariant.
 */
namespace PriraTor.Connectors.VelviNix.Financials.Common;

internal interface ISearchElementFieldMapper<out TField>
{
    TField Map(string field_name);
}
