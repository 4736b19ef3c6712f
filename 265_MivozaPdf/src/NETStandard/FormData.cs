/*
 * Reads form field data from an XML stream into a flat list of named values. FormData.Load parses
 * the stream into an XmlDocument and hands it to FormDataParser. Parse takes the href attribute of
 * the "f" element and the children of the "fields" element. Nested field elements are read
 * recursively into a tree, which is then flattened into dotted full names holding only leaf
 * values. The static FromFile and FromStream create an instance and load it, disposing the stream
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Core.Xml;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Name starts empty; Href and Fields stay null unless Load finds the matching elements.
    /// </summary>
    internal class FormData
    {
        string name;
        string href;
        FormFieldDataCollection fields;
        bool modified = true;

        internal FormData()
        {
            name = "";
        }

        /// <summary>
        /// Loads at once, so any parsing exception comes out of the constructor.
        /// </summary>
        internal FormData(Stream stream)
        {
            name = "";
            Load(stream);            
        }

        internal string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        internal string Href
        {
            get
            {
                return href;
            }
        }

        internal FormFieldDataCollection Fields
        {
            get
            {
                return fields;
            }
        }

        /// <summary>
        /// Opens the file read-only and lets other readers share it; because path is non-null,
        /// FromStream disposes the stream.
        /// </summary>
        internal static FormData FromFile(string path)
        {
            FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            return FromStream(path, stream);
        }

        /// <summary>
        /// Passes "" as the path; the disposal check tests only for null, so this stream is
        /// disposed as well.
        /// </summary>
        internal static FormData FromStream(Stream stream)
        {
            return FromStream("", stream);
        }

        /// <summary>
        /// The catch rethrows the original exception, and the finally block disposes the stream
        /// whenever path is not null, whether or not loading failed.
        /// </summary>
        internal static FormData FromStream(string path, Stream stream)
        {
            FormData formData = new FormData();

            try
            {
                formData.Load(stream);
            }
            catch
            {
                throw;
            }
            finally
            {
                if (path != null)
                {
                    stream.Dispose();
                }
            }

            return formData;
        }

        /// <summary>
        /// Forwards to MarkModified with true.
        /// </summary>
        public void DisconnectDomain()
        {
            MarkModified(true);
        }

        /// <summary>
        /// Acts only when modified is false and Name is not empty, and then sets it to true
        /// whatever value is passed.
        /// </summary>
        protected void MarkModified(bool value)
        {
            if (!this.modified)
            {
                if (name != "")
                {
                    this.modified = true;
                }
            }
        }

        /// <summary>
        /// Overwrites Fields and Href with the parser's results, which are null when the document
        /// lacks the elements.
        /// </summary>
        protected void Load(Stream stream)
        {
            XmlDocument document = new XmlDocument();
            document.Load(stream);

            FormDataParser data = new FormDataParser(document);
            data.Parse();
            fields = data.Fields;
            href = data.Href;
        }
    }

    /// <summary>
    /// Parse must run before Fields or Href are read; until then both are null.
    /// </summary>
    internal class FormDataParser
    {
        XmlDocument document;
        FormFieldDataCollection fields;
        string href;

        internal FormDataParser(XmlDocument document)
        {
            this.document = document;
        }

        internal FormFieldDataCollection Fields
        {
            get
            {
                return fields;
            }
        }

        internal string Href
        {
            get
            {
                return href;
            }
        }

        internal void Parse()
        {
            XmlNode root = document.Root;

            // The href value is trimmed; a missing element or attribute leaves Href null.
            XmlNode hrefNode = root.SelectSingleNode(new string[] { "f" });

            XmlName hrefAttribute = new XmlName("href");

            if (hrefNode != null)
            {
                if (hrefNode.Attributes[hrefAttribute] != null)
                {
                    href = hrefNode.Attributes[hrefAttribute].Trim();
                }
            }

            // A missing "fields" element leaves Fields null rather than empty.
            XmlNode fieldsNode = root.SelectSingleNode(new string[] { "fields" });

            if (fieldsNode != null)
            {
                fields = ParseFields(fieldsNode.ChildNodes);
            }
        }

        /// <summary>
        /// Works in two passes: build the nested tree, then flatten it into full names.
        /// </summary>
        FormFieldDataCollection ParseFields(List<XmlNode> nodes)
        {
            FormFieldDataCollection result = ReadFields(nodes);
            result = Flatten(result);
            return result;
        }

        /// <summary>
        /// A node whose trimmed name attribute is missing or empty is skipped together with its
        /// subtree. A node with "field" elements recurses into them. Otherwise one "value" element
        /// sets Value and several set Values in document order. With no values, Value stays "".
        /// </summary>
        FormFieldDataCollection ReadFields(List<XmlNode> nodes)
        {
            FormFieldDataCollection result = new FormFieldDataCollection(null);

            XmlName nameAttribute = new XmlName("name");

            for (int i = 0; i < nodes.Count; i++)
            {
                string key = "";
                string value = "";

                XmlNode node = nodes[i];

                if (node.Attributes[nameAttribute] != null)
                {
                    key = node.Attributes[nameAttribute].Trim();
                }

                if (key.Length > 0)
                {
                    // The entry is added before its children or values are read, and is filled in
                    // afterwards.
                    FormFieldData data = new FormFieldData(key, value, null);
                    result.Add(data);

                    List<XmlNode> fieldsList = node.SelectNodes(new string[] { "field" });

                    if (fieldsList.Count > 0)
                    {
                        data.Children = ReadFields(fieldsList);
                    }
                    else
                    {
                        List<XmlNode> valueList = node.SelectNodes(new string[] { "value" });
                        if (valueList.Count > 0)
                        {
                            if (valueList.Count > 1)
                            {
                                string[] values = new string[valueList.Count];

                                for (int v = 0; v < valueList.Count; v++)
                                {
                                    values[v] = valueList[v].Content;
                                }

                                data.Values = values;
                            }
                            else
                            {
                                data.Value = valueList[0].Content;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Walks the top-level entries; only leaves reach the result.
        /// </summary>
        FormFieldDataCollection Flatten(FormFieldDataCollection fieldsData)
        {
            FormFieldDataCollection result = new FormFieldDataCollection(null);

            for (int i = 0; i < fieldsData.Count; i++)
            {
                FlattenField(result, fieldsData[i].Name, fieldsData[i]);
            }

            return result;
        }

        /// <summary>
        /// An entry with a non-empty child list emits nothing itself and passes a dotted name down.
        /// For example, "person" with children "name" and "age" yields "person.name" and
        /// "person.age". A leaf keeps its Value, and its Values array reference is shared.
        /// </summary>
        void FlattenField(FormFieldDataCollection result, string fullName, FormFieldData field)
        {
            if (field.Children != null)
            {
                if (field.Children.Count > 0)
                {
                    for (int i = 0; i < field.Children.Count; i++)
                    {
                        FlattenField(result, fullName + "." + field.Children[i].Name, field.Children[i]);
                    }
                    return;
                }
            }

            FormFieldData flatField = new FormFieldData(fullName, field.Value, field.Values);
            result.Add(flatField);
        }
    }
}
