/*
 * Derives every folder and template path the application uses from one install path. The paths are
 * computed once in the constructor and are exposed read-only.
 */
using PriraTor.IO;

namespace PriraTor.Core.Common;

class ApplicationFolders : IApplicationFolders
{
    public ApplicationFolders( string application_path )
    {
        ApplicationPath = application_path;
        // The three resource file paths below are built on ResourcesFolder, so it must be assigned
        // before them.
        ResourcesFolder = PathUtil.Combine( ApplicationPath, "Resources" );
        
        DefaultCoversheetPath = PathUtil.Combine( ResourcesFolder, "PriratorCoversheet.tif" );
        AuditTemplatePath = PathUtil.Combine( ResourcesFolder, "PriraTor_Audit_Template.mdb" );
        ReportTemplatePath = PathUtil.Combine( ResourcesFolder, "PriraTor_Report_Template.html" );

        SamplesFolder = PathUtil.Combine( ApplicationPath, "Samples" );
        
        // Core and Plugins are kept as two separate plugin folders under the install path.
        InternalPluginsFolder = PathUtil.Combine( ApplicationPath, "Core" );
        PluginsFolder = PathUtil.Combine( ApplicationPath, "Plugins" );
        ConnectorsFolder = PathUtil.Combine( ApplicationPath, "Connectors" );

        DocumentationFolder = PathUtil.Combine( ApplicationPath, "Documentation" );
        
        DictionaryFolder = PathUtil.Combine( ApplicationPath, "Dictionaries" );
        // WDC dictionaries sit one level below DictionaryFolder, that is, in Dictionaries then WDC
        // under the install path.
        WdcDictionaryFolder = PathUtil.Combine( DictionaryFolder, "WDC" );
    }

    public string ApplicationPath { get; }
    
    public string ResourcesFolder { get; }

    public string DefaultCoversheetPath { get; }

    public string SamplesFolder { get; }

    public string AuditTemplatePath { get; }

    public string ReportTemplatePath { get; }

    public string InternalPluginsFolder { get; }

    public string PluginsFolder { get; }

    public string ConnectorsFolder { get; }

    public string DocumentationFolder { get; }

    public string DictionaryFolder { get; }

    public string WdcDictionaryFolder { get; }
}
