/*
 * Copies the id number, name, title and uri of a TRIM.SDK classification into a plain object that
 * callers can use without the SDK type. A null classification gives null rather than an empty
 * object.
 */
using System;
using TRIM.SDK;

namespace PriraTor.Connectors.TrimNet.Library
{
    public class ClassificationInfo
    {
        internal static ClassificationInfo? FromClassification(TRIM.SDK.Classification? classification)
        {
            if (classification == null)
            {
                return null;
            }

            var classification_info = new ClassificationInfo
            {
                IdNumber = classification.IdNumber,
                Name = classification.Name,
                Title = classification.Title,
                Uri = classification.Uri.Value,
            };

            return classification_info;
        }

        public string IdNumber { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public long Uri { get; set; }
    }
}
