/*
 * Progress whose change and completion hooks all do nothing, so only the base class state is
 * updated.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Abstractions.Progress
{
    public class NullItemProgress : ItemProgress
    {
        /// <summary>
        /// Disposing an uncompleted instance still logs the base class warning, since only the
        /// hooks are empty.
        /// </summary>
        public NullItemProgress(ILogger logger, string? title = null, string? status_message = null, int status_max = 100, int status_value = 0)
            : base(logger, title, status_message, status_max, status_value)
        {
        }

        protected override void OnStatusMaxChanged()
        {
        }

        protected override void OnStatusMessageChanged()
        {
        }

        protected override void OnStatusValueChanged()
        {
        }

        protected override void OnTitleChanged()
        {
        }

        protected override void OnProgressCompleted()
        {
        }
    }
}
