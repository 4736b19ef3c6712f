/*
 * Copies a TRIM.SDK record type's name, uri, and replace and version permissions into a plain
 * object, returning null for a null record type.
 */
using System;
using TRIM.SDK;

namespace PriraTor.Connectors.TrimNet.Library
{
    public class RecordTypeInfo
    {
        internal static RecordTypeInfo? FromRecordType(TRIM.SDK.RecordType? record_type)
        {
            if (record_type == null)
            {
                return null;
            }

            // HasElectronicStore is true for every store type except NEVER.
            var record_type_info = new RecordTypeInfo
            {
                Name = record_type.Name,
                Uri = record_type.Uri.Value,

                AllowReplace = record_type.AllowReplace,
                AllowVersions = record_type.AllowVersions,
                HasElectronicStore = record_type.StoreType != RecordStoreType.NEVER
            };

            return record_type_info;
        }

        public string Name { get; set; }

        public long Uri { get; set; }

        public bool AllowReplace { get; set; }

        public bool AllowVersions { get; set; }

        public bool HasElectronicStore { get; set; }
    }
}
