/*
 * Enumerates page kinds; None is value zero, so it is what an unset PageType holds.
 */
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Forms.Models;

namespace PriraTor.WebApps.Web.Models.Shared {
  public enum PageType {
    None,
    BCG,
    FUA,
    RIA,
    CBG,
    MTF,
    DFA,
    QLA,
    DPD,
    DCA
  }
}
