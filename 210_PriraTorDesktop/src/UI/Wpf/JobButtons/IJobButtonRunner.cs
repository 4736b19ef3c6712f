/*
 * Contract for running the job button at a given index asynchronously.
 */
using PriraTor.Core.Configuration;
using PriraTor.Core.Jobs;
using System.Threading.Tasks;

namespace PriraTor.Desktop.UI.Wpf.JobButtons
{
    internal interface IJobButtonRunner
    {
        Task RunAsync(int button_index);
    }
}
