using PriraTor.ObjectiveEcmApi.Common;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;

internal class CatalogueFieldValueParser
{
    /// <summary>
    /// Parse multiple catalogue fields from the given string.
    /// </summary>
    /// <param name="input_value">
    /// The delimited string containing the catalogue field values to parse.
    /// Each value contains three parts (Catalogue Id, Field Name, and Field Value) that are delimited by two
    /// sets of double bars.
    ///
    /// e.g. catalog-1||field-1||value-1||catalog-2||field-2||value-2
    /// </param>
    public IReadOnlyList<CatalogueFieldValue> ParseMany(string input_value)
    {
        // Split the string into individual parts
        var parts = input_value.Split(["||"], StringSplitOptions.None);

        // Values come in triples of catalogue id, field name and value. An empty string splits
        // into one part and so is rejected here.
        if (parts.Length % 3 != 0)
            throw new ArgumentException("CatalogueFieldValue string has invalid number of parts");

        var values = new List<CatalogueFieldValue>();
        // Parts are consumed three at a time; the check above guarantees i + 2 is in range.
        for (var i = 0; i < parts.Length; i += 3)
        {
            var value = new CatalogueFieldValue
            {
                CatalogueId = parts[i],
                FieldName   = parts[i + 1],
                FieldValue  = parts[i + 2]
            };
            values.Add(value);
        }

        return values;
    }
}
