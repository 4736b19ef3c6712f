/*
 * Outcomes of the unlicensed dialog: Error is -1, NotSet is 0 and the default, and TryAgain,
 * ExitPriraTor and Continue follow as 1, 2 and 3.
 */
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Jobs;
using PriraTor.Core.Settings.Serialisers;
using PriraTor.Desktop.Logging;
using PriraTor.Environment;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Dialogs
{
    internal enum UnlicensedDialogResult
    {
        Error = -1,
        NotSet = 0,
        TryAgain,
        ExitPriraTor,
        Continue
    }
}
