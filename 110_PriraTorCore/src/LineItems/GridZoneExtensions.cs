// Written for the build (not shipped): the instance form the desktop client's (210) grid processing form asks an input
// document's column lines for a grid zone in.
using System.Drawing;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;

namespace PriraTor.Core.LineItems;

public static class GridZoneExtensions
{
    public static List<int> GetDocumentColumnLocationsOrDefault(this Rectangle grid_zone, GridInputDocumentConfiguration input_document, ILogger logger)
        => LineItemsUtil.GetDocumentColumnLocationsOrDefault(grid_zone, input_document, logger);
}
