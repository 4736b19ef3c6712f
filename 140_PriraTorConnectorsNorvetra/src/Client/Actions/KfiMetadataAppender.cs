using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;


namespace PriraTor.Connectors.Norvetra.Client.Actions
{
	/// <summary>
	/// Utility class to append a KfiOutputData object to an IMetadataCollection
	/// </summary>
	internal class KfiMetadataAppender
	{
		private readonly ILogger _logger;
		private readonly IKfiOutputDataQuery _outputDataQuery;


		/// <summary>
		/// Construct default object
		/// </summary>
		/// <param name="logger">logger</param>
		/// <param name="output_data_query">KFI output data query object</param>
		public KfiMetadataAppender(ILogger logger, IKfiOutputDataQuery output_data_query)
		{
			_logger = logger;
			_outputDataQuery = output_data_query;
		}


		/// <summary>
		/// Append our KFI output data to the published NORVETRA metadata collection
		/// </summary>
		/// <param name="metadata">published NORVETRA metadata collection object</param>
		public void AppendTo(IMetadataCollection metadata)
		{
			// Query may return null when there is no output data; the method then logs a warning
			// and appends nothing rather than throwing.
			KfiOutputData data = _outputDataQuery.Query();
			if(data == null)
			{
				_logger.LogWarning("No KFI output data available for pass through");
				return;
			}

			// Add each field
			foreach(KfiFieldOutputData field in data.Fields)
			{
				IMetaDataItem metadata_item = ConvertFieldToMetadataItem(field);

				metadata.Add(metadata_item);
			}

			// Add each group
			foreach(KfiGroupOutputData group in data.Groups)
			{
				ObjectMetadataItem meta_data_item = ConvertGroupToObjectMetadataItem(group);

				metadata.Add(meta_data_item);
			}
		}


		/// <summary>
		/// Convert KFI field output data to single metadata item
		/// </summary>
		/// <param name="field">KFI field output data</param>
		/// <returns>single metadata item object</returns>
		private IMetaDataItem ConvertFieldToMetadataItem(KfiFieldOutputData field)
		{
			// A field with GridLines, even an empty list, is published as a collection of rows;
			// only a null GridLines gives a single value item.
			if(field.GridLines == null)
			{
				return ConvertFieldToSingleMetadataItem(field);
			}
			else
			{
				return ConvertGridFieldToObjectMetadataItem(field);
			}
		}


		/// <summary>
		/// Convert KFI field output data to single metadata item
		/// </summary>
		/// <param name="field">KFI field output data</param>
		/// <returns>single metadata item object</returns>
		private SingleMetadataItem ConvertFieldToSingleMetadataItem(KfiFieldOutputData field)
		{
			// The fallback id is one-based while the Index attribute stays zero-based, so field
			// Index 0 falls back to "field1" but keeps Index "0".
			string index = (field.Index + 1).ToString(CultureInfo.InvariantCulture);
			// Distinct names can sanitise to the same id, e.g. "Total!" and "Total" both give
			// "total", and names made only of symbols all share the fallback, so ids may repeat.
			string field_name = SantiseElementName(field.Name, "field" + index);

			_logger.LogInformation("Appending KFI field '{FieldName}' to metadata with id '{FieldId}' and value '{FieldValue}'",
									field.Name, field_name, field.Value);

			SingleMetadataItem meta_data_item = new SingleMetadataItem(field_name, field.Value);
			meta_data_item.Name = field.Name;
			meta_data_item.Attributes.Add(new MetaDataItemAttribute("Index", field.Index.ToString(CultureInfo.InvariantCulture)));
			meta_data_item.Attributes.Add(new MetaDataItemAttribute("PageNumber", field.PageNumber.ToString(CultureInfo.InvariantCulture)));
			if(field.RecognitionBounds != null)
			{
				string json_bounds = ConvertRecognitionBoundsToJson(field.PageNumber, field.RecognitionBounds);
				meta_data_item.Attributes.Add(new MetaDataItemAttribute("BoundingRegions", json_bounds));
			}
			if(field.RecognitionConfidence.HasValue)
			{
				// The metadata also supports -1 for confidence but we don't
				if(field.RecognitionConfidence.Value >= 0)
				{
					//OCR confidence expected to be 0.00 - 1.00
					decimal confidence = field.RecognitionConfidence.Value / 100;
					// Confidence arrives as a percentage and is scaled to 0-1 with at most two
					// decimals, e.g. 87.456 becomes 0.87456 and is written "0.87".
					meta_data_item.Attributes.Add(new MetaDataItemAttribute("Confidence", confidence.ToString("0.##", CultureInfo.InvariantCulture)));
				}
			}
			if(field.FillPercentage.HasValue)
			{
				//OMR confidence expected to be 0.00 - 1.00
				decimal fill_percentage = field.FillPercentage.Value / 100;
				// Same scaling as confidence: a fill of 50 is written "0.5", and a fill of 100 is
				// written "1".
				meta_data_item.Attributes.Add(new MetaDataItemAttribute("FillPercentage", fill_percentage.ToString("0.##", CultureInfo.InvariantCulture)));
			}
			if(field.OmrStatus.HasValue)
			{
				// Written with the current culture's enum name, not a number.
				meta_data_item.Attributes.Add(new MetaDataItemAttribute("OmrStatus", field.OmrStatus.ToString()));
			}
			// HasError is always written, as "True" or "False", so readers can test it without
			// checking whether the attribute exists.
			meta_data_item.Attributes.Add(new MetaDataItemAttribute("HasError", field.HasError.ToString(CultureInfo.InvariantCulture)));
			if(field.HasError)
			{
				// Messages are joined by newlines into one attribute value; an empty list gives an
				// empty string.
				meta_data_item.Attributes.Add(new MetaDataItemAttribute("ErrorMessages", String.Join("\n", field.ErrorMessages)));
			}

			return meta_data_item;
		}


