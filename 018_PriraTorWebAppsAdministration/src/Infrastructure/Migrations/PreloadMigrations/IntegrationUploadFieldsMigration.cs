/*
 * Rewrites integration upload configuration in a settings XML file. For each Integration element
 * under matching custom action stages and integration-server outputs, it merges the
 * IntegrationSetting entries from BuiltIn and Custom into one Fields list of Field elements. For
 * one connector type, when the action is UploadInvoice, it then regroups fields named like
 * "Line[n]:X" or "OrderMatches[n]:X" into nested FieldSet elements. Every helper works in place on
 * the one loaded XmlDocument, and the file is then truncated and rewritten. Field conversion must
 * run before regrouping, because regrouping reads the Name elements that the conversion produces.
 */
using System.IO.Abstractions;
using System.Xml;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Attributes;
using PriraTor.WebApps.Administration.API.Infrastructure.Migrations.Interfaces;

namespace PriraTor.WebApps.Administration.Infrastructure.Migrations.PreloadMigrations;
#pragma warning disable IL2026
#pragma warning disable IL2070
#pragma warning disable IL2072
[SettingsMigration("IntegrationUploadFieldsMigration", "3.11.0", "Migrate integration upload fields to new types", true)]
public class IntegrationUploadFieldsMigration : IPreloadMigrationRunner
    {
        private readonly IFileSystem _fileSystem;
        /// <summary>
        /// Assigned on each Run. It supplies the xsi prefix that the type-filtered queries below
        /// depend on.
        /// </summary>
        private XmlNamespaceManager _nsManager = null!;

        public IntegrationUploadFieldsMigration(IFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        public async Task Run(string settingsPath)
        {
            var file = _fileSystem.FileInfo.FromFileName(settingsPath);

            var xmlDocument = new XmlDocument();
            await using (var fs = file.OpenRead())
            {
                xmlDocument.Load(fs);
            }

            _nsManager = new XmlNamespaceManager(xmlDocument.NameTable);
            // Without this registration the xsi:type predicates below could not be evaluated and
            // the queries would fail.
            _nsManager.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            
            // Stage integrations are handled before output integrations. Each node is migrated
            // independently.
            foreach (XmlNode stageUploadFunctionNode in xmlDocument.SelectNodes("//CustomActionStage[@xsi:type = 'BrilelinCustomActionStage']/Integration", _nsManager)!)
            {
                MigrateUploadFunction(stageUploadFunctionNode, xmlDocument);
            }

            foreach (XmlNode outputUploadFunctionNode in xmlDocument.SelectNodes("//OutputConfiguration[@xsi:type = 'IntegrationServerOutputConfiguration']/Integration", _nsManager)!)
            {
                MigrateUploadFunction(outputUploadFunctionNode, xmlDocument);
            }
            
            await using (var fs = file.Open(FileMode.Truncate, FileAccess.Write))
            {
                xmlDocument.Save(fs);
            }
        }

        /// <summary>
        /// Connector type and action are compared case-insensitively under the current culture. A
        /// missing InstanceId, connector or ActionId simply skips the regrouping.
        /// </summary>
        private static void MigrateUploadFunction(XmlNode uploadFunctionNode, XmlDocument xmlDocument)
        {
            MigrateUploadFunctionFields(uploadFunctionNode, xmlDocument);
            var instanceId = GetInstanceIdOrNull(uploadFunctionNode);
            if (!string.IsNullOrEmpty(instanceId))
            {
                var connectorTypeId = GetConnectorTypeId(instanceId, xmlDocument);
                if (string.Equals(connectorTypeId, "VelviNix.Financials.CiA",
                        StringComparison.CurrentCultureIgnoreCase))
                {
                    var action = GetActionIdOrNull(uploadFunctionNode);
                    if (string.Equals(action, "UploadInvoice", StringComparison.CurrentCultureIgnoreCase))
                    {
                        RemapTechOneUploadInvoiceLineFields(uploadFunctionNode, xmlDocument);
                    }
                }
            }
        }

        /// <summary>
        /// Fields is created when absent so both loops have a target. BuiltIn entries are appended
        /// before Custom entries, in document order, after any existing fields, and each source
        /// container is removed once copied.
        /// </summary>
        private static void MigrateUploadFunctionFields(XmlNode uploadFunctionNode, XmlDocument xmlDocument)
        {
            var fieldsNode = uploadFunctionNode.SelectSingleNode("Fields");
            if (fieldsNode == null)
            {
                fieldsNode = xmlDocument.CreateElement("Fields");
                uploadFunctionNode.AppendChild(fieldsNode);
            }
            
            var builtInNode = uploadFunctionNode.SelectSingleNode("BuiltIn");
            if (builtInNode != null)
            {
                foreach (XmlNode settingNode in builtInNode.SelectNodes("IntegrationSetting")!)
                {
                    var newFieldNode = MapIntegrationSettingToField(settingNode, false, xmlDocument);
                    fieldsNode.AppendChild(newFieldNode);
                }

                uploadFunctionNode.RemoveChild(builtInNode);
            }
            
            var userCustomNode = uploadFunctionNode.SelectSingleNode("Custom");
            if (userCustomNode != null)
            {
                foreach (XmlNode settingNode in userCustomNode.SelectNodes("IntegrationSetting")!)
                {
                    var newFieldNode = MapIntegrationSettingToField(settingNode, true, xmlDocument);
                    fieldsNode.AppendChild(newFieldNode);
                }

                uploadFunctionNode.RemoveChild(userCustomNode);   
            }
        }

        /// <summary>
        /// Example: an IntegrationSetting with Id "InvoiceNo" and Name "Invoice number" becomes a
        /// Field with Name "InvoiceNo" and Id "Invoice number". Child order is kept, IsUserCustom
        /// is appended last, and attributes on the setting element itself are not carried over.
        /// </summary>
        private static XmlNode MapIntegrationSettingToField(XmlNode integrationSettingNode, bool isUserCustom, XmlDocument document)
        {
            var field = document.CreateElement("Field");

            // Every child is copied over except Id, which becomes Name, and Name, which becomes Id.
            foreach (XmlNode childNode in integrationSettingNode.ChildNodes)
            {
                if (childNode.Name == "Id")
                {
                    // integration settings and fields have a reversed concept of Id/Name, so swap them here
                    var nameNode = document.CreateElement("Name");
                    nameNode.InnerText = childNode.InnerText;
                    field.AppendChild(nameNode);
                    continue;
                }

                if (childNode.Name == "Name")
                {
                    var idNode = document.CreateElement("Id");
                    idNode.InnerText = childNode.InnerText;
                    field.AppendChild(idNode);
                    continue;
                }

                // A deep clone copies the whole subtree, including text and comment nodes, into
                // the new Field.
                var cloned = childNode.CloneNode(true);
                field.AppendChild(cloned);
            }

            var isUserCustomNode = document.CreateElement("IsUserCustom");
            isUserCustomNode.InnerText = isUserCustom ? "true" : "false";
            field.AppendChild(isUserCustomNode);
            
            return field;
        }

        private static string? GetInstanceIdOrNull(XmlNode uploadFunctionNode)
        {
            // Null when the element is absent, which makes the caller skip connector lookup.
            var instanceId = uploadFunctionNode.SelectSingleNode("InstanceId")?.InnerText;
            return instanceId;
        }

        private static string? GetActionIdOrNull(XmlNode uploadFunctionNode)
        {
            var actionId = uploadFunctionNode.SelectSingleNode("ActionId")?.InnerText;
            return actionId;
        }
        
        private static string? GetConnectorTypeId(string instanceId, XmlDocument document)
        {
            // Takes the first matching connector instance anywhere under ConnectorInstances. It
            // returns null when there is no match or no ConnectorId, and a null never equals the
            // expected type.
            var connectorTypeId = document
                .SelectSingleNode($"//ConnectorInstances/ConnectorInstanceConfiguration[Id = '{instanceId}']")
                ?.SelectSingleNode("ConnectorId")?.InnerText;
            return connectorTypeId;
        }

        private static void RemapTechOneUploadInvoiceLineFields(XmlNode uploadFunctionNode, XmlDocument xmlDocument)
        {
            var uploadFieldsNode = uploadFunctionNode.SelectSingleNode("Fields");
            if (uploadFieldsNode == null)
            {
                uploadFieldsNode = xmlDocument.CreateElement("Fields");
                uploadFunctionNode.AppendChild(uploadFieldsNode);
            }

            // A snapshot taken before the loop. Matching fields are removed from this container as
            // it runs, so a live list would shift. Only direct Field children are included.
            var fieldNodes = uploadFieldsNode.SelectNodes("Field").OfType<XmlNode>().ToArray();
            
            // DocumentLines is created not ignored. OrderMatches below starts ignored until a
            // match set is added to it.
            var documentLineFieldSetNode = uploadFieldsNode.SelectSingleNode("FieldSet[Name = 'DocumentLines']");
            if (documentLineFieldSetNode == null)
            {
                documentLineFieldSetNode = xmlDocument.CreateElement("FieldSet");

                var documentLineFieldSetNameNode = xmlDocument.CreateElement("Name");
                documentLineFieldSetNameNode.InnerText = "DocumentLines";
                documentLineFieldSetNode.AppendChild(documentLineFieldSetNameNode);
                
                var isIgnoredNode = xmlDocument.CreateElement("IsIgnored");
                isIgnoredNode.InnerText = "false";
                documentLineFieldSetNode.AppendChild(isIgnoredNode);
                
                uploadFieldsNode.AppendChild(documentLineFieldSetNode);
            }

            var docLineFieldsContainerNode = documentLineFieldSetNode.SelectSingleNode("Fields");
            if (docLineFieldsContainerNode == null)
            {
                docLineFieldsContainerNode = xmlDocument.CreateElement("Fields");
                documentLineFieldSetNode.AppendChild(docLineFieldsContainerNode);
            }

            var orderMatchesFieldSetNode = uploadFieldsNode.SelectSingleNode("FieldSet[Name = 'OrderMatches']");
            if (orderMatchesFieldSetNode == null)
            {
                orderMatchesFieldSetNode = xmlDocument.CreateElement("FieldSet");

                var orderMatchesFieldSetNameNode = xmlDocument.CreateElement("Name");
                orderMatchesFieldSetNameNode.InnerText = "OrderMatches";
                orderMatchesFieldSetNode.AppendChild(orderMatchesFieldSetNameNode);
                
                var isIgnoredNode = xmlDocument.CreateElement("IsIgnored");
                isIgnoredNode.InnerText = "true";
                orderMatchesFieldSetNode.AppendChild(isIgnoredNode);
                
                uploadFieldsNode.AppendChild(orderMatchesFieldSetNode);
            }

            var orderMatchesIsIgnoredNode = orderMatchesFieldSetNode.SelectSingleNode("IsIgnored");
            var orderMatchesFieldsContainerNode = orderMatchesFieldSetNode.SelectSingleNode("Fields");
            if (orderMatchesFieldsContainerNode == null)
            {
                orderMatchesFieldsContainerNode = xmlDocument.CreateElement("Fields");
                orderMatchesFieldSetNode.AppendChild(orderMatchesFieldsContainerNode);
            }

            // Fields whose names fit neither pattern stay in the top-level Fields list.
            foreach (var fieldNode in fieldNodes)
            {
                var fieldNameNode = fieldNode.SelectSingleNode("Name");
                var fieldName = fieldNameNode?.InnerText;
                if (string.IsNullOrEmpty(fieldName))
                {
                    continue;
                }

                // Both the prefix and "]:" are required, so "Line[1] :Amount" stays at top level.
                if (fieldName.StartsWith("Line[", StringComparison.CurrentCultureIgnoreCase) && fieldName.Contains("]:", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Example: "Line[2]: Amount" goes to set "Line[2]", is renamed "Amount", and
                    // sits under DocumentLines/Fields/FieldSet/Fields. For "Line[1]:Tax:Code" the
                    // split stops at the first colon, giving the set "Line[1]" and the field
                    // "Tax:Code".
                    var docLineSetName = fieldName.Split(':')[0];
                    var docLineFieldSetNode = docLineFieldsContainerNode.SelectSingleNode($"FieldSet[Name = '{docLineSetName}']");
                    if (docLineFieldSetNode == null)
                    {
                        docLineFieldSetNode = xmlDocument.CreateElement("FieldSet");
                        
                        var docLineFieldSetNameNode = xmlDocument.CreateElement("Name");
                        docLineFieldSetNameNode.InnerText = docLineSetName;
                        docLineFieldSetNode.AppendChild(docLineFieldSetNameNode);
                
                        var docLineIsIgnoredNode = xmlDocument.CreateElement("IsIgnored");
                        docLineIsIgnoredNode.InnerText = "false";
                        docLineFieldSetNode.AppendChild(docLineIsIgnoredNode);
                        
                        var isUserCustomNode = xmlDocument.CreateElement("IsUserCustom");
                        // Only the Line[1] set counts as built in; every other line set is marked
                        // user custom.
                        isUserCustomNode.InnerText = string.Equals(docLineSetName, "Line[1]", StringComparison.CurrentCultureIgnoreCase) ? "false" : "true";
                        docLineFieldSetNode.AppendChild(isUserCustomNode);
                        
                        var templateNameNode = xmlDocument.CreateElement("TemplateName");
                        templateNameNode.InnerText = "DocumentLine";
                        docLineFieldSetNode.AppendChild(templateNameNode);
                        
                        docLineFieldsContainerNode.AppendChild(docLineFieldSetNode);
                    }

                    var docLineSetFieldsContainerNode = docLineFieldSetNode.SelectSingleNode("Fields");
                    if (docLineSetFieldsContainerNode == null)
                    {
                        docLineSetFieldsContainerNode = xmlDocument.CreateElement("Fields");
                        docLineFieldSetNode.AppendChild(docLineSetFieldsContainerNode);
                    }

                    uploadFieldsNode.RemoveChild(fieldNode);

                    // The text after the first colon is trimmed and becomes the field's new Name,
                    // inside its set.
                    fieldNameNode.InnerText = fieldName.Substring(fieldName.IndexOf(':') + 1).Trim();
                    docLineSetFieldsContainerNode.AppendChild(fieldNode);
                    continue;
                }

                if (!string.IsNullOrEmpty(fieldName) &&
                    fieldName.StartsWith("OrderMatches[", StringComparison.CurrentCultureIgnoreCase) &&
                    fieldName.Contains("]:", StringComparison.CurrentCultureIgnoreCase))
                {
                    var orderMatchSetName = fieldName.Split(':')[0];
                    var orderMatchFieldSetNode = orderMatchesFieldsContainerNode.SelectSingleNode($"FieldSet[Name = '{orderMatchSetName}']");
                    if (orderMatchFieldSetNode == null)
                    {
                        // Whenever a new order match set is created, the parent OrderMatches set
                        // is marked not ignored, even if it already existed with "true".
                        orderMatchesIsIgnoredNode!.InnerText = "false";
                        
                        // Order match sets get the OrderMatch template and, unlike line sets, no
                        // IsUserCustom element.
                        orderMatchFieldSetNode = xmlDocument.CreateElement("FieldSet");
                        
                        var orderMatchFieldSetNameNode = xmlDocument.CreateElement("Name");
                        orderMatchFieldSetNameNode.InnerText = orderMatchSetName;
                        orderMatchFieldSetNode.AppendChild(orderMatchFieldSetNameNode);
                
                        var orderMatchIsIgnoredNode = xmlDocument.CreateElement("IsIgnored");
                        orderMatchIsIgnoredNode.InnerText = "false";
                        orderMatchFieldSetNode.AppendChild(orderMatchIsIgnoredNode);
                        
                        var templateNameNode = xmlDocument.CreateElement("TemplateName");
                        templateNameNode.InnerText = "OrderMatch";
                        orderMatchFieldSetNode.AppendChild(templateNameNode);
                        
                        orderMatchesFieldsContainerNode.AppendChild(orderMatchFieldSetNode);
                    }

                    var orderMatchSetFieldsContainerNode = orderMatchFieldSetNode.SelectSingleNode("Fields");
                    if (orderMatchSetFieldsContainerNode == null)
                    {
                        orderMatchSetFieldsContainerNode = xmlDocument.CreateElement("Fields");
                        orderMatchFieldSetNode.AppendChild(orderMatchSetFieldsContainerNode);
                    }

                    uploadFieldsNode.RemoveChild(fieldNode);
                    
                    fieldNameNode.InnerText = fieldName.Substring(fieldName.IndexOf(':') + 1).Trim();
                    orderMatchSetFieldsContainerNode.AppendChild(fieldNode);
                }
            }
        }
        
        /// <summary>
        /// Serializes any object by its runtime type into a standalone document and returns its
        /// root. The using block flushes the writer before the root is read.
        /// </summary>
        private static XmlElement? SerializeToXmlElement(object o)
        {
            var doc = new XmlDocument();
            using (XmlWriter writer = doc.CreateNavigator()!.AppendChild())
            {
                new System.Xml.Serialization.XmlSerializer(o.GetType()).Serialize(writer, o);
            }

            return doc.DocumentElement;
        }
    }
#pragma warning restore IL2026
#pragma warning restore IL2070
#pragma warning restore IL2072
