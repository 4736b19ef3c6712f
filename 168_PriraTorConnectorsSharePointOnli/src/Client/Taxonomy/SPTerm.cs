/*
 * Plain snapshot of a SharePoint taxonomy term, with its name, ids, description, path and labels
 * copied from a loaded client Term.
 */
using Microsoft.SharePoint.Client.Taxonomy;
using System;

namespace PriraTor.Connectors.SharePointOnline.Client.Taxonomy
{
    public class SPTerm
    {
        /// <summary>
        /// Leaves every property at its default. The setters are internal, so only this assembly
        /// fills them.
        /// </summary>
        public SPTerm()
        {
        }

        public SPTerm(Term term, Guid term_set_id)
        {
            Name = term.Name;
            Description = term.Description;
            TermId = term.Id;
            TermSetId = term_set_id;
            Path = term.PathOfTerm;

            // Labels are copied only if the caller's query loaded them. Otherwise Labels stays
            // null, because reading an unloaded client property throws.
            if (term.IsObjectPropertyInstantiated("Labels"))
            {
                Labels = new string[term.Labels.Count];
                for (var c = 0; c < term.Labels.Count; c++)
                {
                    Labels[c] = term.Labels[c].Value;
                }
            }
        }

        public string Name { get; internal set; }

        public Guid TermId { get; internal set; }

        public Guid TermSetId { get; internal set; }

        public string Description { get; internal set; }

        public string[] Labels { get; internal set; }

        public string Path { get; internal set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
