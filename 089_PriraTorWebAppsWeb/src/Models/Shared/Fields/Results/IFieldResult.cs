namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results {
  /// <summary>
  /// One submitted value identified by field id, with the name shown for it.
  /// </summary>
  public interface IFieldResult {
    string Id          { get; }
    string DisplayName { get; }
  }
}
