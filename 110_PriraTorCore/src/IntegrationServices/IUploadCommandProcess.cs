// Interface the code implements and calls; written from its implementors (UploadCommandProcess.cs).
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using PriraTor.Core.Common;
using PriraTor.IntegrationServices.Commands;
using PriraTor.IntegrationServices.Commands.Input;
using PriraTor.IntegrationServices.Commands.Output;
using PriraTor.IntegrationServices.Plugins;
using System.Diagnostics;
using System.Text;

namespace PriraTor.IntegrationServices.Plugins;

/// <summary>
/// Each Run method takes an integration id and a typed command input and returns that command's
/// typed output; Timeout and the three file paths are settable on the process and are not passed to
/// either call.
/// </summary>
public interface IUploadCommandProcess
{
    int Timeout { get; set; }
    string LogFilePath { get; set; }
    string InputFilePath { get; set; }
    string OutputFilePath { get; set; }
    /// <summary>
    /// The command that updates properties and the command that uploads a document have separate
    /// input and output types, so each result is read through its own output class.
    /// </summary>
    UpdatePropertiesCommandOutput RunUpdatePropertiesCommand(string integration_id, UpdatePropertiesCommandInput input);
    UploadDocumentCommandOutput RunUploadDocumentCommand(string integration_id, UploadDocumentCommandInput input);
}
