/*
 * Rewrites a settings XML file in place, converting the output settings of each DFAPage page to a
 * generated-outputs layout. Run loads the whole file and builds the xsi namespace manager that
 * handleOutputItems later reads from the _nsManager field. It then gives an Id and name to PDF
 * artefact configurations that lack one. For each of nine output configuration types without a
 * DestinationName, it appends that name. For six of those types it also replaces the old naming,
 * format and attachment elements with OutputItem entries built by the static create*OutputNode
 * helpers. The document is saved over the same file by truncating it, after the read stream has
 * closed.
 */
using System.IO.Abstractions;
using System.Xml;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;
using PriraTor.WebApps.Util.Xml;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.PreloadMigrations;

[SettingsMigration(
    name: "Forms_GeneratedOutputs_migration",
    versionFor: "3.9.12",
    description: "Migrate forms outputs to newly created generated outputs format",
    preloadMigration: true)]
public class FormsGeneratedOutputsMigration : IPreloadMigrationRunner
{
    private readonly IFileSystem _fileSystem;
    /// <summary>
    /// This is null until Run assigns it, and handleOutputItems passes it to a selector that uses
    /// the xsi prefix, so the helpers depend on Run having set it for the current document.
    /// </summary>
    private XmlNamespaceManager _nsManager;
    
    public FormsGeneratedOutputsMigration(IFileSystem fileSystem)
    {
        _fileSystem = fileSystem;
    }
    
