/*
 * Wraps one action behind a parameterless Execute call.
 */
namespace PriraTor.Configuration.Models
{
    public interface IStoreSettingsCommand
    {
        void Execute();
    }
}
