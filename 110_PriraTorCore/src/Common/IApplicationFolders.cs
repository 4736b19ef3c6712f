/*
 * Exposes, as read-only strings, the application's install path and the folders and template files
 * it works with: resources, samples, internal and external plugins, connectors, documentation and
 * dictionaries.
 */
using PriraTor.IO;

namespace PriraTor.Core.Common;

public interface IApplicationFolders
{
    string ApplicationPath { get; }
    string ResourcesFolder { get; }
    string DefaultCoversheetPath { get; }
    string SamplesFolder { get; }
    string AuditTemplatePath { get; }
    string ReportTemplatePath { get; }

    string InternalPluginsFolder { get; }

    string PluginsFolder { get; }

    string ConnectorsFolder { get; }

    string DocumentationFolder { get; }

    string DictionaryFolder { get; }
    string WdcDictionaryFolder { get; }
}
