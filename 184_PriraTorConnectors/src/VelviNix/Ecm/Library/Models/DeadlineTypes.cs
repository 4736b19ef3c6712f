/*
 * Whether a deadline is absent, a fixed date or a period.
 */
using System.Runtime.CompilerServices;
using PriraTor.Connectors.VelviNix.Ecm.Settings;

namespace PriraTor.Connectors.VelviNix.Ecm.Library.Models;

public enum DeadlineTypes
{
    None,
    Date,
    Period
}
