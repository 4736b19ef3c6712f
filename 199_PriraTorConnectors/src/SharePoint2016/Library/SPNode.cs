using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PriraTor.Connectors.SharePoint2016.Library
{
    /// 
    /// The SPNode represents an element within a SharePoint library.  
    ///     SPNodes are contained in SPCollections.
    /// 
    // SPNodeType (with these members) stands in SPNodeType.cs.

    /// 
    /// The SPNode class supports access to a single SharePoint library element.
    /// 
    /// This class replaces the internal SPNode class that existed prior to the 
    /// refactor.  Now that we do not use object models to communicate with
    /// SharePoint, there is no need for custom nodes.  Making the SPNode class
    /// a public class simply helps to access objects quickly after they have
    /// been parsed.
    /// 
    public class SPNode
    {
        /// <summary>
        /// All fields are mutable and unvalidated, so any may be null.
        /// </summary>
        private string _id;
        private string _name;
        private string _serverRelativeUrl;
        private string _url;
        private SPNodeType _type;


        #region Properties


        /// <summary>
        /// ID and Type are hidden from property grids, while Name and URL stay visible.
        /// </summary>
        [Browsable(false)]
        public string ID { get { return _id; } set { _id = value; } }

        [Browsable(false)]
        public SPNodeType Type { get { return _type; } set { _type = value; } }

        public string Name { get { return _name; } set { _name = value; } }

        public string ServerRelativeUrl { get { return _serverRelativeUrl; } set { _serverRelativeUrl = value; } }

        public string URL { get { return _url; } set { _url = value; } }

        #endregion


        /// 
        /// ToString overridden for display purposes.
        /// 
        /// The name of a node.
        public override string ToString()
        {
            // Returns null when no name was set.
            return _name;
        }

        /// 
        /// Initialize a new instance of an SPNode.
        /// 
        /// The name of the node.
        /// The url of the node.
        /// The type of the note.
        /// 
        public static SPNode Create(string name, string url, SPNodeType type)
        {
            // ID and ServerRelativeUrl are left null and must be set by the caller.
            return new SPNode() { Name = name, URL = url, Type = type };
        }
    }
}
