/*
 * Builds lookup choices from the valid values of one attribute in a content server category.
 * SettingDefinitions declares four text settings, and LookupValuesAsync reads them back by the
 * same keys. It then creates a client through the shared connector and fetches the category
 * definition. If an attribute set is named, the search narrows to the attributes inside that set.
 * Each valid value is then turned into a name/value pair according to the attribute's type.
 * Failures inside the lookup, including thrown exceptions, are returned as a result rather than
 * propagated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Extensions;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Actions.Lookup;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using Microsoft.Extensions.Logging;
using AlraVia.ContentServer.Rest.Api.Clients;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Actions
{
    internal class LookupCategoryAttributeValues : ILookup
    {
        /// <summary>
        /// Setting keys shared by SettingDefinitions and LookupValuesAsync; renaming one side only
        /// would make the indexer read a different setting.
        /// </summary>
        private const string CategoryId = "CategoryId";
        private const string AttributeSetName = "AttributeSetName";
        private const string AttributeName = "AttributeName";
        private const string DateFormat = "DateFormat";
        /// <summary>
        /// Source of the clients; a new client is requested on every lookup call rather than cached
        /// here.
        /// </summary>
        private readonly Connector _connector;

        public LookupCategoryAttributeValues(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(IContext context, ISettings settingDefinitions)
        {
            // The empty default means an unset category id fails the long parse below and yields
            // InvalidSettings.
            settingDefinitions.AddTextSetting(CategoryId, "Category ID", "The category the attribute belongs to.", default(TextBoxValidations), "");
            settingDefinitions.AddTextSetting(AttributeSetName, "Attribute Set", "The name of the attribute set if applicable.", default(TextBoxValidations), "");
            settingDefinitions.AddTextSetting(AttributeName, "Attribute", "The name of the attribute.", default(TextBoxValidations), "");
            // The quoted hyphens are literal, so the output always uses '-' between year, month
            // and day, whatever date separator the culture uses.
            settingDefinitions.AddTextSetting(DateFormat, "Date Format", "The format to use for date values.", default(TextBoxValidations), "yyyy'-'MM'-'dd");
            return true;
        }

        public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, ISettings lookupSettings, CancellationToken cancellationToken)
        {
            try
            {
                // A failed client creation is passed back unchanged apart from being converted to
                // the lookup result type.
                var (createContentServerClientResult, contentServerClient) = _connector.CreateContentServerClient(context.Logger, connectionSettings);
                if (createContentServerClientResult.Status != StatusCodes.Success)
                {
                    return createContentServerClientResult.AsType<LookupValuesResult>();
                }

                var categoryIdString = lookupSettings[CategoryId].Value;
                var attributeSetName = lookupSettings[AttributeSetName].Value;
                var attributeName = lookupSettings[AttributeName].Value;
                var dateFormat = lookupSettings[DateFormat].Value;

                // Empty or non-numeric text such as "12a" stops here before any request is made.
                if (!long.TryParse(categoryIdString, out var categoryId))
                {
                    context.Logger.LogWarning($"Category id is not valid: Value={categoryIdString}");
                    return new LookupValuesResult(StatusCodes.InvalidSettings, $"Category id is not valid: Value={categoryIdString}");
                }

                // The attribute set name is optional, but the attribute name is required.
                if (string.IsNullOrEmpty(attributeName))
                {
                    context.Logger.LogWarning("Attribute name is required to perform this operation.");
                    return new LookupValuesResult(StatusCodes.InvalidSettings, "Attribute name is required to perform this operation.");
                }

                context.Logger.LogInformation($"Getting category info: CategoryId={categoryId}");
                var query = new CategoryDefinitionQuery(context.Logger, contentServerClient);
                var categoryResult = await query.QueryByIdAsync(categoryId, cancellationToken).ConfigureAwait(false);
                if (!categoryResult.Success)
                {
                    return categoryResult.ToActionResult<LookupValuesResult>();
                }
                var category = categoryResult.Value;
                var attributes = category.Attributes;

                // When a set name is given, the top-level attribute with that display name is
                // treated as the set. The attributes of its first value replace the search list.
                // If that value or its attributes are missing, the list becomes empty and the
                // search below reports the attribute as not found.
                if (!string.IsNullOrEmpty(attributeSetName))
                {
                    // Matching ignores case using the current culture, and the first match wins if
                    // display names repeat.
                    var attributeSet = attributes.FirstOrDefault(i => string.Equals(i.DisplayName, attributeSetName, StringComparison.CurrentCultureIgnoreCase));
                    if(attributeSet != null)
                    {
                        attributes = attributeSet.Values.FirstOrDefault()?.Attributes?.ToList() ?? new List<AttributeInfo>();
                    }
                    else
                    {
                        context.Logger.LogWarning($"Could not find attribute set '{attributeSetName}'.");
                        return new LookupValuesResult(StatusCodes.InvalidSettings, $"Could not find attribute set '{attributeSetName}'.");
                    }
                }
                // Searches either the category's top-level attributes or the set's attributes,
                // depending on the branch above.
                var attribute = attributes.FirstOrDefault(i => string.Equals(i.DisplayName, attributeName, StringComparison.CurrentCultureIgnoreCase));
                if (attribute == null)
                {
                    context.Logger.LogWarning($"Could not find attribute '{attributeName}'.");
                    return new LookupValuesResult(StatusCodes.InvalidSettings, $"Could not find attribute '{attributeName}'.");
                }

                var lookupValues = new List<LookupValue>();
                // An attribute with no valid values gives a successful, empty list, and its type
                // is never checked.
                foreach (var validValue in attribute.ValidValues)
                {
                    var attributeType = attribute.Type;
                    switch (attributeType)
                    {
                        case AttributeTypes.DatePopup:
                            // Each cast assumes the value is boxed as exactly that type. Any other
                            // boxed type throws InvalidCastException, which the catch below turns
                            // into InvalidSettings.
                            var dateValue = (DateTime)validValue;
                            // Formatting uses the configured pattern with the current culture, and
                            // the same text serves as both display name and stored value.
                            lookupValues.Add(new LookupValue { Name = dateValue.ToString(dateFormat), Value = dateValue.ToString(dateFormat) });
                            break;
                        case AttributeTypes.IntegerPopup:
                            var integerValue = (long)validValue;
                            // Invariant culture keeps output stable across cultures, so 1234.5
                            // becomes "1234.5" rather than "1234,5".
                            lookupValues.Add(new LookupValue { Name = integerValue.ToString(CultureInfo.InvariantCulture), Value = integerValue.ToString(CultureInfo.InvariantCulture) });
                            break;
                        case AttributeTypes.RealPopup:
                            var realValue = (double)validValue;
                            lookupValues.Add(new LookupValue { Name = realValue.ToString(CultureInfo.InvariantCulture), Value = realValue.ToString(CultureInfo.InvariantCulture) });
                            break;
                        case AttributeTypes.StringPopup:
                            var stringValue = (string)validValue;
                            lookupValues.Add(new LookupValue { Name = stringValue, Value = stringValue });
                            break;
                        // Returning here discards any values already collected.
                        default:
                            context.Logger.LogWarning($"Attribute type not supported: Value='{attribute.Type}'.");
                            return new LookupValuesResult(StatusCodes.InvalidSettings, $"Attribute type not supported: Value='{attribute.Type}'.");
                    }
                }

                return new LookupValuesResult(StatusCodes.Success, lookupValues);
            }
            catch (Exception ex)
            {
                // Any exception, including bad casts and a date format the formatter rejects,
                // becomes InvalidSettings carrying the exception message.
                context.Logger.LogWarning(ex, ex.ToString());
                return new LookupValuesResult(StatusCodes.InvalidSettings, ex.Message);
            }
        }
    }
}
