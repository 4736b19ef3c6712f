/*
 * Builds a default CSV format line: quoted placeholders for five system values, then one quoted
 * field placeholder per configured KFI field.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PriraTor.Configuration.Models;

namespace PriraTor.Kfis.Output
{
    public static class DefaultCsvFormat
    {
        public static string DataFormatForKfi(KfiConfiguration kfi)
        {
            IEnumerable<string> systemIds = SystemPlaceholderIds.Select((s) => ("\"<<" + s + ">>\""));

            // Field numbers start at 1, so a KFI with 3 fields adds "<<F1>>","<<F2>>","<<F3>>"
            // after "<<S1>>" to "<<S5>>".
            var fieldIds = Enumerable.Range(1, kfi.Fields.Count).Select((f) => $"\"<<F{f}>>\"");
            return string.Join(",", Enumerable.Concat(systemIds, fieldIds));
        }

        public static IEnumerable<string> SystemPlaceholderIds => Enumerable.Range(1, 5).Select((n) => $"S{n}");
    }
}
