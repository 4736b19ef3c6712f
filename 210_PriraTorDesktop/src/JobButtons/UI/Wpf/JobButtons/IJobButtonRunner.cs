/*
 * A contract for running the job button at a given index asynchronously.
 */
using System.Threading.Tasks;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons
{
  internal interface IJobButtonRunner
  {
    Task RunAsync(int button_index);
  }
}
