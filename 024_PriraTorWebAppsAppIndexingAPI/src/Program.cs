/*
 * Main throws InvalidOperationException every time it is called.
 */
using System;

namespace PriraTor.WebApps.App.Indexing.API
{
    public static  class Program
    {
        public static void Main(string[] args) =>
            throw new InvalidOperationException();
    }
}
