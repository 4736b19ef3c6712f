using PriraTor.Configuration.Models;
using PriraTor.Desktop.Configuration.Serialisation;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.OutputConnectors.DesktopConnectors.FileGenerators;
using PriraTor.OutputConnectors.WebDavOutput;
using PriraTor.OutputConnectors.Xml.DesktopConnectors;
using PriraTor.Primitives;
using PriraTor.Recognition.SmartZone;
using PriraTor.Routing;
using PriraTor.Server.Core.Validation.Serialisation.Json;
using PriraTor.Settings;
using PriraTor.TaskProcessors.ImageProcessing.Deskew;
using PriraTor.TaskProcessors.ImageProcessing.Despeckle;
using PriraTor.Validation;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Xml.Serialization;

namespace PriraTor.Desktop.Dialogs
{
    partial class KFI_Field_Form
    {
    }
}
