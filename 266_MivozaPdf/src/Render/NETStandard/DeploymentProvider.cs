namespace Mivoza.Pdf.Render.NetStandard
{
    /// <summary>
    /// A reusable chain of ProjectAttribute records linked through childWindow. Resetting it keeps
    /// the records for the next pass instead of allocating new ones.
    /// </summary>
    internal class DeploymentProvider
    {
        private ProjectAttribute first = null;
        private ProjectAttribute current = null;

        internal DeploymentProvider()
        {
            // Starts the chain with a sentinel head, so current is never null.
            this.QuoteVector();
        }

        internal ProjectAttribute ListStore(int x, int y, int width, int height)
        {
            // The record after current is reused if one exists. Otherwise a new one is allocated
            // and linked in, so the chain only grows.
            ProjectAttribute item = this.current.childWindow;

            if (item == null)
            {
                item = new ProjectAttribute(x, y, width, height);

                this.current.childWindow = item;
            }
            else
            {
                item.captionHandle = x;
                item.lastColor = y;
                item.filterSet = width;
                item.userDataCollection = height;
                // The link fields are cleared, so a reused record carries no links from an earlier
                // pass. childWindow is kept so the chain stays intact.
                item.line = null;
                item.lineDisposed = null;
            }

            this.current = this.current.childWindow;

            return item;
        }

        internal void FindEditor()
        {
            // Rewinds to the sentinel so the next ListStore calls reuse the records in order.
            this.current = this.first;
        }

        internal void QuoteVector()
        {
            // Drops the whole chain and makes a new sentinel at 0x7FFF, 0x7FFF with zero size.
            this.first = this.current = new ProjectAttribute(0x7FFF, 0x7FFF, 0, 0);
        }
    }

    /// <summary>
    /// A record of position and size, with three links to other records.
    /// </summary>
    internal class ProjectAttribute
    {
        internal int captionHandle;
        internal int lastColor;
        internal int filterSet;
        internal int userDataCollection;
        internal ProjectAttribute line = null;
        internal ProjectAttribute childWindow = null;
        internal ProjectAttribute lineDisposed = null;

        /// <summary>
        /// The fields take the constructor arguments in this order: x goes to captionHandle, y to
        /// lastColor, width to filterSet and height to userDataCollection.
        /// </summary>
        internal ProjectAttribute(int x, int y, int width, int height)
        {
            this.captionHandle = x;
            this.lastColor = y;
            this.userDataCollection = height;
            this.filterSet = width;
        }

        internal void CloneAssistant(int x, int y, int width, int height)
        {
            this.captionHandle = x;
            this.lastColor = y;
            this.userDataCollection = height;
            this.filterSet = width;
        }

        internal void IncreaseQueue(int x, int y)
        {
            this.captionHandle = x;
            this.lastColor = y;
        }

        internal void RemoveFunction(int width, int height)
        {
            this.userDataCollection = height;
            this.filterSet = width;
        }

        /// <summary>
        /// Adds the deltas to the current size. Negative deltas shrink it, and nothing stops the
        /// size going below zero.
        /// </summary>
        internal void ClearQueue(int deltaWidth, int deltaHeight)
        {
            this.userDataCollection += deltaHeight;
            this.filterSet += deltaWidth;
        }
    }
}
