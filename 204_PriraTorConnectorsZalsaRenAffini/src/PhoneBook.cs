using System;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models
{
    /// <summary>
    /// Phone book entry with hand-written reading. It only deserializes: writing throws.
    /// </summary>
    public sealed class PhoneBook : IPhoneBook, IXmlSerializable
    {
        public string SearchKey { get; set; }
        public string FullName { get; set; }
        public string Title { get; set; }
        public string Suburb { get; set; }
        public string WorkPhone { get; set; }
        public string State { get; set; }
        public string PostCode { get; set; }
        public string Code { get; set; }
        public string Address { get; set; }
        public string Country { get; set; }
        public int NName { get; set; }
    
        /// <summary>
        /// No schema is provided; the reader logic below defines the accepted shape.
        /// </summary>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void WriteXml(XmlWriter writer)
        {
            // Serializing this type always fails, so it can only be read.
            throw new NotSupportedException();
        }

        public void ReadXml(XmlReader reader)
        {
            // According to https://msdn.microsoft.com/en-us/library/system.xml.serialization.ixmlserializable.readxml(v=vs.110).aspx#Anchor_3,
            // It is required to "Read the outer element of the object, including all of its content.".
            // The standard code-gen pattern shown in the msdn documentation explicitly moves the reader to the content,
            // and then does a check to see if the current element is an empty element. This is crucial to the process.
            reader.MoveToContent();
            // An empty element has no end tag, so it must be handled apart or ReadEndElement would
            // fail.
            if (!reader.IsEmptyElement)
            {
                reader.ReadStartElement();  // Consume the outer start element - the element of this serializable object
                // Read zero or more properties, until we are at the end of the element.
                // Subsequent reader.IsStartElement calls will test the properties.
                while (reader.NodeType == XmlNodeType.Element)
                {
                    // Matching ignores case, so Searchkey and SearchKey both bind.
                    switch (reader.Name.ToLowerInvariant())
                    {
                        case "searchkey":
                            SearchKey = reader.ReadElementContentAsString();
                            break;
                        // The name element fills FullName; there is no FullName element.
                        case "name":
                            FullName = reader.ReadElementContentAsString();
                            break;
                        case "title":
                            Title = reader.ReadElementContentAsString();
                            break;
                        case "suburb":
                            Suburb = reader.ReadElementContentAsString();
                            break;
                        case "workphone":
                            WorkPhone = reader.ReadElementContentAsString();
                            break;
                        case "state":
                            State = reader.ReadElementContentAsString();
                            break;
                        case "postcode":
                            PostCode = reader.ReadElementContentAsString();
                            break;
                        case "code":
                            Code = reader.ReadElementContentAsString();
                            break;
                        case "address":
                            Address = reader.ReadElementContentAsString();
                            break;
                        case "country":
                            Country = reader.ReadElementContentAsString();
                            break;
                        // A non-integer NName throws and stops reading the whole entry.
                        case "nname":
                            NName = reader.ReadElementContentAsInt();
                            break;
                        // Unknown children are skipped, which keeps the loop moving; without Skip
                        // the reader would stay on the same element forever.
                        default:
                            // Unexpected child node. Just skip it.
                            // Perhaps this deserialization lacks a mapping to the response XML.
                            reader.Skip();
                            break;
                    }
                }

                // This is reached once the loop leaves child elements; text or comment nodes
                // between children would also end the loop early.
                reader.ReadEndElement(); // Consume the end element of this serializable object.
                // The closing element node was not skipped by the while loop - in the reader State = EndElement.
            }
            else
            {
                // An element with the element tag name - just new it and read over it.
                reader.ReadStartElement();
            }
        }


    }
}
