using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Administration.Infrastructure.Models.Integrations.Connectors;

namespace PriraTor.WebApps.Administration.Infrastructure.Services
{
    /// <summary>
    /// Represents the dependencies of a page that can be exported.
    /// To use: Before starting to export, add the ids of the dependencies (data sources & data queries & integrations) that are required to export.
    /// Then call "Populate" with the appropriate parameters. 
    /// Use HasDependencies to determine if any dependency ids were added. 
    /// To list the dependencies that were not found: "DataQueryIds.Except(ConnectionDataQueries.Select(x => x.Id))" for data queries.
    /// </summary>
    public class PageDependencyModel
    {
        /// <summary>
        /// Filled by Populate from the id lists below. Each list holds at most one entry per id.
        /// </summary>
        public List<ConnectionDataQuery> ConnectionDataQueries { get; } = new List<ConnectionDataQuery>();
        public List<ConnectionDataSource> ConnectionDataSources { get; } = new List<ConnectionDataSource>();
        public List<IntegrationInstanceSettingsModel> Integrations { get; } = new List<IntegrationInstanceSettingsModel>();
        public List<ConnectorInstanceConfiguration> Connectors { get; } = new List<ConnectorInstanceConfiguration>();
        public List<EmailTemplateModel> EmailTemplates { get; } = new List<EmailTemplateModel>();
        public List<HtmlTemplateModel> HtmlTemplates { get; } = new List<HtmlTemplateModel>();
        /// <summary>
        /// The requested ids. They may contain duplicates and nulls, because every lookup works on
        /// Distinct() of the list.
        /// </summary>
        public List<Guid?> DataSourceIds { get; set; } = new List<Guid?>();
        public List<Guid?> DataQueryIds { get; set; } = new List<Guid?>();
        public List<Guid?> IntegrationIds { get; set; } = new List<Guid?>();
        public List<Guid?> EmailTemplateIds { get; set; } = new List<Guid?>();
        public List<Guid?> HtmlTemplateIds { get; set; } = new List<Guid?>();

        /// <summary>
        /// Populates the data sources and data queries from the ids in the DataSourceIds & DataQueryIds respectively.
        /// Must be called before using this object.
        /// </summary>
        /// <param name="settings">The settings to get the dependencies from.</param>
        public void Populate(SettingsModel settings, IFileSystem fileSystem)
        {
            // Cleared so that calling Populate again does not add the same entries twice.
            ConnectionDataQueries.Clear();
            ConnectionDataSources.Clear();
            Connectors.Clear();
            Integrations.Clear();
            
            // Ids with no match in settings or on disk are skipped silently. Compare the id lists
            // with the populated lists to find them.
            PopulateDataQueries(settings, DataQueryIds);
            PopulateDataSources(settings, DataSourceIds); 
            PopulateIntegrations(settings, IntegrationIds);
            PopulateIntegrations(settings, IntegrationIds);
            PopulateEmailTemplates(fileSystem, EmailTemplateIds);
            PopulateHtmlTemplates(fileSystem, HtmlTemplateIds);
        }

        /// <summary>
        /// Returns true if there are any dependencies in this model; false otherwise.
        /// </summary>
        public bool HasDependencies => DataSourceIds.Any() || DataQueryIds.Any() || IntegrationIds.Any() || EmailTemplateIds.Any() || HtmlTemplateIds.Any();

        /// <summary>
        /// Adds a query id to export.
        /// </summary>
        /// <param name="queries">The ids to add for the data query to export.</param>
        public void AddDataQuery(IEnumerable<Guid?> queries)
        {
            DataQueryIds.AddRange(queries);
        }

        /// <summary>
        /// Adds a data query id to export.
        /// </summary>
        /// <param name="query">The id to add for the data query to export.</param>
        public void AddDataQuery(Guid? query)
        {
            DataQueryIds.Add(query);
        }

        /// <summary>
        /// Adds a data source id to export.
        /// </summary>
        /// <param name="sources">The ids to add for the data sources to export.</param>
        public void AddDataSource(IEnumerable<Guid?> sources)
        {
            DataSourceIds.AddRange(sources);
        }

        /// <summary>
        /// Adds a data source id to export.
        /// </summary>
        /// <param name="source">The id to add for the data source to export.</param>
        public void AddDataSource(Guid? source)
        {
            DataSourceIds.Add(source);
        }

        /// <summary>
        /// Adds an integration id to export.
        /// </summary>
        /// <param name="integrations">The ids to add for the integrations to export.</param>
        public void AddIntegration(IEnumerable<Guid?> integrations)
        {
            IntegrationIds.AddRange(integrations);
        }

        /// <summary>
        /// Adds an integration id to export.
        /// </summary>
        /// <param name="integration">The id to add for the integration to export.</param>
        public void AddIntegration(Guid? integration)
        {
            IntegrationIds.Add(integration);
        }

        /// <summary>
        /// Adds email template ids to export. Null ids are accepted here but skipped by Populate.
        /// </summary>
        public void AddEmailTemplate(IEnumerable<Guid?> templates)
        {
            EmailTemplateIds.AddRange(templates);
        }
        
        public void AddEmailTemplate(Guid? template)
        {
            EmailTemplateIds.Add(template);
        }

