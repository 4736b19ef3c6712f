using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using System.Collections.Generic;
using Mivoza.Pdf.NETStandard;
using System;

namespace Mivoza.Pdf.LogicalStructure
{
	/// <summary>
	/// Provides access to a structure tree object that stores information about the logical structure of a document, and a hierarchy of marked-content sequences.
	/// </summary>
	public partial class PdfStructureTree
	{
		Dictionary<PdfCosDictionary, PdfStructureElement> m_objectReferences;
		PdfCosDictionary m_structTreeRoot;
		PdfFixedDocument m_document;
		IPdfStructureElement m_structureElements;
		PdfIdMap m_idMap;
		VectorResolver m_parentTree;
		PdfRoleMap m_roleMap;
	    PdfAttributeClassMap m_classMap;

        /// <summary>
        /// Initializes a new instance of the PdfStructureTree class.
        /// </summary>
        public PdfStructureTree()
		{
			// A new tree starts with ParentTreeNextKey set to 0 and an empty parent tree. Keys
			// from ConnectDatabase count up from there.
			m_structTreeRoot = new PdfCosDictionaryContainer();
			m_structTreeRoot[PdfNames.Type] =  PdfNames.StructTreeRoot;
			m_structTreeRoot[PdfNames.ParentTreeNextKey] = new PdfCosNumber(0);

			m_parentTree = new VectorResolver();
			m_structTreeRoot[PdfNames.ParentTree] = m_parentTree.TreeRoot;
			m_objectReferences = new Dictionary<PdfCosDictionary, PdfStructureElement>();
		}

		internal PdfStructureTree(PdfCosDictionary structureTreeRoot, PdfFixedDocument doc)
		{
			m_structTreeRoot = structureTreeRoot;
			m_objectReferences = new Dictionary<PdfCosDictionary, PdfStructureElement>();
			// K may be a single dictionary or an array. Any other kind of value leaves
			// StructureElements null.
			var structElement = structureTreeRoot[PdfNames.K];
			if (structElement != null)
			{
				var structElementDict = structElement as PdfCosDictionary;
				if (structElementDict != null)
				{
					m_structureElements = new PdfStructureElement(structElementDict, doc);
				}
				else
				{
					var structElementArray = structElement as PdfCosArray;
					if (structElementArray != null)
					{
						m_structureElements = new PdfStructureElementCollection(structElementArray, doc);
					}
				}
			}

			// When the loaded root has no ParentTree dictionary, m_parentTree stays null until
			// ConnectDatabase creates one on first use.
			var idTree = structureTreeRoot[PdfNames.ParentTree] as PdfCosDictionary;
			if (idTree != null)
			{
				m_parentTree = new VectorResolver(idTree);
			}


			var parentTree = structureTreeRoot[PdfNames.IDTree] as PdfCosDictionary;
			if(parentTree != null)
			{
				m_idMap = new PdfIdMap(parentTree);
			}

			var roleMap = structureTreeRoot[PdfNames.RoleMap] as PdfCosDictionary;
			if(roleMap != null)
			{
				m_roleMap = new PdfRoleMap(roleMap);
			}

		    var classMap = structureTreeRoot[PdfNames.ClassMap] as PdfCosDictionary;
		    if (classMap != null)
		    {
		        m_classMap = new PdfAttributeClassMap(classMap);
		    }

        }

	    internal PdfCosDictionary EnableBookmark
		{
			get { return m_structTreeRoot; }
		}

		internal PdfFixedDocument DisconnectDomain
		{
			get { return m_document; }
			set
			{
				m_document = value;
			}
		}

	    /// <summary>
	    /// Gets and sets a structure tree's root object.
	    /// </summary>
	    public IPdfStructureElement StructureElements
		{
			get { return m_structureElements; }
			set
			{
				m_structureElements = value;

				if (m_structureElements != null)
				{
					var value1 = value as PdfStructureElement;
					if (value1 != null)
					{
						// A single element is written directly as K, and the root dictionary is
						// recorded on that element.
						m_structTreeRoot[PdfNames.K] = value1.CosDictionary;
						value1.ParentDictionary = m_structTreeRoot;

						return;
					}
					var value2 = value as PdfStructureElementCollection;
					if (value2 != null)
					{
						m_structTreeRoot[PdfNames.K] = value2.KidsArray;
						value2.StructureTreeRoot = m_structTreeRoot;
					    // Each child of the collection also records the root dictionary, not only
					    // the collection itself.
					    for (int i = 0; i < value2.Count; i++)
					    {
					        value2[i].ParentDictionary = m_structTreeRoot;
					    }
						return;
					}
				}
				else
				{
					// Assigning null removes K from the root dictionary.
					m_structTreeRoot[PdfNames.K] = null;
					return;
				}
				
			}
		}

		/// <summary>
		/// Gets and sets the ID tree that maps element identifiers strings to their corresponding structure elements.
		/// </summary>
		public PdfIdMap IdentifierMap
		{
			get { return m_idMap; }
			set 
			{ 
				m_idMap = value;
				m_structTreeRoot[PdfNames.IDTree] = m_idMap != null ? m_idMap.BatchBuildIcon : null;
			}
		}

		internal VectorResolver OpenMemory
        {
			get { return m_parentTree; }
		}

		internal int RemovePlugin
		{
			// When ParentTreeNextKey is absent this reads 0, so numbering starts at zero.
			get { return m_structTreeRoot.PublishAction(PdfNames.ParentTreeNextKey, 0); }
			set { m_structTreeRoot[PdfNames.ParentTreeNextKey] = new PdfCosNumber(value); }
		}

