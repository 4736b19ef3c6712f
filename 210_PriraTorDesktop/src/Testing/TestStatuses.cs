/*
 * Test progress states; NotStarted is 0, the default value.
 */
namespace PriraTor.Desktop.Testing
{
    internal enum TestStatuses
    {
        NotStarted,
        InProgress,
        Completed,
        Failed
    }
}
