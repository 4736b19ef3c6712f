/*
 * Builds a pick list from the valid values of one attribute in a content server category, for a
 * lookup configured by category ID, optional attribute set name, attribute name and date format.
 * LookupValuesAsync opens a client through the shared Connector, fetches the category, narrows to
 * the named attribute set's first row if one is given, then finds the attribute by display name.
 * It converts each valid value to text according to the attribute's type. Every failure, including
 * thrown exceptions, comes back as a LookupValuesResult rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using PriraTor.Connectors.Sdk.Client;
using IContext = PriraTor.Connectors.Sdk.Service.IContext;
using ISettings = PriraTor.Connectors.Sdk.Service.ISettings;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AlraVia.ContentServer.Service.Actions
{
	internal class LookupCategoryAttributeValues : ILookup
	{
		/// <summary>
		/// Setting keys shared by SettingDefinitions, which registers them, and LookupValuesAsync,
		/// which reads them back, so both must use the same constant.
		/// </summary>
		private const string CATEGORY_ID = "CategoryId";
		private const string ATTRIBUTE_SET_NAME = "AttributeSetName";
		private const string ATTRIBUTE_NAME = "AttributeName";
		private const string DATE_FORMAT = "DateFormat";
		
		private readonly Connector _connector;

		public LookupCategoryAttributeValues(Connector connector)
		{
			_connector = connector ?? throw new ArgumentNullException(nameof(connector));
		}

		public bool SettingDefinitions(IContext context, ISettings setting_definitions)
		{
			setting_definitions.AddTextSetting(CATEGORY_ID, "Category ID", "The category the attribute belongs to.");
			setting_definitions.AddTextSetting(ATTRIBUTE_SET_NAME, "Attribute Set", "The name of the attribute set if applicable.");
			setting_definitions.AddTextSetting(ATTRIBUTE_NAME, "Attribute", "The name of the attribute.");
			// The quoted hyphens are literal separators, so the default yields four-digit year,
			// month and day joined by hyphens.
			setting_definitions.AddTextSetting(DATE_FORMAT, "Date Format", "The format to use for date values.", TextBoxValidations.None, "yyyy'-'MM'-'dd");
			return true;
		}

		public async Task<LookupValuesResult> LookupValuesAsync(IContext context, ISettings connection_settings,
			ClientAuthorisation client_authorisation, ISettings lookup_settings, CancellationToken cancellation_token)
		{
			try
			{
				var (status_code, connection, error_message) = await _connector.CreateClientAsync(context.Logger, connection_settings).ConfigureAwait(false);
				if (status_code != StatusCodes.Success)
				{
					return new LookupValuesResult(status_code, error_message);
				}
			
				// The client is disposed on every exit path below, including the early error
				// returns.
				using (connection)
				{
					var category_id = lookup_settings[CATEGORY_ID].Value;
					var attribute_set_name = lookup_settings[ATTRIBUTE_SET_NAME].Value;
					var attribute_name = lookup_settings[ATTRIBUTE_NAME].Value;
					var date_format = lookup_settings[DATE_FORMAT].Value;

					// An empty, missing or non-numeric value such as "12a" fails here before any
					// server call is made.
					if (!long.TryParse(category_id, out var cat_id))
					{
						context.Logger.LogWarning($"Category id is not valid: Value={category_id}");
						return new LookupValuesResult(StatusCodes.UnrecoverableError, $"Category id is not valid: Value={category_id}");
					}

					if (string.IsNullOrEmpty(attribute_name))
					{
						context.Logger.LogWarning("Attribute name is required to perform this operation.");
						return new LookupValuesResult(StatusCodes.UnrecoverableError, $"Attribute name is required to perform this operation.");
					}
					
					context.Logger.LogInformation($"Getting category info: CategoryId={cat_id}");
					var cat_result = await connection.Instance.GetCategoryAsync(0, cat_id).ConfigureAwait(false);
					if (!cat_result.Success)
					{
						return new LookupValuesResult(cat_result.StatusCode, cat_result.ErrorMessage);
					}

					// Without an attribute set name, the attribute is searched among the
					// category's top-level attributes.
					var attributes = cat_result.Value.Attributes;

					if (!string.IsNullOrEmpty(attribute_set_name))
					{
						// Display names are compared case-insensitively in the current culture,
						// and the first match wins if names repeat.
						var attr_set = attributes.FirstOrDefault(i => string.Equals(i.DisplayName, attribute_set_name, StringComparison.CurrentCultureIgnoreCase));
						if (attr_set != null)
						{
							// Only the first row of the set is searched, and a set with no rows or
							// attributes becomes an empty list, so the search below then reports
							// the attribute as not found.
							attributes = (attr_set.Values as RowInfo[]).FirstOrDefault()?.Attributes?.ToList();
							attributes ??= [];
						}
						else
						{
							context.Logger.LogWarning($"Could not find attribute set '{attribute_set_name}'.");
							return new LookupValuesResult(StatusCodes.UnrecoverableError, $"Could not find attribute set '{attribute_set_name}'.");
						}
					}
					
					var attribute = attributes.FirstOrDefault(i => string.Equals(i.DisplayName, attribute_name, StringComparison.CurrentCultureIgnoreCase));
					
					if (attribute == null)
					{
						context.Logger.LogWarning($"Could not find attribute '{attribute_name}'.");
						return new LookupValuesResult(StatusCodes.UnrecoverableError, $"Could not find attribute '{attribute_name}'.");
					}
					
					var result = new List<ILookupValue>();
					// If ValidValues is empty, the loop never runs and the result is Success with
					// an empty list, even for an unsupported type.
					foreach (var v in attribute.ValidValues)
					{
						switch (attribute.Type)
						{
							// A value that can't be cast to the type its attribute declares
							// throws, and the outer catch reports that as UnrecoverableError.
							case AttributeTypes.DatePopup:
								{
									var value = (DateTime)v;
									result.Add(new LookupValue { Name = value.ToString(date_format), Value = value.ToString(date_format) });
									break;
								}
							case AttributeTypes.IntegerPopup:
								{
									var value = (long)v;
									// The invariant culture keeps the text independent of the
									// server's locale; for example, 1234 becomes "1234", with no
									// group separators.
									result.Add(new LookupValue { Name = value.ToString(CultureInfo.InvariantCulture), Value = value.ToString(CultureInfo.InvariantCulture) });
									break;
								}
							case AttributeTypes.RealPopup:
								{
									var value = (double)v;
									// Under the invariant culture, 1.5 is always written "1.5",
									// never "1,5".
									result.Add(new LookupValue { Name = value.ToString(CultureInfo.InvariantCulture), Value = value.ToString(CultureInfo.InvariantCulture) });
									break;
								}
							case AttributeTypes.StringPopup:
								{
									var value = (string)v;
									result.Add(new LookupValue { Name = value, Value = value });
									break;
								}
							default:
								{
									// This returns on the first value of an unsupported type,
									// dropping any values already collected.
									context.Logger.LogWarning($"Attribute type not supported: Value='{attribute.Type}'.");
									return new LookupValuesResult(StatusCodes.UnrecoverableError, $"Attribute type not supported: Value='{attribute.Type}'.");
								}
						}
					}
					return  new LookupValuesResult(StatusCodes.Success, result);
				}
			}
			catch (Exception ex)
			{
				// The full exception text is logged, while only its message goes back to the
				// caller.
				context.Logger.LogWarning(ex, ex.ToString());
				return new LookupValuesResult(StatusCodes.UnrecoverableError, ex.Message);
			}
		}
	}
}
