/*
 * Builds and flattens in-memory category values. UpdateAttributeValueAsync takes a handle that
 * names a category, an optional attribute set, a row index and an attribute name. It looks up the
 * category definition to turn those names into ids, then writes the value into a caller-owned list
 * of CategoryValue objects, creating the category, set, rows and attribute entries as needed.
 * FlattenValues then turns such a list into one dictionary keyed by joined ids. The caller's list
 * is the only state that changes; definitions are only read through the query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest
{
    internal class CategoryValueBuilder
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Source of category definitions, used to map attribute and set names to ids.
        /// </summary>
        private readonly ICategoryDefinitionQuery _definitionQuery;

        public CategoryValueBuilder(ILogger logger, ICategoryDefinitionQuery definition_query)
        {
            _logger = logger;
            _definitionQuery = definition_query;
        }

        /// <summary>
        /// Matches on Id alone, so an existing entry keeps its own version even if category_version
        /// differs. A new entry starts with an empty name and is appended to the caller's list,
        /// which this method mutates.
        /// </summary>
        private CategoryValue GetOrCreateCategoryById(List<CategoryValue> categories, long category_id, int category_version)
        {
            var category = categories.FirstOrDefault((category) => category.Id == category_id);

            if (category is null)
            {
                _logger.LogInformation("Adding category: ID={CategoryId} (Version={Version})", category_id, category_version);

                category = new CategoryValue
                {
                    Id = category_id,
                    Name = string.Empty,
                    Version = category_version
                };

                categories.Add(category);
            }

            return category;
        }

        /// <summary>
        /// Turns a failed query result into an exception carrying the query's error message, so
        /// callers only see a definition or a throw.
        /// </summary>
        private async Task<CategoryInfo?> GetCategoryInfoAsync(long category_id, CancellationToken cancellation_token)
        {
            var result = await _definitionQuery.QueryByIdAsync(category_id, cancellation_token).ConfigureAwait(false);
            if (result.Success)
            {
                return result.Value;
            }
            else
            {
                throw new Exception($"Could not definition for category id {category_id}. Error = {result.ErrorMessage}");
            }
        }

        /// <summary>
        /// The definition is queried on every call with no caching here. The category is added to
        /// the list before that query, so a failing lookup still leaves the new category in the
        /// list. An empty or null SetName means a top-level attribute; otherwise the value goes
        /// into a row of the named set.
        /// </summary>
        public async Task UpdateAttributeValueAsync(List<CategoryValue> categories, CategoryAttributeHandle attribute_handle, object? value, CancellationToken cancellation_token)
        {
            // Retrieve category definition, create internal category value if missing

            var category = GetOrCreateCategoryById(categories, attribute_handle.CategoryId, attribute_handle.CategoryVersion);
            var category_info = await GetCategoryInfoAsync(attribute_handle.CategoryId, cancellation_token).ConfigureAwait(false);

            if (string.IsNullOrEmpty(attribute_handle.SetName))
            {
                // Names are resolved to ids through the definition, and entries are stored by that
                // id, so the same name always updates the same entry.
                var attribute_info = category_info.FindAttributeByName(attribute_handle.Name) ?? throw new Exception($"Could not find attribute info by name '{attribute_handle.Name}'");

                // Attribute

                if (!category.Attributes.TryGetValue(attribute_info.Id, out var attribute_value))
                {
                    attribute_value = new PrimitiveAttributeValue
                    {
                        Id = attribute_info.Id,
                        Name = attribute_info.DisplayName
                    };

                    category.Attributes[attribute_info.Id] = attribute_value;
                }

                attribute_value.Value = value;
            }
            else
            {
                // Attribute set

                var attribute_set_info = category_info.FindAttributeByName(attribute_handle.SetName) ?? throw new Exception($"Could not find attribute set info by name '{attribute_handle.SetName}'");

                if (!category.AttributeSets.TryGetValue(attribute_set_info.Id, out var attribute_set_value))
                {
                    attribute_set_value = new AttributeSetValue
                    {
                        Id = attribute_set_info.Id,
                        Name = attribute_set_info.DisplayName
                    };

                    category.AttributeSets[attribute_set_info.Id] = attribute_set_value;
                }

                // The attribute name is looked up inside the set's row definition, not at category
                // level.
                var attribute_info = attribute_set_info.RowInfo.FindAttributeByName(attribute_handle.Name) ?? throw new Exception($"Could not find attribute info by name '{attribute_handle.Name}'");

                UpdateAttributeSetRows(attribute_set_value, attribute_handle.RowIndex, attribute_info, value);
            }
        }

        /// <summary>
        /// Creates the row's attribute entry on first use, then overwrites its value on every call.
        /// </summary>
        private static void UpdateAttributeSetRow(RowValue row_value, AttributeInfo attribute_info, object? value)
        {
            if (!row_value.Attributes.TryGetValue(attribute_info.Id, out var attribute_value))
            {
                attribute_value = new PrimitiveAttributeValue
                {
                    Id = attribute_info.Id,
                    Name = attribute_info.DisplayName
                };

                row_value.Attributes[attribute_value.Id] = attribute_value;
            }

            attribute_value.Value = value;
        }

        /// <summary>
        /// Pads the row list with empty rows until row_index exists. For example, a row_index of 3
        /// on a set with one row adds three rows. A negative index adds nothing and goes straight
        /// to the indexer.
        /// </summary>
        private static void UpdateAttributeSetRows(AttributeSetValue attribute_set, int row_index, AttributeInfo attribute_info, object? value)
        {
            while (attribute_set.Rows.Count < (row_index + 1))
            {
                attribute_set.Rows.Add(new RowValue());
            }

            UpdateAttributeSetRow(attribute_set.Rows[row_index], attribute_info, value);
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so two categories with the same Id and the same
        /// attribute id make this throw.
        /// </summary>
        public static Dictionary<string, object?> FlattenValues(
            IEnumerable<CategoryValue> category_values)
        {
            var data = new Dictionary<string, object?>();

            foreach (var category in category_values)
            {
                foreach (var pair in FlattenAttributeCategoryValue(category))
                {
                    data.Add(pair.Key, pair.Value);
                }
            }

            return data;
        }

        private static IReadOnlyList<KeyValuePair<string, object?>> FlattenAttributeCategoryValue(
            CategoryValue category_value)
        {
            var data = new List<KeyValuePair<string, object?>>();

            foreach (var attribute_set in category_value.AttributeSets.Values)
            {
                // Row numbers in keys are 1-based. For example, category 5, set 7, second row,
                // attribute 9 gives the key "5_7_2_9".
                int row = 1;

                foreach (var attribute_row in attribute_set.Rows)
                {
                    foreach (var attribute_value in attribute_row.Attributes.Values)
                    {
                        data.Add(new(
                            $"{category_value.Id}_{attribute_set.Id}_{row}_{attribute_value.Id}",
                            attribute_value.Value));
                    }

                    row++;
                }
            }

            foreach (var attribute_value in category_value.Attributes.Values)
            {
                // Top-level attributes use only two ids, such as "5_9", so their keys never
                // collide with the four-part set keys.
                data.Add(new($"{category_value.Id}_{attribute_value.Id}", attribute_value.Value));
            }

            return data;
        }
    }
}
