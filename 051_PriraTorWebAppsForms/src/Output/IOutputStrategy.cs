using System.Threading.Tasks;

namespace PriraTor.WebApps.Forms.Output;


/// <summary>
/// Output strategies defines implementations of handling outputs
/// </summary>
/// <typeparam name="TOutput">Type of output this strategy handles</typeparam>
public interface IOutputStrategy<in TOutput>
{
    /// <summary>
    /// Executes this strategy
    /// </summary>
    /// <param name="configuration">Form output configuration</param>
    /// <param name="context">Output context</param>
    Task Run(TOutput configuration, OutputStrategyContext context);
}