    public async Task Run(string settingsPath)
    {
        var file = _fileSystem.FileInfo.FromFileName(settingsPath);
        var xmlDocument = new XmlDocument();
        // The read stream is disposed before the same file is opened with FileMode.Truncate at the
        // end, so the whole document must already be in memory.
        await using (Stream xmlStream = file.OpenRead())
        {
            xmlDocument.Load(xmlStream);
        }
        // A new manager is built for each run and bound to this document's NameTable. Every type
        // selector below is written with the xsi prefix, so the prefix must be registered before
        // any of them runs.
        _nsManager = new XmlNamespaceManager(xmlDocument.NameTable);
        _nsManager.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");
        // Only DFAPage pages are converted. Pages of other xsi:type, or pages without
        // OutputSettings, are left as they are, and so are artefacts that already have an Id and
        // outputs that already have a DestinationName (converted on an earlier start).
        foreach (XmlNode appPage in xmlDocument.SelectNodes("SettingsModel/AppPages/AppPage[@xsi:type='DFAPage']", _nsManager))
        {
            // Only the first OutputSettings child of the page is converted.
            var outputSettingsNode = appPage.SelectSingleNode("OutputSettings", _nsManager);
            if (outputSettingsNode == null) continue;
            
            // Add artefact configurations and naming
            var pdfConfigNode = outputSettingsNode.SelectSingleNode("Artefacts/ArtefactConfiguration[@xsi:type='PdfArtefactConfiguration'][not(Id)]", _nsManager);
            
            // SelectSingleNode returns only the first PdfArtefactConfiguration still lacking an
            // Id, so if a page holds two, the second is left without an Id by this run.
            if (pdfConfigNode != null)
            {
                // Only a configuration without an Id is matched, so its GUID is made once and a later
                // run keeps it.
                var pdfConfigId = Guid.NewGuid();
                var pdfArtefactId = pdfConfigId.ToString();
                // Elements are created with an empty namespace URI, so they stay unqualified like
                // their siblings and match unprefixed paths such as not(Id).
                var pdfArtefactIdNode = xmlDocument.CreateNode(XmlNodeType.Element, "Id", "");
                pdfArtefactIdNode.InnerText = pdfArtefactId;
                var pdfArtefactNameNode = xmlDocument.CreateNode(XmlNodeType.Element, "ArtefactName", "");
                pdfArtefactNameNode.InnerText = "Generated PDF";
                pdfConfigNode.AppendChild(pdfArtefactIdNode);
                pdfConfigNode.AppendChild(pdfArtefactNameNode);
            }

            // The HTML variant follows the same rule: one configuration without an Id per page
            // gets a new GUID and the name Generated PDF from HTML.
            var pdfHtmlConfigNode = outputSettingsNode.SelectSingleNode("Artefacts/ArtefactConfiguration[@xsi:type='PdfHtmlArtefactConfiguration'][not(Id)]", _nsManager);

            if (pdfHtmlConfigNode != null)
            {
                var pdfHtmlConfigId = Guid.NewGuid();
                var pdfHtmlArtefactId = pdfHtmlConfigId.ToString();
                var pdfHtmlArtefactIdNode = xmlDocument.CreateNode(XmlNodeType.Element, "Id", "");
                pdfHtmlArtefactIdNode.InnerText = pdfHtmlArtefactId;
                var pdfHtmlArtefactNameNode = xmlDocument.CreateNode(XmlNodeType.Element, "ArtefactName", "");
                pdfHtmlArtefactNameNode.InnerText = "Generated PDF from HTML";
                pdfHtmlConfigNode.AppendChild(pdfHtmlArtefactIdNode);
                pdfHtmlConfigNode.AppendChild(pdfHtmlArtefactNameNode);
            }

            
            // Handle output node types
            foreach (XmlNode output in outputSettingsNode.SelectNodes("Outputs/OutputConfiguration[@xsi:type='FilesystemOutputConfiguration'][not(DestinationName)]", _nsManager))
            {
                // Each loop selects only outputs still lacking a DestinationName, and
                // addDestinationNameNode appends exactly that element, so a converted output is
                // skipped on any later run. The name is added before the body is reshaped.
                this.addDestinationNameNode("Output to Filesystem", output, xmlDocument);
                this.migrateFileSystem(output, xmlDocument);
            }
            foreach (XmlNode output in outputSettingsNode.SelectNodes("Outputs/OutputConfiguration[@xsi:type='EmailOutputConfiguration'][not(DestinationName)]", _nsManager))
            {
                this.addDestinationNameNode("Output to Email", output, xmlDocument);
                this.migrateEmail(output, xmlDocument);
            }
            
            foreach (XmlNode output in outputSettingsNode.SelectNodes("Outputs/OutputConfiguration[@xsi:type='IndexingOutputConfiguration'][not(DestinationName)]", _nsManager))
            {
                this.addDestinationNameNode("Output to Indexing Page", output, xmlDocument);
                this.migrateIndexing(output, xmlDocument);
            }
            
            foreach (XmlNode output in outputSettingsNode.SelectNodes("Outputs/OutputConfiguration[@xsi:type='IntegrationServerOutputConfiguration'][not(DestinationName)]", _nsManager))
            {
                this.addDestinationNameNode("Output to PriraTor Integration Server", output, xmlDocument);
                this.migrateIntegration(output, xmlDocument);
            }
            
            foreach (XmlNode output in outputSettingsNode.SelectNodes("Outputs/OutputConfiguration[@xsi:type='PriraTorServerOutputConfiguration'][not(DestinationName)]", _nsManager))
            {
                this.addDestinationNameNode("Output to PriraTor Server", output, xmlDocument);
                this.migratePriraTor(output, xmlDocument);
            }
            
            foreach (XmlNode output in outputSettingsNode.SelectNodes("Outputs/OutputConfiguration[@xsi:type='AzureBlobStorageOutputConfiguration'][not(DestinationName)]", _nsManager))
            {
                this.addDestinationNameNode("Output to Azure Blob Storage", output, xmlDocument);
                this.migrateAzure(output, xmlDocument);
            }
            
            // API endpoint, dispatch and SQL Server outputs only receive a DestinationName; their
            // other children are not touched.
            foreach (XmlNode output in outputSettingsNode.SelectNodes("Outputs/OutputConfiguration[@xsi:type='ApiEndpointOutputConfiguration'][not(DestinationName)]", _nsManager))
            {
                this.addDestinationNameNode("Output to API Endpoint", output, xmlDocument);
            }
            
            foreach (XmlNode output in outputSettingsNode.SelectNodes("Outputs/OutputConfiguration[@xsi:type='DispatchOutputConfiguration'][not(DestinationName)]", _nsManager))
            {
                this.addDestinationNameNode("Dispatch Digital Form", output, xmlDocument);
            }
            
            foreach (XmlNode output in outputSettingsNode.SelectNodes("Outputs/OutputConfiguration[@xsi:type='SqlServerOutputConfiguration'][not(DestinationName)]", _nsManager))
            {
                this.addDestinationNameNode("Output to SQL Server", output, xmlDocument);
            }
        }
        
        // Truncate empties the file before Save writes, so a shorter new document leaves no bytes
        // of the old one behind.
        await using Stream outputStream = file.Open(FileMode.Truncate, FileAccess.Write);
        xmlDocument.Save(outputStream);
    }
    
