/*
 * A fluent builder. AddVisibility takes a rule and returns the builder, so calls can be chained.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Pages.Indexing
{
	public interface IActionVisibilityBuilder
	{ 
		IActionVisibilityBuilder AddVisibility(IVisibilityRule visibility);
	}
}
