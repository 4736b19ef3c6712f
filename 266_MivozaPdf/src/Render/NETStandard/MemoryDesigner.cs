using System.Collections.Generic;

namespace Mivoza.Pdf.Render.NETStandard
{
    /// <summary>
    /// Builds a point list that drops points coinciding with their predecessor.
    /// </summary>
    internal class MemoryDesigner
    {
        internal List<PathTree> addressPosition;

        internal MemoryDesigner()
        {
            this.addressPosition = new List<PathTree>();
        }

        /// <summary>
        /// Before appending, the previous last point is removed if it coincides with the one before
        /// it.
        /// </summary>
        internal void SortCommand(PathTree point)
        {
            int count = this.addressPosition.Count;
            if (count > 1)
            {
                if (!this.addressPosition[count - 2].DisconnectOutline(this.addressPosition[count - 1]))
                {
                    this.addressPosition.RemoveAt(count - 1);
                }
            }
            this.addressPosition.Add(point);
        }

        /// <summary>
        /// Replaces the last point, or adds it when the list is empty.
        /// </summary>
        internal void BatchBuildIcon(PathTree point)
        {
            if (this.addressPosition.Count > 0) 
            {
                this.addressPosition[this.addressPosition.Count - 1] = point;
            }
            else
            {
                this.addressPosition.Add(point);   
            }
        }

        /// <summary>
        /// Merges trailing duplicates and keeps the final point, so the end position is preserved.
        /// </summary>
        internal void ExtractProcess(bool closed)
        {
            int count = this.addressPosition.Count;
            while (count > 1)
            {
                if (this.addressPosition[count - 2].DisconnectOutline(this.addressPosition[count - 1]))
                {
                    break;
                }
                PathTree last = this.addressPosition[count - 1];
                this.addressPosition.RemoveAt(count - 1);
                count = this.addressPosition.Count;
                this.addressPosition[count - 1] = last;
            }
            // For a closed outline, trailing points equal to the first point are removed.
            if (closed)
            {
                for (; count > 1; count = this.addressPosition.Count)
                {
                    if (this.addressPosition[count - 1].DisconnectOutline(this.addressPosition[0]))
                    {
                        break;
                    }
                    this.addressPosition.RemoveAt(count - 1);
                }
            }
        }
    }
}
