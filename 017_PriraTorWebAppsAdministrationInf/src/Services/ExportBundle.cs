/*
 * Gathers the items for an export into one typed collection per kind, and tags the bundle with a
 * format version. Each Add overload merges incoming items into the matching collection and skips
 * any item whose key is already present. HasDependencies reports whether anything besides pages
 * has been collected.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Administration.Infrastructure.Models.Integrations.Connectors;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Services
{
    public class ExportBundle
    {
        /// <summary>
        /// The constructor copies this value into BundleVersion, so every new bundle carries this
        /// version until internal code changes it.
        /// </summary>
        public const string CurrentVersion = "0.0.2";

        /// <summary>
        /// Every collection starts empty rather than null, so Add and HasDependencies can enumerate
        /// them straight away.
        /// </summary>
        public ExportBundle()
        {
            Pages = new List<IAppPage>();
            ConnectionDataQueries = new List<ConnectionDataQuery>();
            ConnectionDataSources = new List<ConnectionDataSource>();
            Connectors = new List<ConnectorInstanceConfiguration>();
            Integrations = new List<IntegrationInstanceSettingsModel>();
            EmailTemplates = new List<EmailTemplateModel>();
            HtmlTemplates = new List<HtmlTemplateModel>();
            AppPageGroups = new List<Group>();
            BundleVersion = CurrentVersion;
        }

        public string BundleVersion { get; internal set; }

        public ICollection<ConnectionDataQuery> ConnectionDataQueries { get; set; }

        public ICollection<ConnectionDataSource> ConnectionDataSources { get; set; }

        public ICollection<ConnectorInstanceConfiguration> Connectors { get; set; }

        public ICollection<IntegrationInstanceSettingsModel> Integrations { get; set; }

        public ICollection<EmailTemplateModel> EmailTemplates { get; set; }

        public ICollection<HtmlTemplateModel> HtmlTemplates { get; set; }

        /// <summary>
        /// No Add overload exists for pages, so page entries are not deduplicated here.
        /// </summary>
        public ICollection<IAppPage> Pages { get; internal set; }

        public ICollection<Group> AppPageGroups { get; set; }

        /// <summary>
        /// Only the data source, query, connector, integration, email template and group
        /// collections are checked. A bundle holding just pages and HTML templates returns false.
        /// </summary>
        public bool HasDependencies => ConnectionDataSources.Any()
                                       || ConnectionDataQueries.Any()
                                       || Connectors.Any()
                                       || Integrations.Any()
                                       || EmailTemplates.Any()
                                       || AppPageGroups.Any();

        /// <summary>
        /// Each incoming query is compared by Id against the current collection, which includes
        /// items added earlier in the same call. For example, with Id 5 already present and input
        /// Ids 5, 7, 7, only one 7 is added. Each check scans the whole collection.
        /// </summary>
        public void Add(IEnumerable<ConnectionDataQuery> queries)
        {
            foreach (var dataQueries in queries)
            {
                if (!ConnectionDataQueries.Any(y => y.Id == dataQueries.Id))
                {
                    ConnectionDataQueries.Add(dataQueries);
                }
            }
        }

        /// <summary>
        /// Data sources are deduplicated by Id in the same way as queries.
        /// </summary>
        public void Add(IEnumerable<ConnectionDataSource> sources)
        {
            foreach (var dataSource in sources)
            {
                if (!ConnectionDataSources.Any(y => y.Id == dataSource.Id))
                {
                    ConnectionDataSources.Add(dataSource);
                }
            }
        }

        /// <summary>
        /// Connectors are deduplicated by Id, and the first instance with a given Id wins.
        /// </summary>
        public void Add(IEnumerable<ConnectorInstanceConfiguration> connectors)
        {
            foreach (var connector in connectors)
            {
                if (!Connectors.Any(y => y.Id == connector.Id))
                {
                    Connectors.Add(connector);
                }
            }
        }

        public void Add(IEnumerable<IntegrationInstanceSettingsModel> integrations)
        {
            foreach (var integration in integrations)
            {
                if (!Integrations.Any(y => y.Id == integration.Id))
                {
                    Integrations.Add(integration);
                }
            }
        }

        /// <summary>
        /// Email templates are keyed by FileName, not Id. A later template with the same file name
        /// is dropped, even if its content differs.
        /// </summary>
        public void Add(IEnumerable<EmailTemplateModel> emailTemplates)
        {
            foreach (var emailTemplate in emailTemplates)
            {
                if (!EmailTemplates.Any(y => y.FileName == emailTemplate.FileName))
                {
                    EmailTemplates.Add(emailTemplate);
                }
            }
        }

        /// <summary>
        /// HTML templates are also keyed by FileName. They do not affect HasDependencies.
        /// </summary>
        public void Add(IEnumerable<HtmlTemplateModel> htmlTemplates)
        {
            foreach (var htmlTemplate in htmlTemplates)
            {
                if (!HtmlTemplates.Any(y => y.FileName == htmlTemplate.FileName))
                {
                    HtmlTemplates.Add(htmlTemplate);
                }
            }
        }
    }
}
