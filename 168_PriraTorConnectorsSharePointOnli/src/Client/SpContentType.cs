/*
 * Builds a content type from its XML definition: its ID, Name and Group attributes, plus one
 * SpColumn for each child of the Fields element. Callers can then find a column by id or by name.
 * Both lookups search only the columns that the collection's GetVisibleColumns returns, in that
 * order, and return the first match.
 */
using System;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.SharePointOnline.Client
{
    public class SpContentType
    {
        /// <summary>
        /// Attributes are matched by local name. A missing Fields element leaves Columns empty but
        /// not null. Each SpColumn constructor can throw on a malformed ID or MaxLength, which
        /// stops the whole content type from being built.
        /// </summary>
        public SpContentType(XElement contentType, ILogger logger)
        {
            string metaNamespace = contentType.GetDefaultNamespace().NamespaceName;
            Columns = new SpColumnCollection();
            foreach (XAttribute attr in contentType.Attributes())
            {
                switch (attr.Name.LocalName)
                {
                    case "ID":
                        Id = attr.Value;
                        break;
                    case "Name":
                        Name = attr.Value;
                        break;
                    case "Group":
                        Group = attr.Value;
                        break;
                }
            }
            // get columns
            XName myName = XName.Get("Fields", metaNamespace);
            // Fields is looked up in the content type's default namespace, and each column is
            // parsed with the same logger.
            XElement columnsInfo = contentType.Element(myName);
            if (columnsInfo != null)
            {
                foreach (XElement columnInfo in columnsInfo.Elements())
                {
                    Columns.Add(new SpColumn(columnInfo, logger));
                }
            }
        }

        public string Name
        {
            get;
            private set;
        }
        public String Group { get; private set; }
        public String Id { get; private set; }
        
        public SpColumnCollection Columns { get; private set; }

        /// <summary>
        /// Unlike SpColumn.IsHidden, only the Group value decides this; there is no Hidden
        /// attribute.
        /// </summary>
        public Boolean IsHidden
        {
            get
            {
                return Group == "_Hidden";
            }
        }

        /// <summary>
        /// Linear scan. Returns null when no visible column has the id.
        /// </summary>
        public SpColumn GetColumnById(Guid id)
        {
            foreach (SpColumn col in Columns.GetVisibleColumns())
            {
                if (col.Id == id)
                {
                    return col;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches the decoded Name ignoring case, not DisplayName or StaticName, and returns null
        /// when nothing matches. A null name argument matches a column whose Name is null.
        /// </summary>
        public SpColumn GetColumnByName(String name)
        {
            foreach (SpColumn col in Columns.GetVisibleColumns())
            {
                if (String.Compare(col.Name, name, true) == 0)
                {
                    return col;
                }
            }
            return null;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
