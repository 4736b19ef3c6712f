namespace VelviNix.FinancialsApis.Search
{
    /// <summary>
    /// Operators a search element can apply. ISearchFieldHandler.ValidFieldOperators limits which
    /// ones each field accepts.
    /// </summary>
    public enum SearchOperators
    {
        /// <summary>
        /// Checks equality of whatever operations you have
        /// setup for a the search.
        /// </summary>
        Equals,

        /// <summary>
        /// Checks that the search values are the opposite of what
        /// would be returned by equals.
        /// </summary>
        NotEquals,

        /// <summary>
        /// Checks that a row contains any matches of the search term.
        /// </summary>
        Contains,

        /// <summary>
        /// Checks that the rows being search start with the given
        /// search term. This is not as cheap as you would think.
        /// That is, this is not the simple text StartsWith
        /// that you might be used to.
        /// </summary>
        StartsWith,

        /// <summary>
        /// Checks that the rows being search ENDS with the given
        /// search term. This is not as cheap as you would think.
        /// That is, this is not the simple text EndsWith
        /// that you might be used to.
        /// </summary>
        EndsWith,

        /// <summary>
        /// The name 096's supplier search uses for Equals.
        /// </summary>
        EqualTo = Equals,

        /// <summary>
        /// The name 096 uses for NotEquals.
        /// </summary>
        NotEqual = NotEquals,
        /// <summary>The name 096 uses for Equals.</summary>
        Equal = Equals,
        /// <summary>A match anywhere in the value (the search value with % on both sides): Contains.</summary>
        Infix = Contains,
        /// <summary>The name 096's service searches use for NotEquals.</summary>
        NotEqualTo = NotEquals,
        /// <summary>A pattern match (096's service searches): the API matches it as Contains.</summary>
        Like = Contains
    }
}
