/*
 * Converts metadata collections to and from XML. Each item becomes an element named after its
 * encoded id, with a type attribute (single, multiple, grid, collection or object) that picks its
 * content layout, an optional name attribute and the item's own attributes. Write builds the tree
 * through getNode and the populate helpers, which recurse for nested kinds. Read loads the root
 * and sends each child through readMetadataNode, which dispatches on the type attribute, recurses
 * into children and infers a kind from shape when the type is missing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Serialization.Readers;

namespace PriraTor.WebApps.Metadata.Serialization.Xml
{
    public class XmlMetadataReader : ITypeReader<IMetadataCollection>
    {
        private readonly ILog _logger = LogProvider.For<XmlMetadataReader>();

        public XmlMetadataReader() { }

        public IMetadataCollection Read(Stream stream)
        {
            _logger.Debug ("Reading metadata from XML");
            // Items with the same id collapse in the MetadataCollection constructor, and the later
            // one is kept.
            return new MetadataCollection (readXml (stream));
        }

        public void Write (IMetadataCollection input, Stream stream)
        {
            _logger.Debug ("Writing XML from Metadata");
            var writer = new XElement ("Metadata");

            foreach (var item in input)
            {
                var el = getNode (item);
                if (el != null)
                    writer.Add (el);
            }

            writer.Save (stream);
        }

        private IEnumerable<IMetaDataItem> readXml (Stream stream)
        {
            _logger.Trace ("Reading XML element from stream");
            var metadata = XElement.Load (stream);
            _logger.Trace ("Parsed root node from stream");
            _logger.Trace ($"Node: \n{metadata}");

            // Only direct children of the root are items, so the root's own name and attributes
            // are ignored; ToList parses them now rather than when the caller enumerates.
            return metadata
                .Elements()
                .Select (readMetadataNode)
                .Where (i => i != null)
                .ToList();
        }

        private IMetaDataItem readMetadataNode (XElement el)
        {
            var type = getType (el);
            _logger.Trace ("Found metadata node type {0}", type);
            _logger.Trace ("Id: {0} Name: {1}", getId (el), getName (el));

            // A missing type attribute, or any value not listed here, such as the "unknown" that
            // getNode writes, falls through to inference.
            switch (type)
            {
                case "single":
                    // is a single value
                    return readAsSingle (el);
                case "multiple":
                    return readAsMultiple (el);
                case "grid":
                    return readAsGrid (el);
                case "collection":
                    return readAsCollection (el);
                case "object":
                    return readAsObject (el);
                default:
                    _logger.Trace ("Could not infer node type, as it was not provided. Making best guess from XML format");
                    return inferBestNodeType (el);
            }
        }

        private IMetaDataItem readAsMultiple (XElement el)
        {
            _logger.Trace ("Reading multiple metadata from element {0}", el.Name);
            _logger.Trace ("Element:\n{0}", el.ToString (SaveOptions.None));
            // Only child elements named Value become values, and each keeps its own attributes;
            // the element's attributes other than type and name go on the item.
            return new MultipleMetadataItem (getId (el))
            {
                Name = getName (el),
                Values = el.Elements ("Value").Select (e => new MultipleMetadataItemValue (e.Value)
                {
                    Attributes = getAttributes (e)
                }).ToArray(),
                Attributes = getAttributes (el)
            };
        }

        private IMetaDataItem readAsGrid (XElement el)
        {
            _logger.Trace ("Reading grid metadata from element {0}", el.Name);
            _logger.Trace ("Element:\n{0}", el.ToString (SaveOptions.None));
            // Each Row element becomes a row whose columns are its child elements, read
            // recursively with readMetadataNode.
            return new GridMetadataItem
            {
                Id = getId (el),
                Name = getName (el),
                Rows = el.Elements ("Row").Select (r => new GridRowMetadataItem (r.Elements()
                    .Select (readMetadataNode))
                {
                    Attributes = getAttributes (el)
                }).ToList()
            };
        }

        private ObjectMetadataItem readAsObject (XElement el)
        {
            _logger.Trace ("Reading object metadata from element {0}", el.Name);
            _logger.Trace ("Element:\n{0}", el.ToString (SaveOptions.None));

            // The id is decoded through getId, like the other item kinds.
            var item = new ObjectMetadataItem (getId (el))
            {
                Id = getId (el),
                Name = getName (el),
                Attributes = getAttributes (el)
            };

            // A child whose element name matches an id already present is skipped, so the first
            // occurrence wins; without this check ObjectMetadataItem.Add would replace it with the
            // later one.
            foreach (var node in el.Elements())
            {
                if (item[node.Name.LocalName]!=null)
                {
                    _logger.Debug ("Metadata key already exists. Skipping");
                    continue;
                }
                item.Add (readMetadataNode (node));
            }

            return item;
        }

        private CollectionMetadataItem readAsCollection (XElement el)
        {
            _logger.Trace ("Reading collection metadata from element {0}", el.Name);
            _logger.Trace ("Element:\n{0}", el.ToString (SaveOptions.None));

            // Children of any name become members. populateCollection names every member element
            // Value, so a member with id a is written as <Value name="a" ...> and read back with
            // Id Value and Name a.
            return new CollectionMetadataItem (getId (el), el.Elements().Select (readMetadataNode))
            {
                Name = getName (el),
                Attributes = getAttributes (el)
            };
        }

        private SingleMetadataItem readAsSingle (XElement el)
        {
            _logger.Trace ("Reading single metadata from element {0}", el.Name);
            _logger.Trace ("Element:\n{0}", el.ToString (SaveOptions.None));

            // el.Value concatenates all descendant text, so an element that has children still
            // yields one string.
            return new SingleMetadataItem (getId (el))
            {
                Value = el.Value,
                Name = getName (el),
                Attributes = getAttributes (el)
            };
        }

        private IMetaDataItem inferBestNodeType (XElement el)
        {
            if (el != null)
            {
                if (!el.HasElements)
                    return readAsSingle (el);
                // For example, <A><B/><B/></A> repeats a child name across more than one child and
                // becomes a collection, while <A><B/><C/></A> and <A><B/></A> become objects.
                if (isCollection (el))
                    return readAsCollection (el);
                if (isObject (el))
                    return readAsObject (el);
            }

            return new SingleMetadataItem (el.Name.LocalName)
            {
                Name = getName (el),
                Attributes = getAttributes (el),
                Value = el.Elements().FirstOrDefault()?.Value
            };
        }

        /// <summary>
        /// Unlike getId, the fallback to the element name is not decoded.
        /// </summary>
        private string getName (XElement el) => el.Attribute ("name")?.Value ?? el.Name.LocalName;

        /// <summary>
        /// The type and name attributes drive parsing and naming, so they are not kept as item
        /// attributes; every other attribute is kept under its local name.
        /// </summary>
        private static ICollection<IMetaDataItemAttribute> getAttributes (XElement el) => el.Attributes()
            .Where (attribute =>
            {
                switch (attribute.Name.LocalName)
                {
                    case "type":
                        return false;
                    case "name":
                        return false;
                    default:
                        return true;
                }
            }).Select (attribute =>
                (IMetaDataItemAttribute)new MetaDataItemAttribute (attribute.Name.LocalName, attribute.Value))
            .ToList();

        private static string getType (XElement el) => el.Attribute ("type")?.Value;

        /// <summary>
        /// Reverses the XmlConvert.EncodeName applied in getNode, so an id written with a space as
        /// _x0020_ comes back with the space.
        /// </summary>
        private static string getId (XElement el) => XmlConvert.DecodeName (el.Name.LocalName);

        private bool isObject (XElement el)
        {
            _logger.Trace ("Testing if element should be an object");

            // When children are present this is true unless names repeat among two or more
            // children, which is exactly the collection case.
            return (el.HasElements && !someElementsSameName (el)) || !multipleElements (el);
        }

        private bool isCollection (XElement el)
        {
            _logger.Trace ("Testing if element should be collection");

            return el.HasElements && someElementsSameName (el) && multipleElements (el);
        }

        private static bool multipleElements (XElement el) => el.Elements().Count() > 1;

        /// <summary>
        /// Repeated names show up as fewer distinct local names than children; for example, B, B, C
        /// gives 2 distinct names against 3 children.
        /// </summary>
        private static bool someElementsSameName (XElement el) => el.Elements().
            Select (e => e.Name.LocalName).Distinct().Count()
            < el.Elements().Count();

        private XElement getNode (IMetaDataItem value)
        {
            var id = value.Id;

            // An empty id can't name an XML element, so a unique placeholder built from a new GUID
            // is used; the item itself keeps its id.
            if (string.IsNullOrEmpty (id))
            {
                _logger.Warn ("Invalid metadata node name (null or empty) detected, randomising");
                id = "invalid_id_" + System.Guid.NewGuid();
            }

            _logger.Trace ("Writing metadata node {metadataType}, id {id}", value.GetType(), id);
            _logger.Trace ("Metadata: {@metadata}", value);

            // EncodeName escapes characters that are not allowed in XML names, and getId decodes
            // them on read.
            var node = new XElement (XmlConvert.EncodeName (id));

            if (value.Name != null)
            {
                node.Add (new XAttribute ("name", value.Name));
            }

            // Item kinds not listed here are written with type unknown and no content; on read
            // that value matches no case, so inference decides the kind.
            switch (value)
            {
                case SingleMetadataItem single:
                    populateSingle (node, single);
                    break;
                case MultipleMetadataItem multiple:
                    populateMultiple (node, multiple);
                    break;
                case GridMetadataItem grid:
                    populateGrid (node, grid);
                    break;
                case CollectionMetadataItem collection:
                    populateCollection (node, collection);
                    break;
                case ObjectMetadataItem obj:
                    populateObject (node, obj);
                    break;
                default:
                    node.Add (new XAttribute ("type", "unknown"));
                    break;
            }

            // Item attributes with a null value are dropped, because getAttribute returns null for
            // them and the filter removes it.
            node.Add (value.Attributes
                .Select (getAttribute)
                .Where (a => a != null)
                .ToList());

            return node;
        }

        private void populateObject (XElement element, ObjectMetadataItem item)
        {
            element.Add (new XAttribute ("type", "object"));
            // Children keep their encoded ids as element names, and readAsObject reads those back
            // as their ids.
            element.Add (item.Select (getNode));
        }

        private void populateCollection (XElement element, CollectionMetadataItem item)
        {
            element.Add (new XAttribute ("type", "collection"));
            foreach (var child in item)
            {
                var node = getNode (child);
                // Renaming after getNode discards the child's id in the XML; only its name
                // attribute survives, and that is written only when Name is non-null.
                node.Name = "Value";
                element.Add (node);
            }
        }

        private void populateGrid (XElement element, GridMetadataItem item)
        {
            element.Add (new XAttribute ("type", "grid"));
            element.Add (item.Rows.Select (row => new XElement ("Row", row.Columns.Select (getNode))));
        }

        private static void populateMultiple (XElement element, MultipleMetadataItem item)
        {
            element.Add (new XAttribute ("type", "multiple"));
            // A null value is written as empty text, and the value's attributes are copied
            // alongside it.
            element.Add (
                item.Values.Select (
                    v => new XElement ("Value", v.Value ?? string.Empty,
                        v.Attributes.Select (a => new XAttribute (a.Key, a.Value)))));
        }

        private static void populateSingle (XElement element, SingleMetadataItem item)
        {
            element.Add (new XAttribute ("type", "single"));
            // A null Value is written as empty text, so it reads back as an empty string rather
            // than null.
            element.Value = item.Value ?? string.Empty;
        }

        private static XAttribute getAttribute (IMetaDataItemAttribute attribute)
        {
            if (attribute.Value == null) return null;
            return new XAttribute (attribute.Key, attribute.Value);
        }
    }
}
