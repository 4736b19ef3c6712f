namespace Mivoza.Pdf.Render.NetStandard
{
    /// <summary>
    /// A reusable chain of ProjectAttribute records linked through nextInPool. Resetting it keeps
    /// the records for the next pass instead of allocating new ones.
    /// </summary>
    internal class DeploymentProvider
    {
        private ProjectAttribute first = null;
        private ProjectAttribute current = null;

        internal DeploymentProvider()
        {
            // Starts the chain with a sentinel head, so current is never null.
            this.Reset();
        }

        internal ProjectAttribute NextCell(int x, int y, int width, int height)
        {
            // The record after current is reused if one exists. Otherwise a new one is allocated
            // and linked in, so the chain only grows.
            ProjectAttribute item = this.current.nextInPool;

            if (item == null)
            {
                item = new ProjectAttribute(x, y, width, height);

                this.current.nextInPool = item;
            }
            else
            {
                item.x = x;
                item.y = y;
                item.cover = width;
                item.area = height;
                // The link fields are cleared, so a reused record carries no links from an earlier
                // pass. nextInPool is kept so the chain stays intact.
                item.nextInRow = null;
                item.next = null;
            }

            this.current = this.current.nextInPool;

            return item;
        }

        internal void Rewind()
        {
            // Rewinds to the sentinel so the next NextCell calls reuse the records in order.
            this.current = this.first;
        }

        internal void Reset()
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
        internal int x;
        internal int y;
        internal int cover;
        internal int area;
        internal ProjectAttribute nextInRow = null;
        internal ProjectAttribute nextInPool = null;
        internal ProjectAttribute next = null;

        /// <summary>
        /// x and y are stored as given; width goes to cover and height to area.
        /// </summary>
        internal ProjectAttribute(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.area = height;
            this.cover = width;
        }

        internal void Set(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.area = height;
            this.cover = width;
        }

        internal void SetPosition(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        internal void SetCoverage(int width, int height)
        {
            this.area = height;
            this.cover = width;
        }

        /// <summary>
        /// Adds the deltas to the current size. Negative deltas shrink it, and nothing stops the
        /// size going below zero.
        /// </summary>
        internal void AddCoverage(int deltaWidth, int deltaHeight)
        {
            this.area += deltaHeight;
            this.cover += deltaWidth;
        }
    }
}
