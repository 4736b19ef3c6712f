/*
 * Describes a user field by name, field type, length and lookup set name, storing values only.
 */
namespace PriraTor.Connectors.TrimNet.Library
{
    public class FieldDefinitionInfo
    {
        public string Name { get; set; }

        public UserFieldTypes FieldType { get; set; }

        public int Length { get; set; }

        public string LookupSet { get; set; }
    }
}
