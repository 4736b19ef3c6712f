/*
 * Holds a SharePoint node's id, kind, display name and two address forms as plain settable
 * properties, with a factory that fills three of them.
 */
using System;
using System.ComponentModel;

namespace PriraTor.Connectors.SharePointOnline.Client
{
    public class SpNode
    {
        /// <summary>
        /// Browsable(false) hides Id and Type from designers such as a property grid; Name and both
        /// URLs stay visible.
        /// </summary>
        [Browsable(false)]
        public string Id
        {
            get => _id;
            set => _id = value;
        }

        [Browsable(false)]
        public SpNodeType Type
        {
            get => _type;
            set => _type = value;
        }

        public string Name
        {
            get => _name;
            set => _name = value;
        }

        public string ServerRelativeUrl
        {
            get => _serverRelativeUrl;
            set => _serverRelativeUrl = value;
        }

        private string _id;
        private string _name;
        private string _serverRelativeUrl;
        private string _url;
        private SpNodeType _type;

        public string Url
        {
            get => _url;
            set => _url = value;
        }

        /// <summary>
        /// List controls show the node by its name; returns null when Name was never set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Leaves Id and ServerRelativeUrl null, so callers set them afterwards if needed.
        /// </summary>
        public static SpNode Create(string name, string url, SpNodeType type) {
            var node = new SpNode();
            node.Name = name;
            node.Url = url;
            node.Type = type;
            return node;
        }
    }
}
