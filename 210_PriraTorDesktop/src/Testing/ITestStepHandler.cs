/*
 * Handles a test step by id and returns its status asynchronously.
 */
using System.Threading.Tasks;

namespace PriraTor.Desktop.Testing
{
    internal interface ITestStepHandler
    {
        string StepId { get; }

        Task<TestStatuses> ContinueTest(TestStep test_step);
    }
}
