/*
 * Converts a payment field's posted value into a metadata tree. Only the first value is used, and
 * a null or empty value gives a result whose Data is null. Text that is not JSON becomes a single
 * item keyed by the field name. Valid JSON is mapped recursively by objToMetadata.
 */
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Web.Models.Shared.Fields.Results;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Translators
{
    class PaymentFieldTranslator : MvcFieldValueTranslator<PaymentField>
    {
        protected override IFieldResult<PaymentField> Translate(string[] values, PaymentField field)
        {
            return new PaymentFieldResult(field)
            {
                Data = getPaymentFieldData(values.FirstOrDefault(), field)
            };
        }

        private IMetaDataItem getPaymentFieldData(string rawData, PaymentField field)
        {
            if (string.IsNullOrEmpty(rawData))
            {
                return null;
            }

            JToken json;
            try
            {
                json = JToken.Parse(rawData);
            }
            catch
            {
                // Any parse failure, such as a plain reference string, keeps the raw text as one
                // item rather than failing the translation.
                return new SingleMetadataItem(field.FieldName, rawData, null);
            }

            return objToMetadata(json, field.FieldName);
        }

        /// <summary>
        /// Arrays become collections whose elements are all named "value", objects become groups
        /// keyed by property name, and scalars become single items; for example
        /// {"amount":5,"items":[1,2]} under field "Pay" gives an object "Pay" holding single
        /// "amount" and a collection "items" of two "value" items. A missing id falls back to
        /// "array", "object" or "value".
        /// </summary>
        private static IMetaDataItem objToMetadata(JToken json, string id = null)
        {
            switch (json)
            {
                case JArray jArray:
                    var items = jArray
                        .Select(t => objToMetadata(t, "value"))
                        .ToArray();
                    return new CollectionMetadataItem(id ?? "array", items);
                case JObject jObject:
                    var obj = new ObjectMetadataItem(id ?? "object");
                    foreach (var item in jObject.Properties().Select(p => objToMetadata(p.Value, p.Name)))
                    {
                        obj.Add(item);
                    }
                    return obj;
                case JValue jValue:
                    return new SingleMetadataItem(id ?? "value", jValue.Value<string>(), null);
                default:
                    // Any other token kind maps to null.
                    return null;

            }
        }
    }
}
