/*
 * Counts out-of-memory and file-write exceptions on the shared application error counters, then
 * hands every exception, counted or not, to the common error processing.
 */
using PriraTor.Core.Common;
using System;
using PriraTor.Recognition.Text.ImageGear;

namespace PriraTor.Core.Recognition.Text.ImageGear
{
    public class  ImageGearExceptionWatcher : IExceptionWatcher
    {
        public void Notify(Exception exception)
        {
            if (exception is OutOfMemoryException)
            {
                ApplicationInstance.Errors.OutOfMemoryErrors.Increment();
            }
            else if (exception is FileWriteException)
            {
                ApplicationInstance.Errors.WriteFileErrors.Increment();
            }

            // Runs for every exception, after any counter increment.
            ApplicationInstance.Errors.ProcessException(exception);
        }
    }
}
