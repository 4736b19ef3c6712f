using System.Collections.Generic;

namespace VelviNix.FinancialsApis.Search
{
    /// <summary>
    /// Allows classes to create implementations which know how to map
    /// search fields to actual API strings. This is not simply a call
    /// to ToString() in the situation where you hate work :D
    /// </summary>
    public interface ISearchFieldHandler<in TField>
    {
        /// <summary>
        /// Maps a field to the name the API expects. Implementations choose the text, which need
        /// not match the enum name.
        /// </summary>
        string MapFieldToString(TField input_field);

        /// <summary>
        /// Lists the operators allowed for this field.
        /// </summary>
        IReadOnlyList<SearchOperators> ValidFieldOperators(TField search_field);
    }
}
