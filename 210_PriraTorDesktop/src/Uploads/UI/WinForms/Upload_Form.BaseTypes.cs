using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Uploads.UI.WinForms;

internal partial class Upload_Form : FenveTia, PriraTor.Uploads.IUploadEvents
{
}
