/*
 * Translates Field definitions into ItemMetaDataField view models, either as a whole sequence or
 * one at a time.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Web.Models.Shared.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields {
  public interface IMetadataToFieldMapper {
    IEnumerable<ItemMetaDataField> Translate(
      IEnumerable<Field>           fields,
      IFilterContext?              filter             = null,
      IReadOnlyMetadataCollection? metadata           = null
    );

    /// <summary>
    /// The single-field form can take one metadata item and the whole collection; every context
    /// argument defaults to null.
    /// </summary>
    ItemMetaDataField Translate(
      Field                        field,
      IFilterContext?              filter             = null,
      IMetaDataItem?               metadata           = null,
      IReadOnlyMetadataCollection? metadataCollection = null
    );
  }
}