    /// <summary>
    /// Email, filesystem and Azure outputs are converted inside their existing Items list by
    /// handleOutputItems. If there is no ArtefactOutputItem, only the DestinationName changes.
    /// </summary>
    private void migrateEmail(XmlNode outputConfig, XmlDocument xmlDocument)
    {
        this.handleOutputItems(outputConfig, xmlDocument);
    }
    
    private void migrateFileSystem(XmlNode outputConfig, XmlDocument xmlDocument)
    {
        this.handleOutputItems(outputConfig, xmlDocument);
    }
    
    private void migrateAzure(XmlNode outputConfig, XmlDocument xmlDocument)
    {
        this.handleOutputItems(outputConfig, xmlDocument);
    }
    
    /// <summary>
    /// Turns the flat SubjectName and IncludeAttachments children into a new Items list. It holds
    /// one ArtefactOutputItem named after the subject, with metadata off, plus an unnamed
    /// AttachmentOutputItem when IncludeAttachments parses as true.
    /// </summary>
    private void migrateIndexing(XmlNode outputConfig, XmlDocument xmlDocument)
    {
        var oldSubjectNameNode = outputConfig.SelectSingleNode("SubjectName");
        var oldIncludeAttachmentsNode = outputConfig?.SelectSingleNode("IncludeAttachments");
        // bool.TryParse ignores letter case and yields false when the element is missing or its
        // text can't be parsed. For example, an absent IncludeAttachments or the text yes adds no
        // attachment item.
        bool.TryParse(
            oldIncludeAttachmentsNode?.InnerText,
            out bool oldIncludeAttachmentsValue);
        
        // The artefact item is always added. When SubjectName is missing it gets a null name
        // argument.
        var newItemsNode = xmlDocument.CreateNode(XmlNodeType.Element, "Items", "");
        newItemsNode.AppendChild(createArtefactsOutputNode(
            xmlDocument, 
            oldSubjectNameNode?.InnerText,
            false));
        
        if (oldIncludeAttachmentsValue == true)
        {
            newItemsNode.AppendChild(createAttachmentOutputNode(
                xmlDocument, 
                null, 
                false));
        }

        // The old elements are removed only after their values have been read, and the new Items
        // element is appended as the last child.
        if (oldSubjectNameNode != null)
        {
            outputConfig.RemoveChild(oldSubjectNameNode);
        }

        if (oldIncludeAttachmentsNode != null)
        {
            outputConfig.RemoveChild(oldIncludeAttachmentsNode);
        }
        outputConfig.AppendChild(newItemsNode);
    }
    
