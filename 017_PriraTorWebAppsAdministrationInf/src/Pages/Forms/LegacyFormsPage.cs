/*
 * Adapts a DFAPage into the IFormsPage shape by wrapping its settings in Legacy objects and
 * translating its stored output and artefact configurations into IOutput, IOutputItem and
 * IGenerator instances. The constructor reads the page once and fills most properties. getOutput,
 * getOutputItem and getGenerator are the type switches that drive the translation, and getOutput
 * calls getOutputItem for each item list it carries. Links, Generators and Outputs are deferred
 * LINQ queries, so the switches run again on every enumeration, while Templates and ColumnCount go
 * back to the page on each access.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.Generators;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.Output;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Metadata.Formats.Csv;
using PriraTor.WebApps.Administration.Metadata.Formats.Json;
using PriraTor.WebApps.Administration.Metadata.Formats.Xml;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;
using PriraTor.WebApps.Util.Enumerable;
using System;
using System.Collections.Generic;
using System.Linq;
using OutputItem = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems.OutputItem;
using ArtefactOutputItem = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems.ArtefactOutputItem;
using AttachmentOutputItem = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems.AttachmentOutputItem;
using MetadataOutputItem = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems.MetadataOutputItem;
using MetadataJsonOutputItem = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems.MetadataJsonOutputItem;
using MetadataCsvOutputItem = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems.MetadataCsvOutputItem;
using OutputConfiguration = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations.OutputConfiguration;
using EmailOutputConfiguration = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations.EmailOutputConfiguration;
using FilesystemOutputConfiguration = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations.FilesystemOutputConfiguration;
using AzureBlobStorageOutputConfiguration = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations.AzureBlobStorageOutputConfiguration;
using SqlServerOutputConfiguration = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations.SqlServerOutputConfiguration;
using DispatchOutputConfiguration = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations.DispatchOutputConfiguration;
using PriraTorServerOutputConfiguration = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations.PriraTorServerOutputConfiguration;
using IntegrationServerOutputConfiguration = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations.IntegrationServerOutputConfiguration;
using IndexingOutputConfiguration = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations.IndexingOutputConfiguration;
using ApiEndpointOutputConfiguration = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations.ApiEndpointOutputConfiguration;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms
{
    /// <summary>
    /// Besides handing the page to the LegacyPage base, the class keeps its own _page reference so
    /// that getters such as Templates and ColumnCount can read the page after construction.
    /// </summary>
    public class LegacyFormsPage : LegacyPage<DFAPage>, IFormsPage
    {
        private readonly DFAPage _page;

        /// <summary>
        /// CustomCss and the two Show flags are read once here, so later changes to those page
        /// properties are not seen. The nested Legacy objects are given the page itself and decide
        /// for themselves when to read it.
        /// </summary>
        public LegacyFormsPage(DFAPage page) : base(page)
        {
            _page = page;
            Sessions = new LegacySessions(_page);
            Links = page.Links.Select(l => new LegacyFormLink(l));
            // Deferred: every enumeration of Generators runs getGenerator again and creates new
            // generator objects.
            Generators = page.OutputSettings.Artefacts.Select(getGenerator);
            // Configurations that getOutput cannot map come back as null, which is why its results
            // go through NonNull.
            Outputs = page.OutputSettings.Outputs.Select(getOutput).NonNull();
            // The raw fields are wrapped first by FindFieldConverterDecorator and that result by
            // SectionDecorator, so SectionDecorator works on the converter's output rather than on
            // page.Fields directly.
            Fields = new SectionDecorator(new FindFieldConverterDecorator(page.Fields));
            Payments = new LegacyPayments(_page);
            CustomCss = page.CustomCss;
            ShowStartOverButton = page.ShowStartOverButton;
            ShowInvalidFieldsModal = page.ShowInvalidFieldsModal;
            Review = new LegacyReview(_page);
            Verification = new LegacyVerification(_page);
            Display = new LegacyDisplay(_page);
            Notifications = new LegacyNotifications(_page);
            ControlPanel = new LegacyControlPanel(_page);
        }

        /// <summary>
        /// Maps one stored output configuration to its IOutput by type pattern. Cases are tested
        /// top to bottom and the first match wins. Email, filesystem, blob storage, indexing,
        /// server and integration outputs carry item lists, each converted through getOutputItem;
        /// dispatch, SQL Server and API endpoint outputs are built without items.
        /// </summary>
        private IOutput? getOutput(OutputConfiguration output)
        {
            switch (output)
            {
                // Enabled is read through the base OutputConfiguration reference, which is the
                // same object as emailOutput. ToAddress and FromAddress are renamed to Address and
                // From.
                case EmailOutputConfiguration emailOutput:
                    return new LegacyEmailOutput()
                    {
                        Id = emailOutput.Id,
                        Enabled = output.Enabled,
                        Subject = emailOutput.Subject,
                        HtmlContent = emailOutput.HtmlContent,
                        Address = emailOutput.ToAddress,
                        Items = emailOutput.Items.Select(getOutputItem).NonNull(),
                        From = emailOutput.FromAddress,
                        FromName = emailOutput.FromName,
                        EmailTemplateId = emailOutput.EmailTemplateId,
                        BodyType = emailOutput.BodyType
                    };

                // OutputDirectory becomes Path, here and in the blob storage case below.
                case FilesystemOutputConfiguration filesystemOutput:
                    return new LegacyFilesystemOutput()
                    {
                        Id = filesystemOutput.Id,
                        Enabled = output.Enabled,
                        Items = filesystemOutput.Items.Select(getOutputItem).NonNull(),
                        Path = filesystemOutput.OutputDirectory
                    };

                case AzureBlobStorageOutputConfiguration azureBlobStorageOutput:
                    return new LegacyAzureBlobStorageOutput()
                    {
                        Id = azureBlobStorageOutput.Id,
                        Enabled = output.Enabled,
                        Items = azureBlobStorageOutput.Items.Select(getOutputItem).NonNull(),
                        Path = azureBlobStorageOutput.OutputDirectory,
                        ExternalConnectionId = azureBlobStorageOutput.ExternalConnectionId,
                        Container = azureBlobStorageOutput.Container
                    };

                // Dispatch output carries only identifiers and a recipient address; no Items are
                // set.
                case DispatchOutputConfiguration dispatchOutput:
                    return new LegacyDispatchOutput()
                    {
                        Id = dispatchOutput.Id,
                        Enabled = output.Enabled,
                        CampaignId = dispatchOutput.CampaignId,
                        FormId = dispatchOutput.FormId,
                        PageId = dispatchOutput.PageId,
                        ToAddress = dispatchOutput.ToAddress
                    };

                case SqlServerOutputConfiguration sqlServerOutput:
                    return new LegacySqlServerOutput()
                    {
                        Id = sqlServerOutput.Id,
                        Enabled = output.Enabled,
                        DataQueryId = sqlServerOutput.DataQueryId,
                        DataSourceId = sqlServerOutput.DataSourceId,
                        AttachmentDataQueryId = sqlServerOutput.AttachmentDataQueryId,
                        AttachmentDataSourceId = sqlServerOutput.AttachmentDataSourceId
                    };

                case IndexingOutputConfiguration indexingOutput:
                    return new LegacyIndexingOutput()
                    {
                        Id = indexingOutput.Id,
                        Enabled = output.Enabled,
                        Target = indexingOutput.Target,
                        CreateQueue = indexingOutput.CreateQueue,
                        Items = indexingOutput.Items.Select(getOutputItem).NonNull()
                    };

                case PriraTorServerOutputConfiguration priraTorServerOutput:
                    // Configuration may be null; the null-conditional reads then pass null for the
                    // target, route id and route name instead of throwing.
                    return new LegacyPriraTorServerOutput(priraTorServerOutput.Configuration?.TargetId, priraTorServerOutput.Configuration?.RouteId, priraTorServerOutput.Configuration?.RouteName)
                    {
                        Id = priraTorServerOutput.Id,
                        Enabled = output.Enabled,
                        Items = priraTorServerOutput.Items.Select(getOutputItem).NonNull()
                    };

                case IntegrationServerOutputConfiguration integrationServerOutput:
                    return new LegacyIntegrationServerOutput(integrationServerOutput.Integration)
                    {
                        Id = integrationServerOutput.Id,
                        Enabled = output.Enabled,
                        Items = integrationServerOutput.Items.Select(getOutputItem).NonNull()
                    };

                // Unlike the other cases, the Id goes through the constructor, and Enabled is read
                // from the typed variable rather than from output, which is the same object.
                case ApiEndpointOutputConfiguration apiEndPointOutput:
                    return new LegacyApiEndpointOutput(apiEndPointOutput.Id)
                    {
                        EndpointUrl = apiEndPointOutput.EndpointUrl,
                        Body = apiEndPointOutput.Body,
                        BodyType = apiEndPointOutput.BodyType,
                        Headers = apiEndPointOutput.Headers,
                        Method = apiEndPointOutput.HttpMethod,
                        Enabled = apiEndPointOutput.Enabled
                    };
            }

            // Reached for any configuration type not listed above, including a null output, since
            // a type pattern never matches null.
            return null;
        }

        /// <summary>
        /// Turns one stored output item into its IOutputItem by type. An unlisted item type, or
        /// null, falls out of the switch and returns null, and the callers pass these results
        /// through NonNull.
        /// </summary>
        private IOutputItem getOutputItem(OutputItem arg)
        {
            switch (arg)
            {
                case ArtefactOutputItem artefactOutputItem:
                    return new ArtefactItem(artefactOutputItem);

                case AttachmentOutputItem attachmentOutputItem:
                    return new AttachmentItem(attachmentOutputItem);

                // The discard pattern only checks the type; a bundle item carries no data into
                // BundleItem.
                case BundleOutputItem _:
                    return new BundleItem();

                // The three metadata cases share MetadataOutput and differ only in the Format
                // object, which is chosen by the stored item type: XML here, JSON and CSV below.
                case MetadataOutputItem metadataOutputItem:
                    return new MetadataOutput()
                    {
                        Name = metadataOutputItem.FileName,
                        Format = new XmlMetadataFormat()
                    };

                case MetadataJsonOutputItem metadataJsonOutputItem:
                    return new MetadataOutput()
                    {
                        Name = metadataJsonOutputItem.FileName,
                        Format = new JsonMetadataFormat()
                    };
                // Only the CSV format takes extra configuration, the table rows from the stored
                // item.
                case MetadataCsvOutputItem metadataCsvOutputItem:
                    return new MetadataOutput()
                    {
                        Name = metadataCsvOutputItem.FileName,
                        Format = new CsvMetadataFormat
                        {
                            CsvMetadataTableRows = metadataCsvOutputItem.CsvMetadataTableRows
                        }
                    };
            }

            return null;
        }

        /// <summary>
        /// Only PDF and PDF-from-HTML artefact configurations are mapped. Anything else, including
        /// null, throws ArgumentOutOfRangeException, and because Generators uses a deferred Select,
        /// the exception appears when that sequence is enumerated, not in the constructor.
        /// </summary>
        private IGenerator getGenerator(ArtefactConfiguration configuration)
        {
            switch (configuration)
            {
                case PdfArtefactConfiguration pdfArtefactConfiguration:
                    return new LegacyPdfGenerator(pdfArtefactConfiguration);

                case PdfHtmlArtefactConfiguration pdfHtmlArtefactConfiguration:
                    return new LegacyPdfHtmlGenerator(pdfHtmlArtefactConfiguration);
            }

            throw new ArgumentOutOfRangeException();
        }

        public IEnumerable<IFormLink> Links { get; }

        public IEnumerable<Field> Fields { get; }

        public ISessions Sessions { get; }
        
        /// <summary>
        /// Builds a new LegacyTemplates on every access instead of holding one instance as Sessions
        /// or Review do.
        /// </summary>
        public ITemplates Templates => new LegacyTemplates(_page);

        public IEnumerable<IOutput> Outputs { get; }

        public IEnumerable<IGenerator> Generators { get; }

        /// <summary>
        /// Unlike the other properties this one has a setter, so the payments object built in the
        /// constructor can be replaced later.
        /// </summary>
        public IPayments Payments { get; set; }

        public string CustomCss { get; }

        public IReview Review { get; }

        public INotifications Notifications { get; }

        public IVerification Verification { get; }

        public IDisplay Display { get; }

        /// <summary>
        /// Read from the page on each access, so it reflects the page's current value, unlike
        /// CustomCss, which was copied in the constructor.
        /// </summary>
        public int ColumnCount => _page.ColumnCount;

        public IControlPanel ControlPanel { get; }

        public bool ShowStartOverButton { get; }

        public bool ShowInvalidFieldsModal { get; }
    }
}
