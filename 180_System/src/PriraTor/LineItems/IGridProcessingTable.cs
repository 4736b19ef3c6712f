/*
 * Pairs one grid table's input document configuration with its output configuration.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.LineItems
{
    public interface IGridProcessingTable
    {
        GridInputDocumentConfiguration InputDocument { get; }
        GridOutputDocumentConfiguration OutputDocument { get; }
    }
}
