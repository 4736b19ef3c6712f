/*
 * Reports an invalid license by showing a Nag_Form with a message and this machine's name, then
 * disposes the form when Notify returns.
 */
using PriraTor.Core.Common;
using PriraTor.Core.StartupAndExit;
using PriraTor.Desktop.Licensing.UI.WinForms;

namespace PriraTor.Desktop.StartupAndExit;

internal class NagInvalidLicense : INotifyInvalidLicense
{
    private readonly PriraTor.Core.Common.AppContext _appContext;
    private readonly ILogger _logger;

    public NagInvalidLicense(PriraTor.Core.Common.AppContext app_context, ILogger logger)
    {
        _appContext = app_context;
        _logger = logger;
    }

    public void Notify(ApplicationLicense license)
    {
        using var frm = new Nag_Form(_appContext, _logger);
              
        var text = "Please install a valid Production or Evaluation license\nto continue using this product";
        // A concurrent license gets a different message saying no license could be obtained from
        // the server. Every other license gets the install-a-license message.
        if (license.IsConcurrent)
            text = "Unable to obtain license from server";

        frm.ShowNagForm(null, text, System.Environment.MachineName);                            
    }
}
