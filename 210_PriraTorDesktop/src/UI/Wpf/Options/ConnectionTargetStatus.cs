/*
 * Marks whether a connection target is usable, missing, or unlicensed.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.UI.Wpf.Options;

enum ConnectionTargetStatus
{
    Valid,
    NotFound,
    Unlicensed
}
