/*
 * Turns page specifications such as "3" or "1-4" into a sorted, duplicate-free array of page
 * numbers.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.Util
{
    public static class PageParser
    {
        /// <summary>
        /// Translates array of strings to array of integers where each integer
        /// represents page. String can contain number or range of pages (1-10).
        /// Method returns array of ascending numbers without any duplicates
        /// </summary>
        public static int[] ParsePages(string[] input)
        {
            List<int> outArr = new List<int>();
            foreach (string x in input)
            {
                if (x.Contains('-'))
                {
                    // Only entries with exactly one dash and integers on both sides count: "1-2-3"
                    // splits into three parts and "-5" has an empty left part, so both are
                    // dropped. "5-3" adds nothing because the loop never runs.
                    string[] range = x.Split('-');
                    if (range.Length == 2)
                    {
                        if (int.TryParse(range[0], out int min) && int.TryParse(range[1], out int max))
                        {
                            for (int p = min; p <= max; p++)
                            {
                                outArr.Add(p);
                            }
                        }
                    }
                }
                else
                {
                    if (int.TryParse(x, out int p))
                    {
                        outArr.Add(p);
                    }
                }
            }
            // Example: {"3","1-2","2"} collects 3,1,2,2, sorts to 1,2,2,3 and ends as 1,2,3.
            outArr.Sort();
            return outArr.Distinct().ToArray();
        }


    }
}