		/// <summary>
		/// Convert KFI grid field output data to collection metadata item
		/// </summary>
		/// <param name="field">KFI field output data</param>
		/// <returns>collection metadata item object</returns>
		private CollectionMetadataItem ConvertGridFieldToObjectMetadataItem(KfiFieldOutputData field)
		{
			string index = (field.Index + 1).ToString(CultureInfo.InvariantCulture);
			string field_name = SantiseElementName(field.Name, "field" + index);

			_logger.LogInformation("Appending KFI grid field '{FieldName}' to metadata with id '{FieldId}' and row count {RowCount}",
									field.Name, field_name, field.GridLines.Count);

			CollectionMetadataItem meta_data_item = new CollectionMetadataItem(field_name);
			meta_data_item.Name = field.Name;
			meta_data_item.Attributes.Add(new MetaDataItemAttribute("Index", field.Index.ToString(CultureInfo.InvariantCulture)));
			meta_data_item.Attributes.Add(new MetaDataItemAttribute("HasError", field.HasError.ToString(CultureInfo.InvariantCulture)));
			if(field.HasError)
			{
				meta_data_item.Attributes.Add(new MetaDataItemAttribute("ErrorMessages", String.Join("\n", field.ErrorMessages)));
			}

			//
			// Add the grid rows
			//

			int row_number = 0;
			foreach(KfiGridLineOutputData grid_line in field.GridLines)
			{
				// Row ids and the row Index attribute are both one-based, e.g. the first row is
				// "row_1" with Index "1".
				string row_index = (row_number + 1).ToString(CultureInfo.InvariantCulture);
				string row_name = "row_" + row_index;

				_logger.LogInformation("Appending grid row {Number} with id '{RowId}' and cell count {CellCount}",
										row_index, row_name, grid_line.Cells.Count);

				ObjectMetadataItem row = new ObjectMetadataItem(row_name);
				row.Attributes.Add(new MetaDataItemAttribute("Index", row_index));

				//
				// Add the grid cells
				//

				int cell_number = 0;
				foreach(KfiGridLineCellOutputData grid_line_cell in grid_line.Cells)
				{
					string cell_index = (cell_number + 1).ToString(CultureInfo.InvariantCulture);
					// The cell fallback id is one-based ("value_1") but the Index attribute
					// written below is zero-based, unlike the row Index.
					string cell_name = SantiseElementName(grid_line_cell.Name, "value_" + cell_index);

					_logger.LogInformation("Appending grid cell {CellName} with id '{CellId}' and value {CellValue}",
											grid_line_cell.Name, cell_name, grid_line_cell.Value);

					SingleMetadataItem meta_data_item_grid_line_cell = new SingleMetadataItem(cell_name, grid_line_cell.Value);
					meta_data_item_grid_line_cell.Name = grid_line_cell.Name;
					meta_data_item_grid_line_cell.Attributes.Add(new MetaDataItemAttribute("Index", cell_number.ToString(CultureInfo.InvariantCulture)));
					meta_data_item_grid_line_cell.Attributes.Add(new MetaDataItemAttribute("PageNumber", grid_line_cell.PageNumber.ToString(CultureInfo.InvariantCulture)));
					if(grid_line_cell.RecognitionBounds != null)
					{
						string json_bounds = ConvertRecognitionBoundsToJson(grid_line_cell.PageNumber, grid_line_cell.RecognitionBounds);
						meta_data_item_grid_line_cell.Attributes.Add(new MetaDataItemAttribute("BoundingRegions", json_bounds));
					}
					// Unlike the single-field path, a negative cell confidence is not filtered out
					// and is still divided by 100.
					if(grid_line_cell.RecognitionConfidence.HasValue)
					{
						//OCR confidence expected to be 0.00 - 1.00
						decimal confidence = grid_line_cell.RecognitionConfidence.Value / 100;
						meta_data_item_grid_line_cell.Attributes.Add(new MetaDataItemAttribute("Confidence", confidence.ToString("0.##", CultureInfo.InvariantCulture)));
					}


					row.Add(meta_data_item_grid_line_cell);

					cell_number++;
				}

				meta_data_item.Add(row);

				row_number++;
			}

			return meta_data_item;
		}


