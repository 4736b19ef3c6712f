/*
 * Holds the export and import logic shared by app-page services, and leaves storage, groups,
 * ordering and settings abstract for subclasses. Export looks up each requested page, adds it to a
 * bundle context and writes the built bundle through the export service. Import reads a bundle,
 * disables each page and creates it, or creates a clone when its id already exists, then imports
 * groups and dependencies as requested. Field import reads an XML MetaData element, appends one
 * field per child to a fielded page and saves it through UpdatePage.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Models.AppPageDefaults;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;

namespace PriraTor.WebApps.Administration.Infrastructure.Services;

public abstract class BasePageService : IPageService
{
    private readonly IExportService _exportService;
    private readonly ExportBundleFactory _exportBundleFactory;
    private readonly IPageCloner _pageCloner;

    protected BasePageService(IExportService exportService, ExportBundleFactory exportBundleFactory, IPageCloner pageCloner)
    {
        _exportService = exportService;
        _exportBundleFactory = exportBundleFactory;
        _pageCloner = pageCloner;
    }

    #region IPageService Implementation

    /// <summary>
    /// Every id is looked up while the context is filled, before anything is written, so one
    /// unknown id throws AppPageNotFoundException and ExportToStream is never called.
    /// </summary>
    public void ExportPages(string[] pages, Stream writeTo, bool resolveDependancies = false)
    {
        var context = _exportBundleFactory.CreateBundleContext();

        foreach (var pageId in pages)
        {
            if (!TryGetPage(pageId, out var page))
                throw new AppPageNotFoundException(pageId);

            context.AddExportableItem(page);
        }

        _exportService.ExportToStream(writeTo, context.CreateBundle(true));
    }

    public ExportBundle ParseExportBundle(Stream readFrom)
    {
        using (var buffer = new MemoryStream())
        {
            // The input is copied into a memory buffer so the export service always reads a
            // seekable stream from its start.
            readFrom.CopyTo(buffer);
            // CopyTo leaves the buffer positioned at its end, so without this reset the import
            // would read nothing.
            buffer.Position = 0; // reset the prop.
            return _exportService.ImportFromStream(buffer);
        }
    }
    
    /// <summary>
    /// Reads the stream into a bundle and then runs the same page loop as the ExportBundle
    /// overload, but it does not call ImportGroups.
    /// </summary>
    public void ImportPages(Stream readFrom, bool importPageDependancies = true)
    {
        using var buffer = new MemoryStream();
        readFrom.CopyTo(buffer);
        buffer.Position = 0; // reset the prop.

        var bundle = _exportService.ImportFromStream(buffer);

        foreach (var page in bundle.Pages)
        {
            // Imported pages are always created disabled, so an import never makes a page live by
            // itself.
            page.Enabled = false;

            // GetPages is queried again for each page, so pages created earlier in this loop
            // count: two bundle pages with id "X" give the original and then a clone.
            if (GetPages().Any(p => p.Id == page.Id))
            {
                CreatePage(_pageCloner.Clone(page));
            }
            else
            {
                CreatePage(page);
            }

            if (page is RIAPage riaPage) //Migration for Custom Actions
            {
                CustomActionMigrator.Migrate(riaPage);
            }
        }

        if (importPageDependancies)
        {
            ImportDependecies(bundle);
        }
    }

    /// <summary>
    /// Pages are created first, then groups if the bundle has any, then dependencies when
    /// importPageDependancies is true.
    /// </summary>
    public void ImportPages(ExportBundle bundle, bool importPageDependancies = true)
    {
        foreach (var page in bundle.Pages)
        {
            page.Enabled = false;

            if (GetPages().Any(p => p.Id == page.Id))
            {
                CreatePage(_pageCloner.Clone(page));
            }
            else
            {
                CreatePage(page);
            }

            if (page is RIAPage riaPage) //Migration for Custom Actions
            {
                CustomActionMigrator.Migrate(riaPage);
            }
        }

        if (bundle.AppPageGroups.Any())
        {
            ImportGroups(bundle);
        }

        if (importPageDependancies)
        {
            ImportDependecies(bundle);
        }
    }

    /// <summary>
    /// The page must exist and implement IFieldedPage, and either failure throws
    /// AppPageNotFoundException with the given id.
    /// </summary>
    public void ImportFields(string pageId, Stream readFrom, bool importPageDependancies = false)
    {
        if (!TryGetPage(pageId, out var page))
            throw new AppPageNotFoundException(pageId);

        if (page is not IFieldedPage fieldedPage)
            throw new AppPageNotFoundException(pageId);

        var document = new XmlDocument();
        // With no resolver, external DTDs and entities referenced by the uploaded XML are not
        // fetched while it loads.
        document.XmlResolver = null;
        document.Load(readFrom);

        // Selects the first MetaData element at any depth; when there is none, no field is added
        // but the page is still passed to UpdatePage.
        var metaDataSchema = document.SelectSingleNode("//MetaData");

        if (metaDataSchema != null)
        {
            // Each child's node name becomes both names of the field, e.g.
            // <MetaData><InvoiceNo/></MetaData> adds a field named "InvoiceNo".
            foreach (XmlNode node in metaDataSchema.ChildNodes)
            {
                var field = new ExistingField()
                {
                    DisplayName = node.Name,
                    FieldName = node.Name
                };

                if (node.HasChildNodes)
                {
                    var mandatory = node.SelectSingleNode("Mandatory/text()");
                    var type = node.SelectSingleNode("Type/text()");
                    var character = node.SelectSingleNode("Case/text()");
                    var minLength = node.SelectSingleNode("MinLength/text()");
                    var maxLength = node.SelectSingleNode("MaxLength/text()");
                    var rangeFrom = node.SelectSingleNode("RangeFrom/text()");
                    var rangeTo = node.SelectSingleNode("RangeTo/text()");
                    var format = node.SelectSingleNode("Format/text()");
                }

                // Fields are appended to the page's current list, which is not cleared first.
                fieldedPage.Fields.Add(field);
            }
        }

        UpdatePage(fieldedPage);
    }

    #endregion IPageService Implementation

    #region Abstract Functions
    public abstract IEnumerable<IAppPage> GetPages();
    public abstract bool TryGetPage(string pageId, out IAppPage appPage);
    public abstract IAppPage UpdatePage(IAppPage page, string existingId = null);
    public abstract IAppPage CreatePage(IAppPage page);
    public abstract void ImportGroups(ExportBundle exportBundle);
    public abstract void ImportDependecies(ExportBundle exportBundle);
    public abstract bool DeletePage(string pageId);
    public abstract Task<bool> DeletePages(string[] pageIds);
    public abstract Task<bool> EnableDisablePages(string[] pageIds, bool enable);
    public abstract bool MovePage(string pageId, string destinationId, bool moveAfter = false);
    public abstract bool ReorderPages(string[] orderedIds);
    #endregion Abstract Functions

    #region Settings
    public abstract AppPageDefaultConfiguration GetAppPageDefaultConfiguration();

    public abstract AppPageDefaultConfiguration UpdateAppPageDefaultConfiguration(AppPageDefaultConfiguration appPageDefaultConfiguration);
    #endregion Settings

    #region AppPage Groups

    public abstract IEnumerable<Group> GetGroups();
    public abstract IEnumerable<IAppPage> GetUngroupedPages();
    public abstract IEnumerable<Group> UpdateGroups(IEnumerable<Group> groups);
    public abstract Task AssignPagesToGroup(string[] pageIds, string group);
    public abstract Group GetPageGroup(string pageId);

    #endregion AppPage Groups
}
