/*
 * Turns a page count and an order type into the zero-based sequence of page indexes in which pages
 * are taken. The constructor stores both values, and Query builds the sequence on each call. Most
 * orders return deferred Enumerable sequences. Booklet instead builds a list up front and throws
 * unless the count is a positive multiple of four.
 */
using PriraTor.Configuration.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Documents
{
    public class PageOrderQuery
    {
        private readonly PageOrderTypes _orderType;
        private readonly int _pageCount;

        public PageOrderQuery(PageOrderTypes order_type, int page_count)
        {
            _orderType = order_type;
            _pageCount = page_count;
        }

        public IEnumerable<int> Query()
        {
            switch (_orderType)
            {
                case PageOrderTypes.InOrder:
                    return Enumerable.Range(0, _pageCount);
                case PageOrderTypes.Reverse:
                    return Enumerable.Reverse(Enumerable.Range(0, _pageCount));
                // Moves the first page to the end, so 4 pages give 1,2,3,0. The zero check keeps
                // Range from getting a count of -1.
                case PageOrderTypes.Amalgamate:
                    if (_pageCount > 0)
                    {
                        return Enumerable.Range(1, _pageCount-1).Append(0);
                    }
                    else
                    {
                        return Enumerable.Empty<int>();
                    }
                // For 8 pages the first loop gives 1,2,5,6 and the second gives 7,4,3,0, so each
                // index from 0 to 7 appears exactly once.
                case PageOrderTypes.Booklet:
                    if (_pageCount >= 4)
                    {
                        if (_pageCount % 4 == 0)
                        {
                            var result = new List<int>();
                            
                            for (int i = 1; i < _pageCount-1; i += 4)
                            {
                                result.Add(i);
                                result.Add(i + 1);
                            }

                            for (int i = _pageCount - 1; i > -1; i -= 4)
                            {
                                result.Add(i);
                                result.Add(i - 3);
                            }

                            return result;

                        }
                        else
                        {
                            throw new ArgumentException("A page count not divisible by 4 was passed for a booklet");
                        }
                    }
                    else
                    {
                        throw new ArgumentException("Page count for booklet ordering must be at least 4 and a multiple of 4");
                    }
                case PageOrderTypes.OutOfOrder:
                default:
                    // Like the other orders, this one is zero-based: for 3 pages it gives 0,1,2.
                    return Enumerable.Range(0, _pageCount);
            }
        }
    }
}
