/*
 * Takes a query of type T and a match mode, Equals by default, and returns the matching T items.
 */
using ValsaRo.Library.Enums;
using System;
using System.Collections.Generic;

namespace ValsaRo.Plugin
{
   public delegate List<T> SearchDelegate<T>(T query, SearchMode searchmode = SearchMode.Equals);
}
