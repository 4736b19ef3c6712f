// Written for the build: the base of the connector's dialogs, holding the logger and the ECM client they work with.
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.VelviNix.Ecm.Library;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms;

internal class BaseForm : Form
{
    protected readonly ILogger _logger;
    protected readonly IEcmClient _client;

    // For the designer.
    protected BaseForm() : this(null, null)
    {
    }

    protected BaseForm(ILogger logger, IEcmClient client)
    {
        _logger = logger;
        _client = client;
    }
}