    /// <summary>
    /// Reads Naming/Subject, Naming/Attachments, the IncludeMetadata flag and MetadataFileName,
    /// builds Items according to Outputs/OutputFormat, then removes all four old elements. For
    /// example, OutputFormat All with Subject/Original true, Attachments/Original false,
    /// IncludeMetadata true and Naming/Subject Report gives one ArtefactOutputItem with
    /// AllArtefactsName Report and AllArtefactsMetadata true.
    /// </summary>
    private void migrateIntegration(XmlNode outputConfig, XmlDocument xmlDocument)
    {
        var oldNamingNode = outputConfig.SelectSingleNode("Naming");
        var oldSubjectNode = oldNamingNode?.SelectSingleNode("Subject");
        var oldAttachmentsNode = oldNamingNode?.SelectSingleNode("Attachments");
        var includeMetadataNode = outputConfig.SelectSingleNode("IncludeMetadata");
        bool.TryParse(includeMetadataNode?.InnerText, out bool includeMetadataValue);
        var metadataFileNameNode = outputConfig.SelectSingleNode("MetadataFileName");
        
        var newItemsNode = xmlDocument.CreateNode(XmlNodeType.Element, "Items", "");
        var oldOutputsNode = outputConfig.SelectSingleNode("Outputs");
        if (oldOutputsNode != null)
        {
            var oldOutputFormatNode = oldOutputsNode.SelectSingleNode("OutputFormat");
            
            if (oldOutputFormatNode != null)
            {
                // A missing Outputs or OutputFormat, or a format text not listed below, leaves
                // Items empty. Matching is exact and case-sensitive, so all in lower case counts
                // as unknown.
                switch (oldOutputFormatNode.InnerText)
                {
                    case "All":
                        if (this.isSubjectOriginalEnabled(oldOutputsNode))
                        {
                            newItemsNode.AppendChild(createArtefactsOutputNode(
                                xmlDocument,
                                oldSubjectNode?.InnerText,
                                includeMetadataValue));
                        }
                        if (this.isAttachmentsOriginalEnabled(oldOutputsNode))
                        {
                            newItemsNode.AppendChild(createAttachmentOutputNode(
                                xmlDocument, 
                                oldAttachmentsNode?.InnerText,
                                includeMetadataValue));
                        }
                        break;
                    // Bundle ignores naming and metadata and adds an OutputItem with no children.
                    case "Bundle":
                        newItemsNode.AppendChild(createBundleOutputNode(xmlDocument));
                        break;
                    // Selected reads the Outputs/Selection flags instead of the Original flags
                    // that All and Subject use.
                    case "Selected":
                        if (this.isSelectionSubjectEnabled(oldOutputsNode))
                        {
                            newItemsNode.AppendChild(createArtefactsOutputNode(
                                xmlDocument,
                                oldSubjectNode?.InnerText,
                                includeMetadataValue));
                        }
                        if (this.isSelectionAttachmentsEnabled(oldOutputsNode))
                        {
                            newItemsNode.AppendChild(createAttachmentOutputNode(
                                xmlDocument, 
                                oldAttachmentsNode?.InnerText,
                                includeMetadataValue));
                        }
                        break;
                    // Subject never adds an attachment item, whatever the attachment flags say.
                    case "Subject":
                        if (this.isSubjectOriginalEnabled(oldOutputsNode))
                        {
                            newItemsNode.AppendChild(createArtefactsOutputNode(
                                xmlDocument,
                                oldSubjectNode?.InnerText,
                                includeMetadataValue));
                        }
                        break;
                    // Metadata carries the old MetadataFileName text over as FileName; the naming
                    // values are not used.
                    case "Metadata":
                        newItemsNode.AppendChild(createMetadataOutputNode(xmlDocument, metadataFileNameNode?.InnerText));
                        break;
                }
            }
        }
        
        if (oldNamingNode != null)
        {
            outputConfig.RemoveChild(oldNamingNode);
        }

        if (includeMetadataNode != null)
        {
            outputConfig.RemoveChild(includeMetadataNode);
        }

        if (metadataFileNameNode != null)
        {
            outputConfig.RemoveChild(metadataFileNameNode);
        }

        if (oldOutputsNode != null)
        {
            outputConfig.RemoveChild(oldOutputsNode);
        }
        
        outputConfig.AppendChild(newItemsNode);
    }
    
