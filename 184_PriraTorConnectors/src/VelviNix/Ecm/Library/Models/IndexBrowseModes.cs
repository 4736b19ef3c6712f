/*
 * Selects which form IEcmClient.ShowIndexInWebBrowser opens for an index.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Library.Models;

public enum IndexBrowseModes
{
    AddChild,
    InfoForm,
    LinksForm
}
