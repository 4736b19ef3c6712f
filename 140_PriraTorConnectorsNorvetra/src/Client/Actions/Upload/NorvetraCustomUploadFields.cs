/*
 * Builds custom fields from metadata definitions, reads entered field values back into metadata
 * items, and registers the Collection, Grid and Object templates on an upload field set.
 * CustomFieldsBuilder walks a definition tree recursively: singles become string fields, and
 * collections and objects become field sets made from templates that are looked up by the names in
 * BuiltinFieldTypes. CustomUploadFields walks a filled IFieldSet the same way and rebuilds single,
 * collection and object items. Template names are the only link between the parts, because both
 * walkers dispatch on TemplateName and compare it with these constants.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Shared.Core.Collections;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Pages;
using Microsoft.Extensions.Logging;
using static PriraTor.Connectors.Norvetra.Client.Actions.Upload.BuiltinFieldTypes;

namespace PriraTor.Connectors.Norvetra.Client.Actions.Upload
{
	/// <summary>
	/// Field type and template names used when adding fields, when looking up templates and when
	/// checking TemplateName on read.
	/// </summary>
	public static class BuiltinFieldTypes
	{
		public const string FIELD_TYPE_STRING = "String";
		public const string FIELD_TYPE_BOOLEAN = "Boolean";

		public static readonly string[] STRING_FIELD_TYPES = [FIELD_TYPE_STRING];
		public static readonly string[] BOOLEAN_FIELD_TYPES = [FIELD_TYPE_BOOLEAN];
		public static readonly string[] ALL_FIELD_TYPES = [FIELD_TYPE_STRING, FIELD_TYPE_BOOLEAN];

		public const string SINGLE = "Single";
		public const string COLLECTION = "Collection";
		public const string GRID = "Grid";
		public const string OBJECT = "Object";
	}

	/// <summary>
	/// Mirrors a tree of metadata definitions into a custom-field view. Each collection or object
	/// becomes a field set, and its members are then added inside that set.
	/// </summary>
	public class CustomFieldsBuilder
	{
		private readonly ILogger _logger;

		public CustomFieldsBuilder(ILogger logger)
		{
			_logger = logger ?? throw new System.ArgumentNullException(nameof(logger));
		}

		public void Build(
			IEnumerable<MetadataDefinitionModel> metadata_definitions,
			ICustomFields target_view
		)
		{
			FillObject(metadata_definitions, target_view);
		}

		static void ThrowUnsupportedFieldViewTypeException(IFieldsView<IFieldDefinitionObject> target_view)
		{
			throw new System.Exception("Field view type '" + target_view.GetType().Name + "' is not supported.");
		}

		void AppendSingle(
			SingleMetadataDefinitionModel single_definition,
			IFieldsView<IFieldDefinitionObject> target_view
		)
		{
			// A field that already has this name wins. The definition is skipped, and the existing
			// field's type is neither checked nor changed.
			if (target_view.Contains(single_definition.Id))
			{
				_logger.LogInformation("Skipping single metadata definition '" + single_definition.Id + "', a custom field with this name already exists");
				return;
			}

			_logger.LogInformation("Adding single metadata definition '" + single_definition.Id + "'");

			// ICustomFields is tested first, so a view implementing both interfaces takes that
			// branch. Both branches add an optional, editable string field.
			switch (target_view)
			{
				case ICustomFields custom_fields:
					custom_fields.AddField(
						name: single_definition.Id,
						description: "",
						isReadonly: false,
						fieldTypes: BuiltinFieldTypes.STRING_FIELD_TYPES,
						inheritFromType: BuiltinFieldTypes.FIELD_TYPE_STRING,
						value: 0,
						copyModeFlags: 0,
						required: ValueRequiredTypes.Optional,
						isIgnored: false
					);
					break;
				case IFieldSetDefinition definition:
					definition.AddField(
						name: single_definition.Id,
						description: "",
						isReadonly: false,
						fieldTypes: BuiltinFieldTypes.STRING_FIELD_TYPES,
						inheritFromType: BuiltinFieldTypes.FIELD_TYPE_STRING,
						value: 0,
						copyModeFlags: 0,
						required: ValueRequiredTypes.Optional,
						isIgnored: false
					);
					break;
				default:
					ThrowUnsupportedFieldViewTypeException(target_view);
					break;
			}
		}

		void AppendCollection(
			CollectionMetadataDefinitionModel collection_definition,
			IFieldsView<IFieldDefinitionObject> target_view
		)
		{
			IFieldSetDefinition field_set = null;

			// An existing field set with the same name is reused instead of being replaced.
			if (target_view.Contains(collection_definition.Id))
			{
				_logger.LogInformation("Not adding collection metadata definition '" + collection_definition.Id + "', a custom field with this name already exists");
				field_set = target_view[collection_definition.Id] as IFieldSetDefinition;
				// An existing set is filled only if it was made from the Collection template.
				// Otherwise the method returns, and nothing is added beneath it.
				if (field_set.TemplateName != BuiltinFieldTypes.COLLECTION)
				{
					_logger.LogWarning($"Collection field set '{field_set.Name}' is not derrived from {BuiltinFieldTypes.COLLECTION} template");
					return;
				}
			}
			else
			{
				_logger.LogInformation("Adding collection metadata definition '" + collection_definition.Id + "'");

				switch (target_view)
				{
					case ICustomFields custom_fields:
						{
							// The template is looked up by name in this view's own templates, not
							// in a global list.
							IReadOnlyFieldSetDefinition template = custom_fields.Templates.FieldSets[BuiltinFieldTypes.COLLECTION];
							field_set = custom_fields.AddFieldSet(
								name: collection_definition.Id,
								originalFieldSetDefinition: template,
								required: ValueRequiredTypes.Optional
							);
						}
						break;
					case IFieldSetDefinition definition:
						{
							IFieldSetDefinition template = definition.Templates.FieldSets[BuiltinFieldTypes.COLLECTION];
							field_set = definition.AddFieldSet(
								name: collection_definition.Id,
								originalFieldSetDefinition: template,
								required: ValueRequiredTypes.Optional
							);
						}
						break;
					default:
						ThrowUnsupportedFieldViewTypeException(target_view);
						break;
				}
			}

			// The collection's single Member definition describes its elements and is filled into
			// the set. For example, a collection of objects calls AppendObject, which creates an
			// Object-based set inside the collection set.
			FillObject([collection_definition.Member], field_set);
		}

		void AppendObject(
			ObjectMetadataDefinitionModel object_definition,
			IFieldsView<IFieldDefinitionObject> target_view
		)
		{
			IFieldSetDefinition field_set = null;

			if (target_view.Contains(object_definition.Id))
			{
				_logger.LogInformation("Not adding object metadata definition '" + object_definition.Id + "', a custom field with this name already exists");
				field_set = target_view[object_definition.Id] as IFieldSetDefinition;
				if (field_set.TemplateName != BuiltinFieldTypes.OBJECT)
				{
					_logger.LogWarning($"Object field set '{field_set.Name}' is not derrived from {BuiltinFieldTypes.OBJECT} template");
					return;
				}
			}
			else
			{
				_logger.LogInformation("Adding object metadata definition '" + object_definition.Id + "'");

				switch (target_view)
				{
					case ICustomFields custom_fields:
						{
							IReadOnlyFieldSetDefinition template = custom_fields.Templates.FieldSets[BuiltinFieldTypes.OBJECT];
							field_set = custom_fields.AddFieldSet(
								name: object_definition.Id,
								originalFieldSetDefinition: template,
								required: ValueRequiredTypes.Optional
							);
						}
						break;
					case IFieldSetDefinition definition:
						{
							IFieldSetDefinition template = definition.Templates.FieldSets[BuiltinFieldTypes.OBJECT];
							field_set = definition.AddFieldSet(
								name: object_definition.Id,
								originalFieldSetDefinition: template,
								required: ValueRequiredTypes.Optional
							);
						}
						break;
					default:
						ThrowUnsupportedFieldViewTypeException(target_view);
						break;
				}
			}

			// Members whose names already exist inside the set are skipped by the Append methods,
			// so running Build again only adds what is missing.
			FillObject(object_definition.Members, field_set);
		}

		void FillObject(IEnumerable<MetadataDefinitionModel> child_metadata_definitions, IFieldsView<IFieldDefinitionObject> object_view)
		{
			// Definitions of any other subtype match no case and are silently ignored.
			foreach (MetadataDefinitionModel child_definition in child_metadata_definitions)
			{
				switch (child_definition)
				{
					case SingleMetadataDefinitionModel single_definition:
						AppendSingle(single_definition, object_view);
						break;
					case CollectionMetadataDefinitionModel collection_definition:
						AppendCollection(collection_definition, object_view);
						break;
					case ObjectMetadataDefinitionModel object_definition:
						AppendObject(object_definition, object_view);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Reads the values entered in an action's field set back into metadata. Plain fields become
	/// single items, Collection and Grid sets become collection items, and Object sets become
	/// object items, with recursion through nested sets.
	/// </summary>
	public class CustomUploadFields
	{
		private readonly ILogger _logger;

		public CustomUploadFields(IFieldSet action_field_set, ILogger logger)
		{
			ActionFieldSet = action_field_set;
			_logger = logger;
		}

		public IFieldSet ActionFieldSet { get; }

		public IMetadataCollection ReadActionFields()
			=> ReadActionFields(ActionFieldSet);

		/// <summary>
		/// Converts the custom fields and field sets of a field set into a metadata collection
		/// </summary>
		public IMetadataCollection ReadActionFields(IFieldSet field_set)
		{
			// Keys compare case-insensitively, so "Tag" and "tag" count as the same id. A second
			// plain field or object with such an id makes Add throw, while collections with such
			// an id are merged.
			Dictionary<string, IMetaDataItem> Fields = new(System.StringComparer.OrdinalIgnoreCase);

			// populate fields
			foreach (ITargetField field in field_set.CustomFields)
			{
				if (field.IsIgnored)
					continue;

				var single_field = ReadSingleFields(field);
				Fields.Add(single_field.Id, single_field);
			}

			// populate field sets
			foreach (IFieldSet field in field_set.CustomFieldSets)
			{
				if (field.IsIgnored)
				{
					continue;
				}

				var definition = ((IReadOnlyFieldDefinitionObject)field.Definition);
				// Field sets whose template is none of Collection, Grid or Object are skipped.
				switch (definition.TemplateName)
				{
					case BuiltinFieldTypes.COLLECTION:
					case BuiltinFieldTypes.GRID:
						{
							var collection = ReadCollectionFields(field);
							// When a collection with the same id was read earlier, the new items
							// are appended to it. For example, two sets named "tags" holding 2 and
							// 3 items become one collection of 5 items.
							if (Fields.TryGetValue(collection.Id, out var existing))
							{
								var existing_collection = existing as CollectionMetadataItem;
								foreach (var item in collection)
									existing_collection.Add(item);
							}
							else
							{
								Fields.Add(collection.Id, collection);
							}
						}
						break;
					case BuiltinFieldTypes.OBJECT:
						{
							var object_field = ReadObjectFields(field);
							Fields.Add(object_field.Id, object_field);
						}
						break;
				}
			}

			return new MetadataCollection(Fields.Values);
		}

		public SingleMetadataItem ReadSingleFields(ITargetField field)
		{
			_logger.LogInformation("Setting single field '{FieldName}' = '{Value}'", field.Name, field.Value);
			// The field name serves as both id and Name, and the value is taken as it is, so an
			// empty value still yields an item.
			return new SingleMetadataItem(field.Name, null, null)
			{
				Name = field.Name,
				Value = field.Value
			};
		}

		public CollectionMetadataItem ReadCollectionFields(IFieldSet field_view)
		{
			_logger.LogDebug("Reading collection from field set '{SetName}'", field_view.Name);
			List<IMetaDataItem> Items = new();

			// Plain fields become single items. Nested sets must be built from the Object
			// template, and any other template, such as Collection, throws.
			foreach (IFieldObject item in field_view)
			{
				if (item.IsIgnored)
					continue;

				switch (item)
				{
					case ITargetField field:
						var field_item = ReadSingleFields(field);
						Items.Add(field_item);
						break;

					case IFieldSet collection:
						if (((IReadOnlyFieldDefinitionObject)collection.Definition).TemplateName != BuiltinFieldTypes.OBJECT)
							throw new System.Exception("Invalid template type, only object is supported");

						var object_item = ReadObjectFields(collection);
						Items.Add(object_item);
						break;
				}
			}

			return new CollectionMetadataItem(field_view.Name, Items)
			{
				Name = field_view.Name
			};
		}

		public ObjectMetadataItem ReadObjectFields(IFieldSet field_set)
		{
			_logger.LogDebug("Reading object fields from field set '{SetName}'", field_set.Name);
			ObjectMetadataItem object_item = new(field_set.Name)
			{
				Name = field_set.Name
			};

			// Ignored plain fields are skipped, as are ignored nested field sets below.
			foreach (ITargetField field in field_set.Fields)
			{
				if (field.IsIgnored)
					continue;

				var single_field = ReadSingleFields(field);
				object_item.Add(single_field);
			}

			// Nested sets are visited in the order NaturalComparer gives their names, not in
			// enumeration order, and that order decides the order of the object's child items.
			foreach (IFieldSet collection in field_set.FieldSets.OrderBy(i => i.Name, new NaturalComparer()))
			{
				if (collection.IsIgnored)
					continue;

				var definition = ((IReadOnlyFieldDefinitionObject)collection.Definition);
				switch (definition.TemplateName)
				{
					case BuiltinFieldTypes.COLLECTION:
					case BuiltinFieldTypes.GRID:
						{
							var collection_item = ReadCollectionFields(collection);
							object_item.Add(collection_item);
						}
						break;
					case BuiltinFieldTypes.OBJECT:
						{
							var object_field = ReadObjectFields(collection);
							object_item.Add(object_field);
						}
						break;
				}
			}

			return object_item;
		}

		/// <summary>
		/// Registers the Collection, Grid and Object templates on the upload definition. Collection
		/// and Object templates nest each other, and a depth limit stops the mutual recursion. The
		/// method always returns Changed.
		/// </summary>
		public static ActionResult GetBuiltinUploadFields(IFieldSetDefinition upload_field_set)
		{
			void AppendCollectionTemplate(IFieldTemplates templates, int depth)
			{
				// Worked trace from depth 1: Collection(1) adds an Object(2), which adds a
				// Collection(3). The next call, Object(4), exceeds the limit, so the top
				// Collection is three levels deep.
				const int MAX_DEPTH = 3;
				if (depth > MAX_DEPTH)
					return;

				var field_collection = templates.AddFieldSet(
						BuiltinFieldTypes.COLLECTION,
						BuiltinFieldTypes.STRING_FIELD_TYPES,
						true,
						ValueRequiredTypes.Optional
					);
				// The depth is raised before the inner object template is added, which makes the
				// limit check in AppendObjectTemplate see the deeper level.
				depth++;

				AppendObjectTemplate(field_collection.Templates, depth);
			}

			void AppendGridTemplate(IFieldTemplates templates)
			{
				var field_collection = templates.AddFieldSet(
						BuiltinFieldTypes.GRID,
						BuiltinFieldTypes.STRING_FIELD_TYPES,
						true,
						ValueRequiredTypes.Optional
					);

				const int MAX_DEPTH = 2;
				// Starting at depth 2 gives Grid > Object > Collection, because the Collection at
				// depth 3 then stops at Object(4). Since 2 is within the limit, field_set is not
				// null here.
				var field_set = AppendObjectTemplate(field_collection.Templates, MAX_DEPTH);

				// The grid gets a set named "row" built from its own Object template.
				field_collection.AddFieldSet(
						"row",
						field_set,
						ValueRequiredTypes.Optional
					);
			}

			IFieldSetDefinition AppendObjectTemplate(IFieldTemplates templates, int depth)
			{
				const int MAX_DEPTH = 3;
				// Returns null when too deep. Callers that reach this depth through
				// AppendCollectionTemplate ignore the result.
				if (depth > MAX_DEPTH)
					return null;

				var field_set = templates.AddFieldSet(
						BuiltinFieldTypes.OBJECT,
						BuiltinFieldTypes.STRING_FIELD_TYPES,
						true,
						ValueRequiredTypes.Optional
					);

				depth++;

				AppendCollectionTemplate(field_set.Templates, depth);

				return field_set;
			}

			AppendCollectionTemplate(upload_field_set.Templates, 1);
			AppendGridTemplate(upload_field_set.Templates);
			// The top Object template traces as Object(1) > Collection(2) > Object(3), and it
			// stops at Collection(4).
			AppendObjectTemplate(upload_field_set.Templates, 1);

			return ActionResult.Changed;
		}
	}
}
