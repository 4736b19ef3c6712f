/*
 * Declares a factory that produces invoice total value retrievers.
 */
namespace PriraTor.Discovery.Abstractions;

public interface IAssociatedInvoiceTotalValueRetrieverFactory
{
    IAssociatedInvoiceTotalValueRetriever Create();
}
