/*
 * Exposes an optional name-to-value attribute dictionary for a field result.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Results {
  public interface IFieldAttributeResult {
    public Dictionary<string, string>? Attributes {
      get;
      set;
    }
  }
}
