/*
 * Plain model of a taxonomy term, copied from a loaded client-side Term so its values can be read
 * without further queries. The owning term set id is supplied by the caller rather than read from
 * the term.
 */
using Microsoft.SharePoint.Client.Taxonomy;
using System;

namespace PriraTor.Connectors.SharePoint.Library.Taxonomy
{
    public class SPTerm
    {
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

            // Labels is filled only when the Labels collection was loaded with the term; otherwise
            // it stays null.
            if (term.IsObjectPropertyInstantiated("Labels"))
            {
                Labels = new string[term.Labels.Count];
                for (var i = 0; i < term.Labels.Count; i++)
                {
                    Labels[i] = term.Labels[i].Value;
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