		/// <summary>
		/// Convert KFI group output data to object metadata item
		/// </summary>
		/// <param name="group">KFI group output data</param>
		/// <returns>object metadata item object</returns>
		private ObjectMetadataItem ConvertGroupToObjectMetadataItem(KfiGroupOutputData group)
		{
			string index = (group.Index + 1).ToString(CultureInfo.InvariantCulture);
			string group_name = SantiseElementName(group.Name, "group" + index);

			_logger.LogInformation("Appending KFI group '{GroupName}' to metadata with id '{GroupId}'",
									group.Name, group_name);

			//Add as object not sure how else to add the extra member hits
			ObjectMetadataItem meta_data_item = new ObjectMetadataItem(group_name);
			meta_data_item.Name = group.Name;
			meta_data_item.Attributes.Add(new MetaDataItemAttribute("Index", group.Index.ToString(CultureInfo.InvariantCulture)));
			meta_data_item.Attributes.Add(new MetaDataItemAttribute("PageNumber", group.PageNumber.ToString(CultureInfo.InvariantCulture)));
			meta_data_item.Attributes.Add(new MetaDataItemAttribute("HasError", group.HasError.ToString(CultureInfo.InvariantCulture)));
			if(group.HasError)
			{
				meta_data_item.Attributes.Add(new MetaDataItemAttribute("ErrorMessages", String.Join("\n", group.ErrorMessages)));
			}

			// When Hits is null this stays null, and the "Hits" collection below is still added.
			SingleMetadataItem[] hits = group.Hits?.Select(hit => new SingleMetadataItem("Hit", hit)).ToArray();

			meta_data_item.Add(new CollectionMetadataItem("Hits",hits));

			return meta_data_item;
		}


		/// <summary>
		/// Convert KFI recognition bounds to JSON string
		/// </summary>
		/// <param name="page_number">page number</param>
		/// <param name="bounds">bounds object</param>
		/// <returns>JSON string</returns>
		private static string ConvertRecognitionBoundsToJson(int page_number, KfiZoneBounds bounds)
		{
			JArray json_points = new JArray();
			// Points keep their order, so the polygon is traced in the same order the recognition
			// engine reported.
			foreach(System.Drawing.PointF point in bounds.Points)
			{
				JObject json_point = new JObject();
				json_point["X"] = point.X;
				json_point["Y"] = point.Y;
				json_points.Add(json_point);
			}
			JArray json_polygon = new JArray();
			// The output is always a one-element array holding a single page and its polygon, e.g.
			// [{"PageNumber":2,"BoundingPolygon":[{"X":1.0,"Y":2.0}]}].
			JObject json_object = new JObject();
			json_object["PageNumber"] = page_number;
			json_object["BoundingPolygon"] = json_points;
			json_polygon.Add(json_object);
			// JToken.ToString() gives indented JSON, so the attribute value contains line breaks.
			return json_polygon.ToString();
		}


		/// <summary>
		/// Return an XML element name that's safe to use as a metadata element name
		/// </summary>
		/// <param name="name">name</param>
		/// <param name="fallback_name">fallback name if name not usable</param>
		/// <returns>santised name</returns>
		private static string SantiseElementName(string name, string fallback_name)
		{
			// Remove any known prefixes
			name = Regex.Replace(name, @"^xml", "", RegexOptions.IgnoreCase);

			// Remove any leading digits, with any symbols before them
			name = Regex.Replace(name, @"^[^a-zA-Z ]*\d+", "", RegexOptions.IgnoreCase);

			// Remove all illegal chars
			name = Regex.Replace(name, @"[^a-zA-Z0-9 ]", "");

			// Replace the spaces with underscores
			name = name.Replace(" ", "_");

			// Use all lower case... its a metadata convention
			name = name.ToLower();

			// A name emptied by the steps above, e.g. "123" or "xml", takes the fallback id
			// instead.
			if(string.IsNullOrEmpty(name))
			{
				return fallback_name;
			}
			else
			{
				return name;
			}
		}
	}
}