    /// <summary>
    /// Works like migrateIntegration, with three differences. Artefact and attachment items always
    /// get metadata true, and the Metadata format has no file name. There is also no Selected case,
    /// so a Selected format here yields an empty Items list. IncludeMetadata and MetadataFileName
    /// are neither read nor removed.
    /// </summary>
    private void migratePriraTor(XmlNode outputConfig, XmlDocument xmlDocument)
    {
        var oldNamingNode = outputConfig.SelectSingleNode("Naming");
        var oldSubjectNode = oldNamingNode?.SelectSingleNode("Subject");
        var oldAttachmentsNode = oldNamingNode?.SelectSingleNode("Attachments");
        
        var newItemsNode = xmlDocument.CreateNode(XmlNodeType.Element, "Items", "");
        var oldOutputsNode = outputConfig.SelectSingleNode("Outputs");
        if (oldOutputsNode != null)
        {
            var oldOutputFormatNode = oldOutputsNode.SelectSingleNode("OutputFormat");
            
            if (oldOutputFormatNode != null)
            {
                switch (oldOutputFormatNode.InnerText)
                {
                    case "All":
                        if (this.isSubjectOriginalEnabled(oldOutputsNode))
                        {
                            newItemsNode.AppendChild(createArtefactsOutputNode(
                                xmlDocument,
                                oldSubjectNode?.InnerText,
                                true));
                        }
                        if (this.isAttachmentsOriginalEnabled(oldOutputsNode))
                        {
                            newItemsNode.AppendChild(createAttachmentOutputNode(
                                xmlDocument, 
                                oldAttachmentsNode?.InnerText,
                                true));
                        }
                        break;
                    case "Bundle":
                        newItemsNode.AppendChild(createBundleOutputNode(xmlDocument));
                        break;
                    case "Subject":
                        if (this.isSubjectOriginalEnabled(oldOutputsNode))
                        {
                            newItemsNode.AppendChild(createArtefactsOutputNode(
                                xmlDocument,
                                oldSubjectNode?.InnerText,
                                true));
                        }
                        break;
                    case "Metadata":
                        newItemsNode.AppendChild(createMetadataOutputNode(xmlDocument, null));
                        break;
                }
            }
        }
        
        if (oldNamingNode != null)
        {
            outputConfig.RemoveChild(oldNamingNode);
        }

        if (oldOutputsNode != null)
        {
            outputConfig.RemoveChild(oldOutputsNode);
        }
        
        outputConfig.AppendChild(newItemsNode);
    }

    /// <summary>
    /// These flag checks compare the text exactly with true. Unlike bool.TryParse elsewhere in this
    /// class, they treat True in capitals, or a missing element, as off.
    /// </summary>
    private bool isSelectionSubjectEnabled(XmlNode outputsNode)
    {
        var selectionSubjectNode = outputsNode.SelectSingleNode("Selection/Subject");

        return selectionSubjectNode != null && selectionSubjectNode.InnerText == "true";
    }
    
    private bool isSelectionAttachmentsEnabled(XmlNode outputsNode)
    {
        var selectionSubjectNode = outputsNode.SelectSingleNode("Selection/Attachments");

        return selectionSubjectNode != null && selectionSubjectNode.InnerText == "true";
    }
    
    /// <summary>
    /// The Original flags sit under Outputs/Subject and Outputs/Attachments and are consulted only
    /// by the All and Subject formats.
    /// </summary>
    private bool isSubjectOriginalEnabled(XmlNode outputsNode)
    {
        var subjectOriginalNode = outputsNode.SelectSingleNode("Subject/Original");

        return subjectOriginalNode != null && subjectOriginalNode.InnerText == "true";
    }
    
    private bool isAttachmentsOriginalEnabled(XmlNode outputsNode)
    {
        var attachmentsOriginalNode = outputsNode.SelectSingleNode("Attachments/Original");

        return attachmentsOriginalNode != null && attachmentsOriginalNode.InnerText == "true";
    }
    
