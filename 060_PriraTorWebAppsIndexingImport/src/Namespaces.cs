// Added for the build: using lines in this part's files name these namespaces, but no shipped part
// (and, for the Serilog sink, no served package) declares a type in them that the files use.
// Declaring them (empty) lets those using lines compile.
namespace PriraTor.WebApps.Administration.Pages.Indexing.Helpers { }
namespace PriraTor.WebApps.Common.Util.Filesystem { }
namespace Serilog.Sinks.AzureBlobStorage { }