        /// <summary>
        /// Adds HTML template ids to export. Null ids are accepted here but skipped by Populate.
        /// </summary>
        public void AddHtmlTemplate(IEnumerable<Guid?> templates)
        {
            HtmlTemplateIds.AddRange(templates);
        }
        
        public void AddHtmlTemplate(Guid? template)
        {
            HtmlTemplateIds.Add(template);
        }

        /// <summary>
        /// Integration ids cover both connector instances and integration instances. Connectors are
        /// searched first, so an id present in both lands only in Connectors.
        /// </summary>
        private void PopulateIntegrations(SettingsModel settingsModel, List<Guid?> integrationsToExport)
        {
            foreach (var id in integrationsToExport.Distinct())
            {
                // An id already present in either list is skipped, so every id appears at most
                // once across both lists.
                if (Connectors.Any(y => y.Id == id)) continue;
                if (Integrations.Any(y => y.Id == id)) continue;
                
                var connector = settingsModel.ConnectorInstances.FirstOrDefault(y => y.Id == id);
                if (connector is not null)
                {
                    Connectors.Add(connector);
                    continue;
                }
                
                var export = settingsModel.IntegrationSettings.Instances.FirstOrDefault(y => y.Id == id);
                if (export is not null)
                {
                    Integrations.Add(export);
                }
            }
        }

        /// <summary>
        /// Fills the data sources from the provided id's.
        /// </summary>
        /// <param name="settingsModel">The settings model to load the data sources from.</param>
        /// <param name="dataSourcesToExport">The data source id's to populate.</param>
        private void PopulateDataSources(SettingsModel settingsModel, List<Guid?> dataSourcesToExport)
        {
            // Takes the first data source whose Id matches; later entries with the same Id are
            // ignored.
            foreach (var dataSourceId in dataSourcesToExport.Distinct())
            {
                if (ConnectionDataSources.Any(y => y.Id == dataSourceId)) continue;
                var export = settingsModel.ConnectionDataSources
                    .Where(y => y.Id == dataSourceId).FirstOrDefault();
                
                if(export is not null) ConnectionDataSources.Add(export);
            }
        }
        
        /// <summary>
        /// Fills the data queries from the provided id's.
        /// </summary>
        /// <param name="settingsModel">The settings model to load the data queries from.</param>
        /// <param name="dataQueriesToExport">The data query id's to populate.</param>
        private void PopulateDataQueries(SettingsModel settingsModel, List<Guid?> dataQueriesToExport)
        {
            // Takes the first data query whose Id matches; later entries with the same Id are
            // ignored.
            foreach (var dataQueryId in dataQueriesToExport.Distinct())
            {
                if (ConnectionDataQueries.Any(y => y.Id == dataQueryId)) continue;
                var export = settingsModel.ConnectionDataQueries
                    .Where(y => y.Id == dataQueryId).FirstOrDefault();
                
                if(export is not null) ConnectionDataQueries.Add(export);
            }
        }

        private void PopulateEmailTemplates(IFileSystem fileSystem, List<Guid?> emailTemplatesToExport)
        {
            foreach (var emailTemplateId in emailTemplatesToExport.Distinct())
            {
                // Null ids are skipped because the file name is built from the id value.
                if (emailTemplateId is null || EmailTemplates.Any(y => y.Id == emailTemplateId)) continue;

                // The file name is the id in default Guid format plus ".json", for example
                // "3f2504e0-4f89-11d3-9a0c-0305e82c3301.json". The "~/" prefix is passed to the
                // file system unchanged.
                var path = fileSystem.Path.Combine( "~/App_Data/Templates/EmailTemplates/", emailTemplateId + ".json" );
                // Templates whose file does not exist are left out without an error.
                if ( !fileSystem.File.Exists( path ) ) continue;
                
                var file = fileSystem.File.ReadAllText( path );
                var emailTemplateModel = new EmailTemplateModel()
                {
                    Id = emailTemplateId.Value,
                    FileName = emailTemplateId + ".json",
                    Content = file
                };
                
                EmailTemplates.Add( emailTemplateModel );
            }
        }

        private void PopulateHtmlTemplates(IFileSystem fileSystem, List<Guid?> htmlTemplatesToExport)
        {
            foreach (var htmlTemplateId in htmlTemplatesToExport.Distinct())
            {
                // Null ids are skipped because the file name is built from the id value.
                if (htmlTemplateId is null || HtmlTemplates.Any(y => y.Id == htmlTemplateId)) continue;

                // The file name is the id in default Guid format plus ".json", inside the
                // HtmlTemplates folder. The "~/" prefix is passed to the file system unchanged.
                var path = fileSystem.Path.Combine( "~/App_Data/Templates/HtmlTemplates/", htmlTemplateId + ".json" );
                if ( !fileSystem.File.Exists( path ) ) continue;
                
                var file = fileSystem.File.ReadAllText( path );
                var htmlTemplateModel = new HtmlTemplateModel()
                {
                    Id = htmlTemplateId.Value,
                    FileName = htmlTemplateId + ".json",
                    Content = file
                };
                
                HtmlTemplates.Add( htmlTemplateModel );
            }
        }
    }
}
