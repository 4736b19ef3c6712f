/*
 * Collects PathTree vertices and drops any that coincide with a neighbour, as judged by
 * PathTree.DisconnectOutline, which also records each segment's length on its first point. Add
 * checks the last stored pair before appending. Finish cleans up the tail and, for a closed
 * outline, also removes trailing points that coincide with the first point.
 */
using System.Collections.Generic;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class MemoryDesigner
    {
        internal List<PathTree> points;

        internal MemoryDesigner()
        {
            this.points = new List<PathTree>();
        }

        internal void Add(PathTree point)
        {
            int count = this.points.Count;
            // Only the pair already stored is tested, so a duplicate is dropped on the following
            // Add: [A, B] with B equal to A becomes [A, C] after Add(C).
            if (count > 1)
            {
                if (!this.points[count - 2].DisconnectOutline(this.points[count - 1]))
                {
                    this.points.RemoveAt(count - 1);
                }
            }
            this.points.Add(point);
        }

        internal void ReplaceLast(PathTree point)
        {
            if (this.points.Count > 0) 
            {
                this.points[this.points.Count - 1] = point;
            }
            else
            {
                this.points.Add(point);   
            }
        }

        internal void Finish(bool closed)
        {
            int count = this.points.Count;
            while (count > 1)
            {
                if (this.points[count - 2].DisconnectOutline(this.points[count - 1]))
                {
                    break;
                }
                PathTree last = this.points[count - 1];
                this.points.RemoveAt(count - 1);
                count = this.points.Count;
                // The surviving last vertex takes the place of its coincident predecessor instead
                // of being removed itself.
                this.points[count - 1] = last;
            }
            if (closed)
            {
                for (; count > 1; count = this.points.Count)
                {
                    if (this.points[count - 1].DisconnectOutline(this.points[0]))
                    {
                        break;
                    }
                    this.points.RemoveAt(count - 1);
                }
            }
        }
    }
}
