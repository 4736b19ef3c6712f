using System.Collections.Generic;
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Helpers.Fields {
  public interface IFieldLocatorStrategy {
    /// <summary>
    /// Typed lookup of a field on a page, cast to the requested field class.
    /// </summary>
    TField GetField<TField>(string pageId, string fieldId)
      where TField : Field;

    /// <param name="pageId">The <see cref="Page.Identifier">Page Identifier</see></param>
    /// <param name="fieldId">The <see cref="Field.Id">Field Identifier</see></param>
    /// <returns>An <see cref="Field" /> Instance of some class which implements <see cref="Field" /></returns>
    Field GetField(string pageId, string fieldId);

    /// <summary>
    ///   Returns a list of <see cref="Field" />'s for the given Page Id
    /// </summary>
    /// <param name="pageId">The <see cref="Page.Identifier">Page Identifier</see></param>
    /// <returns>
    ///   A list of <see cref="Field" /> Instances of classes matching their configuration type
    /// </returns>
    IEnumerable<Field> GetFields(string pageId);
  }
}
