/*
 * Contract for models that carry a settable Message string.
 */
namespace PriraTor.Connectors.FentaRen.AltusEcm.Library.Models;

public interface IMessageHolder
{
    string Message { get; set; }
}