    /// <summary>
    /// Only the first ArtefactOutputItem under Items is converted; any further ones keep their old
    /// children.
    /// </summary>
    private void handleOutputItems(XmlNode outputConfig, XmlDocument xmlDocument)
    {
        var outputItems = outputConfig.SelectSingleNode("Items/OutputItem[@xsi:type='ArtefactOutputItem']", _nsManager);
        if (outputItems != null)
        {
            this.handleArtefactOutput(outputItems, xmlDocument);
        }
    }

    /// <summary>
    /// Reshapes an artefact item in place into the AllArtefacts layout. The old values are read
    /// first and the four old children removed. The new children are then added, with the old
    /// SubjectName as the name and metadata fixed to false. When Attachments parses as true, a
    /// separate AttachmentOutputItem carrying AttachmentName and AttachmentMetadata is also built.
    /// </summary>
    private void handleArtefactOutput(XmlNode outputItem, XmlDocument xmlDocument)
        {
        var oldArtefactNameNode = outputItem.SelectSingleNode("SubjectName");
        var oldArtefactName = oldArtefactNameNode?.InnerText;
        
        var oldIncludeAttachmentsNode = outputItem.SelectSingleNode("Attachments");
        bool.TryParse(oldIncludeAttachmentsNode?.InnerText, out bool includeAttachments);
        
        var oldAttachmentNameNode = outputItem.SelectSingleNode("AttachmentName");
        var oldAttachmentName = oldAttachmentNameNode?.InnerText;
        
        var oldAttachmentMetadataNode = outputItem.SelectSingleNode("AttachmentMetadata");
        bool.TryParse(oldAttachmentMetadataNode?.InnerText, out bool attachmentMetadataValue);

        if (oldArtefactNameNode != null)
        {
            outputItem.RemoveChild(oldArtefactNameNode);
        }
        if (oldIncludeAttachmentsNode != null)
        {
            outputItem.RemoveChild(oldIncludeAttachmentsNode);
        }
        if (oldAttachmentNameNode != null)
        {
            outputItem.RemoveChild(oldAttachmentNameNode);
        }
        if (oldAttachmentMetadataNode != null)
        {
            outputItem.RemoveChild(oldAttachmentMetadataNode);
        }

        outputItem.AddNode("AllArtefacts", "true", xmlDocument);
        outputItem.AddNode("AllArtefactsName", oldArtefactName, xmlDocument);
        outputItem.AddNode("AllArtefactsMetadata", "false", xmlDocument);
        outputItem.AddNode("Artefacts", "", xmlDocument);
        
        if (includeAttachments == true)
        {
            var attachmentOutputItem = createAttachmentOutputNode(
                xmlDocument,
                oldAttachmentName,
                attachmentMetadataValue);
            
            // ParentNode is the Items element the item was selected from, so the attachment item
            // is appended at the end of that same list.
            outputItem.ParentNode.AppendChild(attachmentOutputItem);
        }
    }
    
    /// <summary>
    /// Builds a detached OutputItem and leaves its placement to the caller. The xsi:type attribute
    /// gets the xsi prefix and the XML Schema instance namespace, matching the xsi:type selectors
    /// used by the migrations.
    /// </summary>
    private static XmlElement createAttachmentOutputNode(
        XmlDocument xmlDocument, 
        string oldAttachmentName,
        bool oldAttachmentMetadata)
    {
        var outputItemNode = xmlDocument.CreateElement("OutputItem");
        var outputItemNodeAttributes = xmlDocument.CreateAttribute("xsi:type", "http://www.w3.org/2001/XMLSchema-instance");
        outputItemNodeAttributes.Value = "AttachmentOutputItem";
        outputItemNode.Attributes.Append(outputItemNodeAttributes);
        
        outputItemNode.AddNode("AllAttachments", "true", xmlDocument);
        outputItemNode.AddNode("AllAttachmentsName", oldAttachmentName, xmlDocument);
        // bool.ToString gives True or False, so ToLower yields true or false. For example, a
        // metadata flag that is on becomes AllAttachmentsMetadata true.
        outputItemNode.AddNode("AllAttachmentsMetadata", oldAttachmentMetadata.ToString().ToLower(), xmlDocument);
        outputItemNode.AddNode("Attachments", "", xmlDocument);

        return outputItemNode;
    }
    
