/*
 * Links catalogue metadata and custom upload fields in both directions.
 * PopulateCustomFieldsFromCatalogue fetches a catalogue through the repository and adds one custom
 * field for each catalogue field that is not already present, named "catalogue||field".
 * BuildCatalogueUpdatesFromCustomFields goes the other way: it splits those names, resolves each
 * one to catalogue and field ids, formats the values and groups them into one update request per
 * catalogue. BuildFieldName and ParseFieldName share the "||" naming scheme, and that scheme is
 * what ties the two directions together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.ObjectiveEcmApi.Models.Requests;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Upload
{
  class DocumentCatalogueFieldsManager
  {
    readonly ILogger _logger;

    readonly CatalogueRepository _catalogueRepository;

    public DocumentCatalogueFieldsManager(ILogger logger,
      CatalogueRepository catalogue_repository)
    {
      _logger = logger;
      _catalogueRepository = catalogue_repository;
    }

    public async Task PopulateCustomFieldsFromCatalogue(string catalogue_id,
      ICustomFieldsAppender custom_fields)
    {
      var catalogue = await _catalogueRepository.GetCatalogueById(catalogue_id)
        .ConfigureAwait(false);
      foreach (var field in catalogue.FieldViews)
      {
        var custom_field_name = BuildFieldName(catalogue.Name, field.Name);
        // Existing names are left untouched, so calling this again for the same catalogue adds no
        // duplicates.
        if (!custom_fields.Contains(custom_field_name))
        {
          _logger.LogInformation("Adding catalogue field " + field.Name
            + ": Id=" + field.Field.Id);
          // Negative lengths are clamped to zero, so -1 becomes 0 while 255 stays 255.
          var field_length = field.Length > 0 ? field.Length : 0;
          var type_name = FieldTypeFromBaseObjectType(field.BaseObjectType);
          var valid_types = new[] { type_name };
          // A field counts as having a static list when it has list values, or when its base type
          // maps to Object, meaning any type outside the known set.
          var has_static_list = (field.ListValues?.Any() == true)
            || type_name.Equals("Object");
          custom_fields.AddField(custom_field_name, string.Empty, false,
            valid_types, type_name, field_length, field.Mandatory, has_static_list);
        }
      }
    }

    /// <summary>
    /// Fields with a null or empty value are skipped, so a catalogue whose custom fields are all
    /// blank produces no request at all.
    /// </summary>
    public async Task<IList<RequestCatalogue>> BuildCatalogueUpdatesFromCustomFields(
      IReadOnlyList<IReadOnlyCustomField> custom_fields,
      CatalogueFieldResolver field_resolver,
      bool supply_existing_values,
      ICatalogueFieldValueFormatter value_formatter)
    {
      var update_catalogues = new Dictionary<string, RequestCatalogue>();
      foreach (var custom_field in custom_fields)
      {
        if (!string.IsNullOrEmpty(custom_field.Value))
        {
          _logger.LogInformation(custom_field.Name + " = '" + custom_field.Value + "'");
          // When supply_existing_values is true, a name without "||" is accepted with a null
          // catalogue name, and the resolver decides how to find it.
          var (catalogue_name, field_name) = ParseFieldName(custom_field.Name,
            supply_existing_values);
          var field_reference = await field_resolver.FindByName(catalogue_name,
            field_name).ConfigureAwait(false);
          // Entries are grouped by resolved catalogue id, so "A||x" and "A||y" produce a single
          // RequestCatalogue holding two fields.
          if (!update_catalogues.TryGetValue(field_reference.CatalogueId,
            out var update_catalogue))
          {
            update_catalogue = new RequestCatalogue
            {
              Id = field_reference.CatalogueId,
              Fields = new List<RequestField>()
            };
            update_catalogues [field_reference.CatalogueId] = update_catalogue;
          }
          var values = await value_formatter.FormatValue(field_reference,
            custom_field.Value, custom_field.SelectedType).ConfigureAwait(false);
          update_catalogue.Fields.Add(new RequestField
          {
            Id = field_reference.FieldId,
            Values = values.ToArray()
          });
        }
      }
      return update_catalogues.Values.ToArray();
    }

    static string BuildFieldName(string catalogue_name, string catalogue_field_name)
    {
      return catalogue_name + "||" + catalogue_field_name;
    }

    /// <summary>
    /// Splits on "||". "Cat||Field" gives ("Cat", "Field"), "Field" gives (null, "Field"), and
    /// "a||b||c" throws. A blank catalogue part, as in "||Field", is rejected unless allowed, and a
    /// blank field part always throws.
    /// </summary>
    static (string CatalogueName, string FieldName) ParseFieldName(string upload_field_name,
      bool allow_blank_catalogue_name)
    {
      var parts = upload_field_name.Split(new[] { "||" }, StringSplitOptions.None);
      string catalogue_name;
      string field_name;
      switch (parts.Length)
      {
        case 1:
          catalogue_name = null;
          field_name = parts [0];
          break;
        case 2:
          catalogue_name = parts [0];
          field_name = parts [1];
          break;
        default:
          throw new ArgumentException("Custom field name is formatted incorrectly. Must be \"{CatalogueName}||{FieldName}}\"",
            nameof(upload_field_name));
      }
      if (string.IsNullOrEmpty(catalogue_name) && !allow_blank_catalogue_name)
      {
        throw new ArgumentException("Custom field name is formatted incorrectly. Catalogue name component is blank",
          nameof(upload_field_name));
      }
      if (string.IsNullOrEmpty(field_name))
      {
        throw new ArgumentException("Custom field name is formatted incorrectly. Field name component is blank",
          nameof(upload_field_name));
      }
      return (catalogue_name, field_name);
    }

    /// <summary>
    /// Maps base object type names to display type names, case-sensitively. Both string kinds
    /// become String, and any other value, including null, falls to Object.
    /// </summary>
    static string FieldTypeFromBaseObjectType(string base_object_type)
    {
      switch (base_object_type)
      {
        case "boolean":
          return "Boolean";
        case "currency":
          return "Currency";
        case "date":
          return "Date";
        case "date/time":
          return "Date/Time";
        case "number":
          return "Number";
        case "string":
        case "big string":
          return "String";
        default:
          return "Object";
      }
    }
  }
}
