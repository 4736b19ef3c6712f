using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results {
  /// <summary>
  /// A submitted value of one kind of field (the result that field's translator gives).
  /// </summary>
  public interface IFieldResult<TField> : IFieldResult where TField : Field {
  }
}
