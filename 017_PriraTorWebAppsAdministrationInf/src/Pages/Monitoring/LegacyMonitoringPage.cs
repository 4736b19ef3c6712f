/*
 * Turns a stored MTF monitoring page into an IMonitoringPage. It copies the page's id, name,
 * description, enabled flag and refresh interval once at construction, and it translates the
 * page's observee models into the administration observee types. Configs with no Observees list
 * fall back to building directory observees from FoldersToMonitor. Observees holds a deferred
 * query, so every enumeration maps the models again and yields new objects.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Pages.Monitoring;
using PriraTor.WebApps.Util.Enumerable;
using MonitoringModels = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Monitoring;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Monitoring
{
    class LegacyMonitoringPage : LegacyPage<MonitoringModels.MTFPage>, IMonitoringPage
    {
        /// <summary>
        /// The values read here are copied at construction into this class's own properties,
        /// whereas the base LegacyPage properties of the same names read the model each time they
        /// are accessed.
        /// </summary>
        public LegacyMonitoringPage(MonitoringModels.MTFPage mtf) : base(mtf)
        {
            Id = mtf.Id;
            Name = mtf.Name;
            Description = mtf.Description;
            Observees = getObservees(mtf);
            Enabled = mtf.Enabled;
            AutoRefreshInterval = mtf.AutoRefreshPageSeconds;
        }

        private IEnumerable<IObservee> getObservees(MonitoringModels.MTFPage mtf)
        {
            // For older configs, each FoldersToMonitor entry becomes a DirectoryObservee with only
            // Id, Name and Path set. The Id is produced by GuidHelper from the folder name rather
            // than stored, so two folders with the same name are passed the same string. If
            // FoldersToMonitor is also null, Select throws ArgumentNullException here.
            if (mtf.Observees == null) // handle old style configs
                return mtf.FoldersToMonitor.Select(folder => new DirectoryObservee
                {
                    Id = PriraTor.WebApps.Util.GuidHelper.GenerateGuidFromString(folder.FolderName),
                    Name = folder.DisplayName,
                    Path = folder.FolderLocation
                });

            // Type patterns are tried from top to bottom, and each case copies the fields its
            // model type carries. An observee of any other type maps to null and is handed to
            // NonNull along with the rest.
            return mtf.Observees.Select<MonitoringModels.Observee, IObservee>(observee =>
            {
                switch (observee)
                {
                    case MonitoringModels.DirectoryObservee d:
                        return new DirectoryObservee
                        {
                            Id = d.Id,
                            Name = d.Name,
                            Description = d.Description,
                            Path = d.Path,
                            AllowDownloadingFiles = d.AllowDownloadingFiles,
                            AllowDeletingFiles = d.AllowDeletingFiles,
                            ExcludedFileExtensions = d.ExcludedFileExtensions,
                            IncludedFileExtensions = d.IncludedFileExtensions,
                            ExcludeSubFolders = d.ExcludeSubFolders,
                            Enabled = d.Enabled
                        };
                    case MonitoringModels.IndexingObservee i:
                        return new IndexingObservee
                        {
                            Id = i.Id,
                            Name = i.Name,
                            Description = i.Description,
                            Enabled = i.Enabled,
                            PageId = i.PageId,
                            QueueTypeId = i.QueueTypeId,
                            QueueId = i.QueueId,
                            ExcludedFileExtensions = i.ExcludedFileExtensions,
                            IncludedFileExtensions = i.IncludedFileExtensions,
                            AllowDownloadingFiles = i.AllowDownloadingFiles
                        };
                    case MonitoringModels.AzureBlobStorageObservee a:
                        return new AzureBlobStorageObservee
                        {
                            Id = a.Id,
                            Name = a.Name,
                            Description = a.Description,
                            Enabled = a.Enabled,
                            ExcludedFileExtensions = a.ExcludedFileExtensions,
                            IncludedFileExtensions = a.IncludedFileExtensions,
                            AllowDownloadingFiles = a.AllowDownloadingFiles,
                            AllowDeletingFiles = a.AllowDeletingFiles,
                            Container = a.Container,
                            Path = a.Path,
                            ExternalConnectionId = a.ExternalConnectionId
                        };
                    default:
                        return null;
                }
            }).NonNull();
        }

        /// <summary>
        /// The null check and the choice of source run at construction, but the elements are read
        /// again on each enumeration.
        /// </summary>
        public IEnumerable<IObservee> Observees { get; }
        public string Id { get; }
        public string Name { get; }
        public string Description { get; }
        public bool Enabled { get; }
        public int AutoRefreshInterval { get; }
    }
}