		/// <summary>
		/// Gets and sets the structure tree root's mapping from element type names used in the structure tree to standard structure type. 
		/// The standard structure types are defined in PDF Reference.
		/// </summary>
		public PdfRoleMap RoleMap
		{
			get { return m_roleMap; }
			set
			{
				m_roleMap = value;
				m_structTreeRoot[PdfNames.RoleMap] = m_roleMap?.SortCommand;
			}
		}

	    /// <summary>
	    /// Gets or sets the mapping of attribute classes used by one or more structure elements
	    /// </summary>
	    public PdfAttributeClassMap AttributeClassMap
	    {
	        get { return m_classMap; }
	        set
	        {
	            m_classMap = value;
	            m_structTreeRoot[PdfNames.ClassMap] = m_classMap == null ? null : m_classMap.CosDictionary;
	        }
	    }


	    /// <summary>
		/// Maps object reference to PdfStructureElement instance.
		/// </summary>
		/// <param name="image">The image instance.</param>
		/// <param name="structureElement">The structure element instance.</param>
		public void MapObjectReference(Graphics.PdfImage image, PdfStructureElement structureElement)
		{
			// Keyed by the COS dictionary, so mapping the same object twice replaces the earlier
			// element.
			m_objectReferences[image.CosDictionary] = structureElement;
		}

		/// <summary>
		/// Maps object reference to PdfStructureElement instance.
		/// </summary>
		/// <param name="formXObject">The form XObject instance.</param>
		/// <param name="structureElement">The structure element instance.</param>
		public void MapObjectReference(Graphics.PdfFormXObject formXObject, PdfStructureElement structureElement)
		{
			m_objectReferences[formXObject.CosDictionary] = structureElement;
		}

		/// <summary>
		/// Maps object reference to PdfStructureElement instance.
		/// </summary>
		/// <param name="annotation">The annotation instance.</param>
		/// <param name="structureElement">The structure element instance.</param>
		public void MapObjectReference(Annotations.PdfAnnotation annotation, PdfStructureElement structureElement)
		{
			m_objectReferences[annotation.CosDictionary] = structureElement;
		}

		/// <summary>
		/// Requires m_document to have been set through DisconnectDomain. Each run reads
		/// ParentTreeNextKey and stores it back advanced.
		/// </summary>
		internal void ConnectDatabase()
		{
			if (m_parentTree == null)
			{
				m_parentTree = new VectorResolver();
				m_structTreeRoot[PdfNames.ParentTree] = m_parentTree.TreeRoot;
			}
			
			var key = RemovePlugin;
			foreach (var item in m_objectReferences)
			{
				// Every mapped object gets its own key. For example, with a next key of 5 and
				// three mapped objects, they get StructParent 5, 6 and 7, and the next key becomes
				// 8.
				item.Key[PdfNames.StructParent] = new PdfCosNumber(key);
				m_parentTree.Add(key, item.Value.CosDictionary);
				key++;
			}

			// Pages are numbered after the mapped objects, so page keys continue from where the
			// object keys stopped.
			for(int i = 0; i < m_document.Pages.Count; i++)
			{
				UpdateStructParents(m_document.Pages[i].CosDictionary, ref key);
			}
			RemovePlugin = key;
		}

		void UpdateStructParents(PdfCosDictionary dictionary, ref int nextKey)
		{
			var structParents = dictionary[ServerHelper.addressPosition] as PdfCosArray;
			if (structParents != null)
			{ 
				// The temporary entry is removed before the parent tree is written, so it does not
				// stay in the page or form dictionary.
				dictionary[ServerHelper.addressPosition] = null;
                
				var key = -1;
				// An existing StructParents value is reused and takes no new key. Only
				// dictionaries without one use up nextKey.
				if (dictionary[PdfNames.StructParents] == null)
				{
					key = nextKey ++;
					dictionary[PdfNames.StructParents] = new PdfCosNumber(key);
				}
				else
				{
					key = dictionary.PublishAction(PdfNames.StructParents, 0);
				}

				// Entries already in the parent tree under this key are merged into, not replaced.
				var targetArray = m_parentTree.GetValue(key) as PdfCosArray;
				if (targetArray == null)
				{ 
					targetArray = new PdfCosArray();
				}

				// structParents holds pairs of (index, element). An odd length would run past the
				// end at i + 1.
				for (int i = 0; i < structParents.Length; i += 2)
				{
					var pageElementIndex = structParents[i] as PdfCosNumber;
					targetArray.UncheckDockingPane((int)pageElementIndex.Value, structParents[i + 1], true);
				}

				m_parentTree.Add(key, targetArray);
			}


			var resources = dictionary[PdfNames.Resources] as PdfCosDictionary;
			if (resources != null)
			{
				var subResources = resources[PdfNames.XObject] as PdfCosDictionary;
				if (subResources != null)
				{
					var keys = subResources.Keys;
					for (int i = 0; i < keys.Length; ++i)
					{
						var xobjectKey = keys[i];
						var xobject = subResources[xobjectKey] as PdfCosDictionary;
						if (xobject != null)
						{
							if (xobject.GetKeyValueAsString(PdfNames.Subtype, "") == PdfNames.Form.Value)
							{
								// Form XObjects are walked recursively so they get their own
								// StructParents. A form that refers back to itself would recurse
								// without end.
								UpdateStructParents(xobject, ref nextKey);
							}
						}
					}
				}
			}
		}

    }

}
