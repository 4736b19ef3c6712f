/*
 * Represents an inclusive integer span from Start to End. An initialised flag, set by the
 * constructor, by either setter or by Inflate, separates a real span from the default value.
 */
using System;

namespace PriraTor.Core.LineItems
{
    internal struct Gap
    {
        private bool _initialised;
        private int _start;
        private int _end;

        internal Gap(int start, int end)
        {
            _start = start;
            _end = end;
            _initialised = true;
        }
        internal int Start
        {
            get => _start;
            set
            {
                _initialised = true;
                _start = value;
            }
        }
        internal int End
        {
            get => _end;
            set
            {
                _initialised = true;
                _end = value;
            }
        }

        /// <summary>
        /// The width is inclusive, so a gap from 3 to 5 has width 3. An uninitialised default gap
        /// has width 0.
        /// </summary>
        internal int Width => _initialised ? End - Start + 1 : 0;

        /// <summary>
        /// Tests for overlap starting from whichever gap begins first. Bounds are inclusive, so
        /// 2..4 and 4..6 intersect because they share 4.
        /// </summary>
        internal bool IntersectsWith(Gap gap) => (Start <= gap.Start) ? (End >= gap.Start) : (gap.End >= Start);

        /// <summary>
        /// Returns the shared span, or an uninitialised gap of width 0 when the gaps do not
        /// overlap.
        /// </summary>
        internal Gap Intersect(Gap gap) => IntersectsWith(gap) ? new Gap(Math.Max(Start, gap.Start), Math.Min(End, gap.End)) : new Gap();

        internal void Inflate(int amount)
        {
            _start -= amount;
            _end += amount;
            _initialised = true;
        }
    }
}
