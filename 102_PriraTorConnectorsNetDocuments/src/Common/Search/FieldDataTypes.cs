/*
 * Names the data types a field can have: String, Boolean or Number.
 */
namespace PriraTor.Connectors.NetDocuments.Common.Search
{
    public enum FieldDataTypes
    {
        String,
        Boolean,
        Number
    }
}
