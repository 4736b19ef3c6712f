using System;
using System.Xml.Linq;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePoint2016.Library
{
    /// 
    /// This class represents a single SharePoint content type.
    /// 
    public class SPContentType
    {
        public SPContentType(XElement content_type,
                             ILogger logger)
        {
            // Fields is looked up in the content type's default namespace. A missing Fields
            // element leaves Columns empty.
            String ns = content_type.GetDefaultNamespace().NamespaceName;

            this.Columns = new SPColumnCollection();
            foreach (XAttribute attr in content_type.Attributes())
            {
                switch (attr.Name.LocalName)
                {
                    // ID stays a string here, unlike the column ID, which is a Guid.
                    case "ID": this.ID = attr.Value; break;
                    case "Name": this.Name = attr.Value; break;
                    case "Group": this.Group = attr.Value; break;
                }
            }
            XName fieldsName = XName.Get("Fields", ns);
            XElement fieldsNode = content_type.Element(fieldsName);
            if (fieldsNode != null)
            {
                foreach (XElement field in fieldsNode.Elements())
                {
                    this.Columns.Add(new SPColumn(field,logger));
                }
            }
        }

        /// 
        /// Get the name of this content type.
        /// 
        public String Name
        {
            get;
            private set;
        }

        /// 
        /// Get the group of this content type.
        /// 
        public String Group
        {
            get;
            private set;
        }

        /// 
        /// Get the ID of this content type.
        /// 
        public String ID
        {
            get;
            private set;
        }

        /// 
        /// Get the collection of columns for this content type.
        /// 
        public SPColumnCollection Columns
        {
            get;
            private set;
        }

        /// 
        /// Get a value indicating if this content type is "hidden."
        /// 
        public bool IsHidden
        {
            get
            {
                return (this.Group == "_Hidden");
            }
        }

        /// <summary>
        /// Only visible columns are searched, so a hidden column with this id gives null.
        /// </summary>
        public SPColumn GetColumnById(Guid id)
        {
            foreach (SPColumn col in this.Columns.GetVisibleColumns())
            {
                if (col.ID == id) return col;
            }

            return null;
        }

        public SPColumn GetColumnByName(String name)
        {
            foreach (SPColumn col in this.Columns.GetVisibleColumns())
            {
                // Names compare ignoring case and only visible columns are searched. The first
                // match is returned.
                if (String.Compare(col.Name, name, true) == 0) return col;
            }
            return null;
        }

        /// 
        /// Overridden to return the name for this content type for display to the user.
        /// 
        /// 
        public override string ToString()
        {
            return this.Name;
        }
    }
}
