// Namespaces named in first-commit using lines (Filter/Data/FilterAttribute.cs,
// Filter/IFilterContext.cs) whose types were not shipped; declaring them keeps those lines as they
// are. Nothing in this build needs their types.
namespace PriraTor.WebApps.Util.Attributes { }
namespace PriraTor.WebApps.Core.Storage { }
