/*
 * Describes one upload field: its name, allowed and chosen type names, value, flags and length
 * limits. As a struct it is copied on every read, so edits must be written back.
 */
namespace PriraTor.Connectors.TrimNet.Library
{
    public struct UploadFieldInfo
    {
        public string FieldName { get; set; }

        public string[] FieldTypes { get; set; }

        public string SelectedType { get; set; }

        public string Value { get; set; }

        public bool isIgnored { get; set; }

        public bool isUserCustom { get; set; }

        public bool IsCustomLookup { get; set; }

        public int SystemMaxLength { get; set; }

        public int UserMaxLengthDefault { get; set; }
    }
}
