// Written for the build: using lines of 024's handlers, written for another version, name these namespaces, which no
// shipped part declares a type in (the types those handlers use stand in other namespaces here). Declaring them (empty)
// in this part lets those using lines compile.
// GetItemStatusHandler:
namespace PriraTor.WebApps.Indexing.Constants.Actions { }
namespace PriraTor.WebApps.Indexing.Constants.Actions.Input.PreProcessor { }
namespace PriraTor.WebApps.Indexing.Constants.Actions.Input.Stage { }
namespace PriraTor.WebApps.Indexing.ReadModel.Processing { }
namespace PriraTor.WebApps.Indexing.ReadModel.Stage { }
// DeleteDocumentPageRequestHandler (its DeleteDocumentPageResponse stands in ...API.Requests):
namespace PriraTor.WebApps.App.Indexing.API.Responses { }
// ViewPreProcessorLogRequestHandler:
namespace PriraTor.WebApps.Indexing.Domain.Queries { }
