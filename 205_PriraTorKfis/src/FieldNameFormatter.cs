/*
 * Builds display names such as "1. Name" from a KFI's field list, numbering fields from 1.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Kfis
{
    public static class FieldNameFormatter
    {
        public static IEnumerable<string> GetNumberedFieldNames(KfiConfiguration kfi, int count = -1)
        {
            // The default of -1 numbers every field in the configuration.
            if (count == -1)
            {
                count = kfi.Fields.Count;
            }

            return Enumerable.Range(0, count).Select(i => GetNumberedFieldName(kfi, i));
        }

        public static string GetNumberedFieldName(KfiConfiguration kfi, int field_index)
        {
            return $"{field_index + 1}. {kfi.Fields[field_index].Name}";
        }
    }
}
