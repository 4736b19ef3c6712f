/*
 * Writes a KFI index file as XML, from either a user-defined packed node format or a default
 * layout built from the KFI field list, and also builds starter layouts that users can edit.
 * Output turns the chosen CustomXmlNode tree into a document using the shared placeholder
 * replacer. It may import nodes from a lazily loaded second XML document, then runs Document-level
 * nodes once. For each grid field it runs Item-level nodes once per output grid row, each time
 * with a cloned replacer, and finally saves to the target path. Output reports failures as
 * FluentResults; the static builders return node trees or a success flag.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Models;
using PriraTor.LineItems;
using PriraTor.LineItems.Placeholders;
using PriraTor.Placeholders;
using PriraTor.Xml;
using FluentResults;
using Microsoft.Extensions.Logging;
using static PriraTor.Configuration.Models.KfiConfiguration;

namespace PriraTor.Kfis.Output;

/// <summary>
/// Every setting is fixed at construction, so one instance serves one index file configuration and
/// one target path.
/// </summary>
public class XmlIndexFileBuilder : IIndexFileBuilder
{
    private readonly KfiConfiguration _kfiConfiguration;
    private readonly KfiIndexFileConfiguration _indexFileConfiguration;
    private readonly string _targetPath;
    /// <summary>
    /// Output registers handlers only on clones of this replacer, so line-item handlers added for
    /// one field or row are not carried into the next.
    /// </summary>
    private readonly PlaceholderReplacer _placeholderReplacer;
    /// <summary>
    /// Indexed in step with _kfiConfiguration.Fields: entry i holds the produced output of field i,
    /// including any grid result.
    /// </summary>
    private readonly IReadOnlyList<FieldOutput> _fieldOutputs;
    /// <summary>
    /// Deferred, so the import source is loaded only when both import XPaths are configured; a null
    /// Value makes the import fail.
    /// </summary>
    private readonly Lazy<SimpleXmlDocument> _lazyImportedXmlDocument;
    private readonly ILogger _logger;

    public XmlIndexFileBuilder(
        KfiConfiguration kfi,
        KfiIndexFileConfiguration index_file,
        string target_path,
        PlaceholderReplacer placeholder_replacer,
        IReadOnlyList<FieldOutput> field_outputs,
        Lazy<SimpleXmlDocument> lazy_imported_xml_document,
        ILogger logger)
    {
        _kfiConfiguration = kfi;
        _indexFileConfiguration = index_file;
        _targetPath = target_path;
        _placeholderReplacer = placeholder_replacer;
        _fieldOutputs = field_outputs;
        _lazyImportedXmlDocument = lazy_imported_xml_document;
        _logger = logger;
    }

    /// <summary>
    /// Build the XML KFI index file
    /// </summary>
    public Result Output()
    {
        try
        {
            // This label only feeds log messages; the format itself is chosen again below from
            // UseCustomFormat.
            var index_format = _indexFileConfiguration.UseCustomFormat ? "Custom XML" : "Default XML";
            // Position of this index file within the KFI, logged 1-based: the second entry logs
            // "index file 2", and a configuration missing from the list logs 0.
            var index_file_index = _kfiConfiguration.IndexFiles.IndexOf(_indexFileConfiguration);
            _logger.LogInformation($"Outputting {index_format.ToLower()} for index file {index_file_index + 1} '{_targetPath}'");

            CustomXmlNode? file_node;
            if (_indexFileConfiguration.UseCustomFormat)
            {
                // A null XmlFormat is treated as an empty one, so both cases fail with the same
                // message instead of throwing.
                var packed_xml_nodes = (_indexFileConfiguration.XmlFormat ?? []).ToArray();
                if (packed_xml_nodes.Length == 0)
                {
                    const string message = "Custom XML format has not been setup";
                    _logger.LogWarning(message);
                    return Result.Fail(message);
                }

                // Unpack rebuilds the node tree from its packed lines; a null result is reported
                // as a broken format.
                file_node = CustomXmlNode.Unpack(packed_xml_nodes, _logger);
                if (file_node == null)
                {
                    const string message = "Custom XML format failed to unpack";
                    _logger.LogWarning(message);
                    return Result.Fail(message);
                }
            }
            else
            {
                // Starts with every field index from 0 to Count-1. When blank fields are excluded,
                // only indexes whose <<F n>> placeholder replaces to non-empty text are kept. With
                // three fields and field 2 blank, this leaves 0 and 2, and those fields get
                // elements in the default layout. The filter runs lazily, when
                // BuildDefaultXmlNodes enumerates the indexes.
                IEnumerable<int> exclude_field_indexes = Enumerable.Range(0, _kfiConfiguration.Fields.Count);
                if (_indexFileConfiguration.XmlExcludeBlankFields)
                    exclude_field_indexes = exclude_field_indexes.ToList()
                        .Where(i => !string.IsNullOrEmpty(_placeholderReplacer.Replace($"<<F{i + 1}>>")));
                file_node = BuildDefaultXmlNodes(_kfiConfiguration, exclude_field_indexes, _logger);
            }

            // The document is created from the node tree before any import or placeholder
            // processing, so the import target XPath is matched against this initial document.
            var document = CustomXmlNode.GetXmlDocument(file_node, _targetPath, _placeholderReplacer, _logger);

            // Import another XML document if specified
            if (!string.IsNullOrEmpty(_indexFileConfiguration.XmlImportSourceXPath) &&
                !string.IsNullOrEmpty(_indexFileConfiguration.XmlImportTargetXPath))
            {
                // Runs only when both XPaths are set; a failed import returns at once, so nothing
                // is saved.
                var import_result = ImportXml(
                    _lazyImportedXmlDocument,
                    _indexFileConfiguration.XmlImportSourceXPath,
                    document,
                    _indexFileConfiguration.XmlImportTargetXPath);
                if (import_result.IsFailed)
                    return import_result;
            }

            // Process document nodes first before any line item nodes
            CustomXmlNode.UpdateCustomXmlDocument(file_node, document, XmlProcessLevel.Document, _placeholderReplacer);

            // Decided once from the index file's tree. If no node carries the Item level, grid
            // fields skip the line-item step, and only the output document step below can add row
            // data.
            var has_line_item_nodes = file_node.CombinedChildProcessLevel().HasFlag(XmlProcessLevel.Item);

            // Process field nodes next
            for (var i = 0; i < _kfiConfiguration.Fields.Count; i++)
            {
                var field = _kfiConfiguration.Fields[i];
                // Non-grid fields have no per-row data, so this loop handles only grid fields.
                if (!field.IsGrid)
                    continue;

                // Requires _fieldOutputs to have at least as many entries as Fields; a shorter
                // list throws, and the catch below reports it.
                var field_output = _fieldOutputs[i];
                if (field_output.GridResult == null)
                {
                    _logger.LogInformation($"Skipping output of XML data for the empty line items field #{i + 1} '{field.Name}' for the KFI '{_kfiConfiguration.Name}'");
                    continue;
                }

                var grid_tables = field_output.GridResult.GridTables;

                // Both are null when there is no primary table. Handlers are registered, and
                // output-document XML is written, only when a match is present.
                var grid_input_document_matched = grid_tables?.Primary?.InputDocument;
                var output_document_matched = grid_tables?.Primary?.OutputDocument;

                if (has_line_item_nodes)
                {
                    if (!field_output.GridResult.IsEmpty)
                    {
                        // The shared file node is used as it stands unless temporary column nodes
                        // have to be added.
                        var line_item_file_node = file_node;
                        // If line items come from the line items generated by InputDocumentGridProcessor or KeywordGridProcessor
                        // there are no literal XML nodes to process (the nodes are coming from the placeholder replacements)
                        // However, if the line items come from a custom script or a default prompt for line items, which produce
                        // a generated/dynamic rows/columns, then we need to add some dummy/temporary Xml nodes so that the Xml processor
                        // will output that many nodes
                        if ((grid_tables?.SourceType ?? GridSourceType.GridInputDocument) != GridSourceType.GridInputDocument &&
                            field.GridDefaultPromptOutput.IsEmpty)
                        {
                            // This is a line item custom output definition, so we put a temporary line item processing node
                            // around each xml node for the duration of this method
                            line_item_file_node = CustomXmlNode.Unpack(CustomXmlNode.Pack(file_node), _logger);
                            // Packing and unpacking the tree produces an independent copy, so the
                            // temporary column nodes never reach file_node, which is reused for
                            // later fields. If no Append line-item node or no input document is
                            // found, the copy stays unchanged.
                            AppendTemporaryCustomLineItemsNodes(line_item_file_node, grid_input_document_matched, _logger);
                        }

                        _logger.LogInformation($"Outputting {index_format.ToLower()} for field {i + 1} '{field.Name}'");

                        // Attach Input & Output Document fields to the placeholder replacer
                        var line_item_placeholder_replacer = _placeholderReplacer.Clone();
                        // The document handlers go on a clone, so each grid field sees only its
                        // own input and output document names.
                        if (grid_input_document_matched != null)
                            line_item_placeholder_replacer.RegisterHandler(
                                new LineItemsInputDocumentPlaceholderHandler(grid_input_document_matched.Name));
                        if (output_document_matched != null)
                            line_item_placeholder_replacer.RegisterHandler(
                                new LineItemsOutputDocumentPlaceholderHandler(output_document_matched.Name));

                        // A missing grid table gives an empty grid, so no rows are processed.
                        var output_grid = field_output.GridResult.GridTables?.OutputData() ?? new Grid<string>();

                         // Update a clone of the document for each row of the output grid
                         for (var row = 0; row < output_grid.RowCount; row++)
                         {
                             // Each row gets its own clone, carrying this row's handler with the
                             // 0-based row index and that row's cell values in column order.
                             var row_placeholder_replacer = line_item_placeholder_replacer
                                 .Clone()
                                 .RegisterHandler(new LineItemsRowPlaceholderHandler(row, [], output_grid.Row(row).ToArray()));

                             // Each call runs the Item-level nodes against the same document with
                             // this row's replacer, so a 3-row grid makes three passes over the
                             // node tree.
                             CustomXmlNode.UpdateCustomXmlDocument(line_item_file_node, document, XmlProcessLevel.Item, row_placeholder_replacer);
                         }
                     }
                     else
                     {
                         // Reached when a grid result exists but is empty; a missing grid result
                         // was already skipped above with an information message.
                         _logger.LogWarning($"Unable to apply line items XML as the grid was not found for Field {i + 1} '{field.Name}'");
                     }
                }

                // Process XML Output documents

                if (field.GridOutputToSeparateFile)
                    continue;
                // Output-document XML is merged into this file only for fields whose grid output
                // is XML, is not sent to a separate file, has a matched output document and has a
                // non-empty grid.
                if (field.GridOutputFormat != GridFileFormats.XML)
                    continue;

                if (output_document_matched == null)
                    continue;

                // GridResult is already known to be non-null here, so this skips only empty grids.
                if (field_output.GridResult?.IsEmpty != false)
                    continue;

                // Process output document custom xml formats
                var output_format = (output_document_matched.XmlOutputFormat ?? []).ReplaceNullsWithEmpty().ToList();
                // An output document with no XML format of its own is skipped without a message.
                if (!output_format.Any())
                    continue;

                _logger.LogInformation($"Outputting (Output Document) custom xml for field {i + 1} '{field.Name}'");

                {
                    // The output document's format forms its own node tree, but it is written into
                    // the same index document.
                    var output_file_node = CustomXmlNode.Unpack(output_format, _logger);
                    if (output_file_node == null)
                    {
                        const string message = "(Output Document) Custom XML format failed to unpack";
                        _logger.LogWarning(message);
                        return Result.Fail(message);
                    }

                    // Built from the shared replacer rather than line_item_placeholder_replacer,
                    // so this step does not depend on whether the line-item branch above ran.
                    var output_placeholder_replacer = _placeholderReplacer.Clone();
                    if (grid_input_document_matched != null)
                        output_placeholder_replacer.RegisterHandler(
                            new LineItemsInputDocumentPlaceholderHandler(grid_input_document_matched.Name));
                    if (output_document_matched != null)
                        output_placeholder_replacer.RegisterHandler(
                            new LineItemsOutputDocumentPlaceholderHandler(output_document_matched.Name));

                    // Same fallback as above: with no grid tables, zero rows are processed.
                    var output_document_grid = field_output.GridResult?.GridTables?.OutputData() ?? new Grid<string>();

                    // The output format's Document-level nodes run once before its per-row
                    // Item-level passes, the same order used for the index file.
                    CustomXmlNode.UpdateCustomXmlDocument(output_file_node, document, XmlProcessLevel.Document, output_placeholder_replacer);

                    // Update a clone of the document for each row of the output_document grid
                    for (var row = 0; row < output_document_grid.RowCount; row++)
                    {
                        var row_placeholder_replacer = output_placeholder_replacer
                            .Clone()
                            .RegisterHandler(new LineItemsRowPlaceholderHandler(row, [], output_document_grid.Row(row).ToArray()));

                        CustomXmlNode.UpdateCustomXmlDocument(output_file_node, document, XmlProcessLevel.Item, row_placeholder_replacer);
                    }
                }
            }

            // Save and dispose of the temporary xml document
            document.Save(_targetPath, true);

            // Reached only after the save, once every grid field has been processed or skipped.
            return Result.Ok();
        }
        catch (Exception ex)
        {
            // Any exception thrown in the try block, including one from the save, is logged and
            // returned as a failed Result carrying its message.
            _logger.LogError("{ex}", ex);
            return Result.Fail(ex.Message);
        }
    }

    /// <summary>
    /// Import the nodes selected from a source XML document into a node of the target XML document
    /// </summary>
    private Result ImportXml(Lazy<SimpleXmlDocument> lazy_source_document, string source_xpath, SimpleXmlDocument target_document, string target_xpath)
    {
        // Reading Value triggers the deferred load on first use; Lazy caches the result, so the
        // second read below does not load again.
        if (lazy_source_document.Value != null)
        {
            _logger.LogDebug("Searching for XML nodes to import. XPath='" + source_xpath + "'");
            var source_nodes = lazy_source_document.Value.SelectNodes(source_xpath)
                                                  .ToList();

            // Finding no source nodes is not an error: nothing is imported and success is
            // returned. A missing target node, by contrast, fails.
            if (source_nodes.Any())
            {
                _logger.LogDebug("Searching for target XML node to insert into. XPath='" + target_xpath + "'");
                var target_node = target_document.SelectSingleNode(target_xpath);
                if (target_node != null)
                {
                    _logger.LogDebug($"Inserting {source_nodes.Count} source nodes into target node");
                    // Each selected source node is appended as a copy under the single target
                    // node, in selection order.
                    source_nodes.ForEach(n => target_node.AppendNodeCopy(n));
                    return Result.Ok();
                }
                const string message = "Target XML node not found";
                _logger.LogWarning(message);
                return Result.Fail(message);
            }
            _logger.LogDebug("No source nodes found, skipping import");
            return Result.Ok();
        }
        // Reached when the lazy document is null, so a configured import with no source document
        // fails the whole output.
        const string lazy_document_message = "Unable to import XML, document has no imported xml index file";
        _logger.LogWarning(lazy_document_message);
        return Result.Fail(lazy_document_message);
    }

    /// <summary>
    /// Append custom XML line items nodes to a CustomXmlNode definition for Line Items processing
    /// </summary>
    private static bool AppendTemporaryCustomLineItemsNodes(CustomXmlNode file_node, GridInputDocumentConfiguration? matched_document, ILogger logger)
    {
        // This method is used when the Line Items come from a custom script/prompt, so that we can provide some temporary XML Nodes
        // that we know will be processed and replaced once per output row per Line Item node.

        // This is done to facilitate Custom Line Item Body Tables generated from scripts/prompts.
        try
        {
            // The first Item-level Append node found depth-first receives the new elements;
            // without one, nothing is added.
            var line_item_node = FindLineItemParentNode(file_node);
            if (line_item_node == null)
            {
                logger.LogWarning($"Line Items (Append) node not found in the custom XML definition for this KFI");
                return false;
            }

            if (matched_document == null)
            {
                logger.LogWarning($"No input document was matched to generate the custom XML definition for this KFI");
                return false;
            }

            // Adds one child element per input document column. An empty display name falls back
            // to a 1-based name, so an unnamed third column becomes _column_3_ with text <<GO3>>.
            for (var i = 0; i < matched_document.Columns.Count; i++)
            {
                var node_title = matched_document.ColumnDisplayName(i);
                if (string.IsNullOrEmpty(node_title))
                    node_title = $"_column_{i + 1}_";

                var node_text = $"<<GO{i + 1}>>";
                line_item_node.AddElement(node_title, node_text);
            }

            return true;
        }
        catch (Exception ex)
        {
            // Exceptions are logged and turned into false; both callers here ignore the result, so
            // any elements already added stay in place.
            logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// Find the node that triggers Line Items generation - ie. The first occurrence of a (Line Items) node
    /// </summary>
    private static CustomXmlNode? FindLineItemParentNode(CustomXmlNode node)
    {
        // A node matches only when it is Item-level and uses Append; an Item-level node with
        // another action is searched like any container.
        if (node.ProcessLevel == XmlProcessLevel.Item &&
            node.Action == CustomXmlActions.Append)
            return node;

        // If the combined child level lacks the Item flag, this subtree is not searched further.
        if (!node.CombinedChildProcessLevel().HasFlag(XmlProcessLevel.Item))
            return null;

        // Search nested nodes for line item nodes
        return node.Nodes.Select(FindLineItemParentNode)
            .FirstOrDefault(result => result != null);
    }

    /// <summary>
    /// Includes every field whatever its value, so the packed layout can serve as an editable
    /// starting format.
    /// </summary>
    public static IEnumerable<string> GetDefaultXmlPackedNodes(KfiConfiguration kfi, ILogger logger)
    {
        return CustomXmlNode.Pack(BuildDefaultXmlNodes(kfi, Enumerable.Range(0, kfi.Fields.Count), logger));
    }

    /// <summary>
    /// Build a document defining the default XML structure for an index file, using the current KFI settings
    /// </summary>
    public static CustomXmlNode BuildDefaultXmlNodes(KfiConfiguration kfi, IEnumerable<int> fields, ILogger logger)
    {
        // RemoveDefaultNamespace is turned off before the root element is created, as in the other
        // layout builders.
        var default_xml = new SimpleXmlDocument(logger)
        {
            RemoveDefaultNamespace = false
        };
        default_xml.CreateDefaultDocumentNode("prirator_kfi_indexes");

        // Create custom xml nodes from existing xml data (represents node actions / modifiers)
        var file_node = CustomXmlNode.CreateFromXmlDocument(default_xml);
        // Elements are added under the document node of the converted tree, not to the
        // SimpleXmlDocument itself.
        var document_node = CustomXmlNode.GetDocumentNode(file_node);

        var file = document_node.AddContainerElement("file");
        // The file element is marked Document-level with the Append action; its standard child
        // elements are added below.
        file.ProcessLevel = XmlProcessLevel.Document;
        file.Action = CustomXmlActions.Append;
        file.AddAttribute("name", "<<S1>>");
        file.AddElement("filename", "<<S1>>");
        file.AddElement("processed_by", "<<S2>>");
        file.AddElement("processed_date", "<<S3(YYYYMMDD)>>");
        file.AddElement("processed_time", "<<S4(HH:mm:SS)>>");
        file.AddElement("page_count", "<<S5>>");

        // Fields appear in the order of the given indexes. An unnamed field falls back to its
        // 1-based position, so index 0 becomes _field_1_ with text <<F1>>.
        foreach (var field_index in fields)
        {
            var fieldName = kfi.Fields[field_index].Name;
            if (string.IsNullOrEmpty(fieldName))
                fieldName = $"_field_{field_index + 1}_";
            file.AddElement(fieldName, $"<<F{field_index + 1}>>");
        }
        return file_node;
    }

    /// <summary>
    /// GenerateKfiFieldCustomXml calls this with multi_document_output false.
    /// </summary>
    public static CustomXmlNode CustomXmlNodeFromKfi(KfiConfiguration kfi,
        bool multi_document_output,
        ILogger logger)
    {
        var default_xml = new SimpleXmlDocument(logger);
        default_xml.RemoveDefaultNamespace = false;
        // With multi_document_output the root is Documents, holding a Document-level Append
        // Document element; otherwise the root itself is Document and carries the file details
        // directly.
        if (multi_document_output)
            default_xml.CreateDefaultDocumentNode("Documents");
        else
            default_xml.CreateDefaultDocumentNode("Document");

        // Create custom xml nodes from existing xml data (represents node actions / modifiers)
        var file_node = CustomXmlNode.CreateFromXmlDocument(default_xml);
        var document_node = CustomXmlNode.GetDocumentNode(file_node);

        if (multi_document_output)
        {
            // Everything added later goes under this inner Document element rather than the root.
            document_node = document_node.AddContainerElement("Document");
            document_node.ProcessLevel = XmlProcessLevel.Document;
            document_node.Action = CustomXmlActions.Append;
        }

        document_node.AddAttribute("File", "<<S1>>");
        document_node.AddElement("filename", "<<S1>>");
        document_node.AddElement("processed_by", "<<S2>>");
        document_node.AddElement("processed_date", "<<S3(YYYYMMDD)>>");
        document_node.AddElement("processed_time", "<<S4(HH:mm:SS)>>");
        document_node.AddElement("page_count", "<<S5>>");

        // Passes false, so no extra per-field setting elements are written here.
        AddFieldCustomXmlNodes(document_node, kfi, false, logger);

        return file_node;
    }

    /// <summary>
    /// Build a simple XML format (like PriraTor v3's NORVETRA_File format)
    /// </summary>
    public static CustomXmlNode NorvetraXmlNodeFromKfi(KfiConfiguration kfi,
        bool add_norvetra_setting_nodes,
        ILogger logger)
    {
        var default_xml = new SimpleXmlDocument(logger)
        {
            RemoveDefaultNamespace = false
        };
        default_xml.CreateDefaultDocumentNode("NORVETRA_File");

        // Create custom xml nodes from existing xml data (represents node actions / modifiers)
        var file_node = CustomXmlNode.CreateFromXmlDocument(default_xml);
        var document_node = CustomXmlNode.GetDocumentNode(file_node);

        // FileInfo holds the file details, while field elements go into the separate MetaData
        // container below.
        var file_info = document_node.AddContainerElement("FileInfo");
        file_info.AddElement("FileName", "<<S1>>");
        file_info.AddElement("DateTimeProcessed", "<<S3(yyyy-mm-dd)>> <<S4(hh:mm:ss)>>");
        file_info.AddElement("ProcessedBy", "PriraTor on <<S8>>");

        // add_norvetra_setting_nodes decides whether each field element also gets its Mandatory,
        // Type, Case, length, range and Format children.
        AddFieldCustomXmlNodes(document_node.AddContainerElement("MetaData"), kfi, add_norvetra_setting_nodes, logger);

        return file_node;
    }

    /// <summary>
    /// Add field custom xml nodes to a given parent node
    /// </summary>
    private static bool AddFieldCustomXmlNodes(CustomXmlNode parent,
        KfiConfiguration kfi,
        bool add_norvetra_setting_nodes,
        ILogger logger)
    {
        try
        {
            var fields_length = kfi.Fields.Count;
            // Grid fields are not written as plain elements; their indexes are collected for the
            // LineItems section that follows all other fields.
            var grid_field_indexes = new List<int>(fields_length);
            for (var i = 0; i < fields_length; i++)
            {
                var field = kfi.Fields[i];
                if (field.IsGrid)
                {
                    grid_field_indexes.Add(i);
                    continue;
                }

                // A null field name becomes empty before CleanNodeName turns it into a node name,
                // with "_" as its second argument.
                var field_node = parent.AddElement(SimpleXmlNode.CleanNodeName(field.Name ?? string.Empty, "_"),
                                                  $"<<F{i + 1}>>");
                // PriraTor V3 output additional field settings
                if (add_norvetra_setting_nodes)
                {
                    field_node.AddElement("Mandatory", field.IsMandatory ? "True" : "False");
                    var type = field.IsNumeric
                        ? "Numeric"
                        : field.IsDate
                            ? "Date"
                            : field.IsGrid
                                ? "Grid"
                                : "AlphaNumeric";
                    field_node.AddElement("Type", type);

                    var field_case = field.IndexCase switch
                    {
                        CaseChanges.Upper => "Upper",
                        CaseChanges.Lower => "Lower",
                        CaseChanges.Title => "Title",
                        CaseChanges.Sentence => "Sentence",
                        _ => "None",
                    };
                    field_node.AddElement("Case", field_case);
                    field_node.AddElement("MinLength", field.MinLength.ToString());
                    field_node.AddElement("MaxLength", field.MaxLength.ToString());
                    field_node.AddElement("RangeFrom", field.RangeFrom);
                    field_node.AddElement("RangeTo", field.RangeTo);

                    // Takes the first that applies: a date field's OutputDateMask, then its
                    // DateMask, otherwise Format. A date field with only a DateMask writes that
                    // mask; a numeric field writes Format, or an empty string when Format is null.
                    var format = field.IsDate && !string.IsNullOrEmpty(field.OutputDateMask)
                        ? field.OutputDateMask ?? string.Empty
                        : field.IsDate && !string.IsNullOrEmpty(field.DateMask)
                            ? field.DateMask ?? string.Empty
                            : field.Format ?? string.Empty;
                    field_node.AddElement("Format", format);
                }
            }

            // Only the first grid field shapes the LineItems section; further grid fields add
            // nothing here.
            if (grid_field_indexes.Count > 0)
            {
                var first_grid_field = kfi.Fields[grid_field_indexes[0]];

                // Find the first available output document (in order of preference)
                // to generate XML for
                GridOutputDocumentConfiguration? processing_output_document = null;
                if (first_grid_field.GridOutputDocuments.Count > 0)
                {
                    // A default prompt output wins when its reference resolves to an existing
                    // output document; otherwise the first output document is used.
                    if (!first_grid_field.GridDefaultPromptOutput.IsEmpty)
                    {
                        // Because this is technically the first successfully matched output document for the first grid field,
                        // let's output XML data using the selected default output document.
                        processing_output_document =
                            first_grid_field.GridOutputDocumentOrNullByNamedReference(first_grid_field
                                .GridDefaultPromptOutput);
                    }

                    processing_output_document ??= first_grid_field.GridOutputDocuments.First();
                }

                // LineItems is Item-level without Append and LineItem is Item-level with Append,
                // so FindLineItemParentNode picks LineItem to receive temporary column elements.
                var line_items_node = parent.AddContainerElement("LineItems");
                line_items_node.ProcessLevel = XmlProcessLevel.Item;
                line_items_node.AddElement("InputDocument", "<<GridInputDoc>>");

                // (Output Document mapping is handled in code, because it may come from a secondary output mapping too)

                var body_table_node = line_items_node.AddContainerElement("LineItem");
                body_table_node.ProcessLevel = XmlProcessLevel.Item;
                body_table_node.Action = CustomXmlActions.Append;
                body_table_node.AddAttribute("Row", "<<GL>>");

                // With no output documents, LineItem keeps only its Row attribute; otherwise each
                // output column gets an element, so column 2 gets <<GO2>>.
                if (processing_output_document != null)
                {
                    for (var i = 0; i < processing_output_document.Columns.Count; i++)
                    {
                        body_table_node.AddElement(
                            SimpleXmlNode.CleanNodeName(processing_output_document.Columns[i].Name ?? string.Empty, "_"),
                            $"<<GO{i + 1}>>");
                    }
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            // Failures are logged and reported as false; elements already added to parent remain.
            logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Generate a temporary customxml file so that the XML format can be configured by the end user
    /// using the latest KFI field information.
    /// </summary>
    public static bool GenerateKfiFieldCustomXml(string target_path,
        int field_index,
        KfiConfiguration current_kfi,
        PlaceholderReplacer placeholder_replacer,
        IReadOnlyList<FieldOutput> field_outputs,
        ILogger logger)
    {
        try
        {
            // Fields and field_outputs are both indexed by field_index; an out-of-range index
            // throws and yields false through the catch.
            var field = current_kfi.Fields[field_index];

            CustomXmlNode? file_node;

            var field_results = field_outputs[field_index];
            var grid_tables = field_results.GridResult?.GridTables;
            var grid_input_document_matched = grid_tables?.Primary?.InputDocument;
            var output_document_matched = grid_tables?.Primary?.OutputDocument;

            // Without a matched output document, the layout is built from the KFI and given
            // temporary columns from the input document, if one matched. When an output document
            // matched, that document's own custom format is required.
            if (output_document_matched == null)
            {
                file_node = CustomXmlNodeFromKfi(current_kfi, false, logger);
                AppendTemporaryCustomLineItemsNodes(file_node, grid_input_document_matched, logger);
            }
            else
            {
                var output_format = (output_document_matched.XmlOutputFormat ?? []).ReplaceNullsWithEmpty().ToList();
                if (!output_format.Any())
                {
                    // The output document's position is used only for the warning text, where the
                    // field number comes from field.Index rather than field_index.
                    var selected_output_document_index =
                        current_kfi.Fields[field_index].GridOutputDocuments.IndexOf(output_document_matched);
                    logger.LogWarning(
                        $"Custom XML format has not been setup for Output Document {selected_output_document_index + 1} '{output_document_matched.Name}' on Field {field.Index + 1} '{field.Name}'");
                    return false;
                }

                file_node = CustomXmlNode.Unpack(output_format, logger);
                if (file_node == null)
                {
                    var selected_output_document_index =
                        current_kfi.Fields[field_index].GridOutputDocuments.IndexOf(output_document_matched);
                    logger.LogWarning(
                        $"Custom XML format failed to unpack for Output Document {selected_output_document_index + 1} '{output_document_matched.Name}' on Field {field.Index + 1} '{field.Name}'");
                    return false;
                }
            }

            // Attach Input & Output Document fields to the placeholder replacer
            var line_item_placeholder_replacer = placeholder_replacer.Clone();
            // The handlers are added to a clone, so the caller's replacer is left unchanged.
            if (grid_input_document_matched != null)
                line_item_placeholder_replacer.RegisterHandler(
                    new LineItemsInputDocumentPlaceholderHandler(grid_input_document_matched.Name));
            if (output_document_matched != null)
                line_item_placeholder_replacer.RegisterHandler(
                    new LineItemsOutputDocumentPlaceholderHandler(output_document_matched.Name));

            // A missing grid result or table yields an empty grid, so only Document-level nodes
            // produce output.
            var output_grid = field_results.GridResult?.GridTables?.OutputData() ?? new Grid<string>();
            // Unlike Output, the document is created with the line-item replacer, so input and
            // output document placeholders are available from the start.
            var document = CustomXmlNode.GetXmlDocument(file_node, target_path, line_item_placeholder_replacer, logger);

            // Process document nodes first before any line item nodes
            CustomXmlNode.UpdateCustomXmlDocument(file_node, document, XmlProcessLevel.Document, line_item_placeholder_replacer);

            // Update a clone of the document for each row of the output grid
            for (var row = 0; row < output_grid.RowCount; row++)
            {
                // A fresh clone per row carries only this row's handler alongside the document
                // handlers.
                var grid_row_placeholder_replacer = line_item_placeholder_replacer
                    .Clone()
                    .RegisterHandler(new LineItemsRowPlaceholderHandler(row, [], output_grid.Row(row).ToArray()));
                CustomXmlNode.UpdateCustomXmlDocument(file_node, document, XmlProcessLevel.Item, grid_row_placeholder_replacer);
            }

            // Save and dispose of the temporary xml document
            document.Save(target_path, true);

            // True only after the file has been saved.
            return true;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }

        // Reached only through the catch, so any exception in building or saving returns false.
        return false;
    }
}
