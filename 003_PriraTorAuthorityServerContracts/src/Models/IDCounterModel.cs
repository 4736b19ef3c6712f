/*
 * Pairs an IDCounter with a TimedResetIDCounter in one transport model.
 */
namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class IDCounterModel {
        public IDCounter Counter { get; set; }
        public TimedResetIDCounter TimedResetIDCounter { get; set; }
    }
}
