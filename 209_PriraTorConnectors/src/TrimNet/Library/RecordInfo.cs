/*
 * Copies a TRIM.SDK record's main properties, including its record type via
 * RecordTypeInfo.FromRecordType, into a plain object, returning null for a null record.
 */
using System;
using TRIM.SDK;

namespace PriraTor.Connectors.TrimNet.Library
{
    public class RecordInfo
    {
        internal static RecordInfo? FromRecord(TRIM.SDK.Record? record)
        {
            if (record == null)
            {
                return null;
            }
            // A record counts as a container when the record says so or when its record type's
            // usual behaviour is anything other than Document.
            var record_info = new RecordInfo
            {
                Title = record.Title,
                Uri = record.Uri.Value,
                Number = record.Number,
                IsElectronic = record.IsElectronic,
                IsContainer = record.IsContainer || record.RecordType.UsualBehaviour != RecordBehaviour.Document,
                Extension = record.Extension,
                RecordType = RecordTypeInfo.FromRecordType(record.RecordType),
            };

            try
            {
                // Reading the modified date can throw; any failure is swallowed so the conversion
                // still succeeds, with DateModified left at DateTime.MinValue.
                record_info.DateModified = (DateTime)record.DateModified;
            }
            catch
            { }

            try
            {
                // Same pattern: if the checked-out path cannot be read, CheckedOutPath stays null.
                record_info.CheckedOutPath = record.CheckedOutPath;
            }
            catch
            { }

            return record_info;
        }

        public string Title { get; set; }

        public long Uri { get; set; }

        public string Number { get; set; }

        public bool IsElectronic { get; set; }

        public bool IsContainer { get; set; }

        public string Extension { get; set; }

        public RecordTypeInfo RecordType { get; set; }

        public DateTime DateModified { get; set; }

        public string CheckedOutPath { get; set; }
    }
}
