/*
 * A startup context validator that accepts every context by returning true.
 */
namespace PriraTor.Core.StartupAndExit
{
    public class NullStartupContextValidator : IStartupContextValidator
    {
        public bool Validate(StartupContext startup_context)
        {
            return true;
        }
    }
}