    /// <summary>
    /// Same construction as the attachment item, for the ArtefactOutputItem type and its
    /// AllArtefacts children.
    /// </summary>
    private static XmlElement createArtefactsOutputNode(
        XmlDocument xmlDocument, 
        string oldArtefactsName,
        bool oldArtefactsMetadata)
    {
        var outputItemNode = xmlDocument.CreateElement("OutputItem");
        var outputItemNodeAttributes = xmlDocument.CreateAttribute("xsi:type", "http://www.w3.org/2001/XMLSchema-instance");
        outputItemNodeAttributes.Value = "ArtefactOutputItem";
        outputItemNode.Attributes.Append(outputItemNodeAttributes);
        
        outputItemNode.AddNode("AllArtefacts", "true", xmlDocument);
        outputItemNode.AddNode("AllArtefactsName", oldArtefactsName, xmlDocument);
        outputItemNode.AddNode("AllArtefactsMetadata", oldArtefactsMetadata.ToString().ToLower(), xmlDocument);
        outputItemNode.AddNode("Artefacts", "", xmlDocument);
        
        return outputItemNode;
    }
    
    /// <summary>
    /// History and Info are always set to true. FileName takes the old metadata file name, which is
    /// null for PriraTor server outputs.
    /// </summary>
    private static XmlElement createMetadataOutputNode(
        XmlDocument xmlDocument, 
        string oldMetadataName)
    {
        var outputItemNode = xmlDocument.CreateElement("OutputItem");
        var outputItemNodeAttributes = xmlDocument.CreateAttribute("xsi:type", "http://www.w3.org/2001/XMLSchema-instance");
        outputItemNodeAttributes.Value = "MetadataOutputItem";
        outputItemNode.Attributes.Append(outputItemNodeAttributes);
        
        outputItemNode.AddNode("History", "true", xmlDocument);
        outputItemNode.AddNode("Info", "true", xmlDocument);
        outputItemNode.AddNode("FileName", oldMetadataName, xmlDocument);
        
        return outputItemNode;
    }
    
    /// <summary>
    /// A bundle item carries only its type attribute and no child elements.
    /// </summary>
    private static XmlElement createBundleOutputNode(
        XmlDocument xmlDocument)
    {
        var outputItemNode = xmlDocument.CreateElement("OutputItem");
        var outputItemNodeAttributes = xmlDocument.CreateAttribute("xsi:type", "http://www.w3.org/2001/XMLSchema-instance");
        outputItemNodeAttributes.Value = "BundleOutputItem";
        outputItemNode.Attributes.Append(outputItemNodeAttributes);
        
        return outputItemNode;
    }
    
    /// <summary>
    /// The appended DestinationName is what the not(DestinationName) selectors in Run test, and it
    /// keeps each output from being migrated twice.
    /// </summary>
    private void addDestinationNameNode(string destinationName, XmlNode output, XmlDocument xmlDocument)
    {
        var destinationNameNode = xmlDocument.CreateNode(XmlNodeType.Element, "DestinationName", "");
        destinationNameNode.InnerText = destinationName;
        output.AppendChild(destinationNameNode);
    }

    /// <summary>
    /// The general form of addDestinationNameNode: it creates an unqualified element with the given
    /// name and text and appends it as the last child of output.
    /// </summary>
    private void addNode(XmlNode output, string nodeName, string nodeValue, XmlDocument xmlDocument)
    {
        var destinationNameNode = xmlDocument.CreateNode(XmlNodeType.Element, nodeName, "");
        destinationNameNode.InnerText = nodeValue;
        output.AppendChild(destinationNameNode);
    }
}
