/*
 * Common shape for folder children, each holding its own RecId and its parent's ParentRecId.
 */
namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;

public interface IFolderChildren
{
    string RecId { get; set; }

    string ParentRecId { get; set; }
}
