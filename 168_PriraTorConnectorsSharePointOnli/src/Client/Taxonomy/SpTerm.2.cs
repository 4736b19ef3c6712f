/*
 * Copies a taxonomy term's name, description, id, path and labels into a plain object, together
 * with the id of the term set the caller passes in.
 */
using System;
using Microsoft.SharePoint.Client.Taxonomy;

namespace PriraTor.Connectors.SharePointOnline.Client.Taxonomy
{
    public class SpTerm
    {
        public SpTerm()
        {

        }

        public SpTerm(Term term, Guid termSetId)
        {
            this.Name = term.Name;
            this.Description = term.Description;
            this.TermId = term.Id;
            this.TermSetId = termSetId;
            this.Path = term.PathOfTerm;
            // Reading an unloaded Labels collection throws in CSOM, so labels are copied only if
            // they were loaded; otherwise Labels stays null.
            if (term.IsObjectPropertyInstantiated("Labels"))
            {
                var counter = 0;
                // The array is sized to the label count and filled in enumeration order, so three
                // labels fill indices 0 to 2.
                this.Labels = new string[term.Labels.Count];
                foreach (var label in term.Labels)
                {
                    this.Labels[counter] = label.Value;
                    counter++;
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
