/*
 * Builds an ItemMetaDataField from a TField with an optional filter context; contravariant, so a
 * factory for a base type accepts derived fields.
 */
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields.IMF {
  interface IItemMetadataFieldFactory<in TField> {
    ItemMetaDataField Create(TField field, IFilterContext? filterContext = null);
  }
}
