using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using PriraTor.Connectors.SharePoint.Library;

namespace PriraTor.Connectors.SharePointOnline.Client
{
    /// 
    /// Represents a colelction of content types as a .Net collection.
    /// 
    public class SpContentTypeCollection : Collection<SpContentType>
    {
        private Boolean _hideHiddenItems = true;
        public SpContentTypeCollection(SpContentType[] content_types) : base(content_types)
        {

            // Groups holds distinct, sorted group names of non-hidden types, computed once. Later
            // changes to the collection do not update it.
            List<String> groups = new List<string>();
            foreach (SpContentType ct in this.Items)
            {
                if (!ct.IsHidden &&
                    (groups.Contains(ct.Group) == false))
                {
                    groups.Add(ct.Group);
                }
            }
            groups.Sort();
            this.Groups = groups.ToArray();
        }

        #region Methods

        /// 
        /// Get a collection of non-hidden SpContentType objects.
        /// 
        public SpContentType[] GetVisibleContentTypes()
        {
            // Always leaves out hidden types because the flag is never cleared. The array grows
            // and is copied once per match.
            SpContentType[] visibleCT = new SpContentType[0];
            foreach (SpContentType ct in this.Items)
            {
                if (!_hideHiddenItems || !ct.IsHidden)
                {
                    Array.Resize(ref visibleCT, visibleCT.Length + 1);
                    visibleCT[visibleCT.GetUpperBound(0)] = ct;
                }
            }
            return visibleCT;
        }


        /// 
        /// Get all the non-hidden groups.
        /// 
        /// 
        public String[] Groups
        {
            get; 
            private set;
        }

        /// 
        /// Get all the content types in a given group.
        /// 
        /// 
        /// 
        public SpContentType[] ContentTypesInGroup(String group_name)
        {
            List<SpContentType> content_types = new List<SpContentType>();
            foreach (SpContentType ct in this.Items)
            {
                // The group match ignores case and, unlike Groups, includes hidden types.
                if (String.Compare(ct.Group, group_name, true) == 0)
                {
                    content_types.Add(ct);
                }
            }
            return content_types.ToArray();
        }

        /// 
        /// Get a list of content names in a given group.
        /// 
        /// 
        /// 
        public String[] ContentTypeNamesInGroup(String group_name)
        {
            List<String> content_types = new List<string>();
            foreach (SpContentType ct in this.Items)
            {
                if (String.Compare(ct.Group, group_name, true) == 0)
                {
                    content_types.Add(ct.Name);
                }
            }
            // Names are sorted, while ContentTypesInGroup keeps collection order.
            content_types.Sort();
            return content_types.ToArray();
        }

        /// 
        /// Looks for the content type with the given name.
        /// 
        /// The name of the content type to find.
        /// The content type or null if not found.
        /// Finds the content type with the given name.
        public SpContentType Find(String content_type_name)
        {
            SpContentType result = null;
            // The first case-insensitive name match wins, and null is returned when none matches.
            foreach (SpContentType ct in this.Items)
            {
                if (String.Compare(ct.Name, content_type_name, true) == 0)
                {
                    result = ct;
                    break;
                }
            }
            return result;
        }

        #endregion
    }

}
