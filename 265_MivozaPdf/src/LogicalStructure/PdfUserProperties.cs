using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.LogicalStructure
{
	/// <summary>
	/// Provides access to a user properties.
	/// </summary>
	public class PdfUserProperties : PdfStructureElementAttribute
	{
		PdfUserPropertyCollection m_properties;

		/// <summary>
		/// Initializes a new instance of the PdfUserProperties class.
		/// </summary>
		public PdfUserProperties()
		{
			// O is set to UserProperties, and P is bound to the new collection's array, so items
			// added later are written into that array.
			this.CosDictionary[PdfNames.O] = PdfNames.UserProperties;
			m_properties = new PdfUserPropertyCollection();
			this.CosDictionary[PdfNames.P] = m_properties.SortCommand;
		}
		/// <summary>
		/// Properties is bound to the array stored in P of an attribute that was loaded.
		/// </summary>
		internal PdfUserProperties(PdfCosDictionary attribute) : base(attribute)
		{
			PdfCosArray array = this.CosDictionary[PdfNames.P] as PdfCosArray;
			if (array != null)
			{
				m_properties = new PdfUserPropertyCollection(array);
			}
		}

		/// <summary>
		/// Gets user property collection.
		/// </summary>
		public PdfUserPropertyCollection Properties
		{
			get { return m_properties; }
		}
	}

	

	/// <summary>
	/// Provides access to a user property.
	/// </summary>
	public class PdfUserProperty
	{
		PdfCosDictionary m_property;

		/// <summary>
		/// Initializes a new instance of the PdfUserProperty class.
		/// </summary>
		public PdfUserProperty()
		{
			m_property = new PdfCosDictionary();
			// Defaults are filled in so that N and V are never missing from a newly created
			// property.
			m_property[PdfNames.N] = new PdfCosString("NoName");
			m_property[PdfNames.V] = new PdfCosString("No Value");
		}

		internal PdfUserProperty(PdfCosDictionary property)
		{
			m_property = property;
		}

		internal PdfCosDictionary SortCommand
		{
			get { return m_property; }
		}

	    /// <summary>
	    /// Gets or sets name of the property.
	    /// </summary>
	    public string Name
	    {
	        get { return m_property.GetKeyValueAsString(PdfNames.N, null); }
	        set
	        {
	            // An empty string is rejected as well as null, even though the exception type is
	            // ArgumentNullException.
	            if (string.IsNullOrEmpty(value))
	            {
	                throw new System.ArgumentNullException("Name cannot be null.");
	            }

	            m_property[PdfNames.N] = new PdfCosString(value);
	        }
	    }

	    /// <summary>
	    /// Gets or sets value of the property.
	    /// </summary>
	    public PdfCosObject Value
	    {
	        get { return m_property[PdfNames.V]; }
	        set
	        {
	            if (value == null)
	            {
	                throw new System.ArgumentNullException("Value cannot be null.");
	            }

	            m_property[PdfNames.V] = value;
	        }
	    }

	    /// <summary>
	    /// Gets or sets formatted string value.
	    /// </summary>
	    public string FormattedValue
	    {
	        get { return m_property.GetKeyValueAsString(PdfNames.F, null); }
	        // Assigning null removes F instead of storing an empty string.
	        set { m_property[PdfNames.F] = value == null ? null : new PdfCosString(value); }
	    }

	    /// <summary>
	    /// Gets or sets a boolean value indicating whether property is hidden.
	    /// </summary>
	    public bool Hidden
	    {
	        get { return m_property.GetKeyValueAsBool(PdfNames.H, false); }
	        set { m_property[PdfNames.H] = new PdfCosBoolean(value); }
	    }

    }

	/// <summary>
	/// Container of user properties represented via PdfUserProperty instances.
	/// </summary>
	public class PdfUserPropertyCollection : System.Collections.ObjectModel.Collection<PdfUserProperty>
	{
		private PdfCosArray m_array;

		/// <summary>
		/// Initializes a new instance of the PdfUserPropertyCollection class.
		/// </summary>
		public PdfUserPropertyCollection()
		{
			m_array = new PdfCosArray();
		}

		internal PdfUserPropertyCollection(PdfCosArray array)
		{
			m_array = array;
			for (int i = 0; i < array.Length; i++)
			{
				PdfCosDictionary property = array[i] as PdfCosDictionary;
				if (property != null)
				{
					Items.Add(new PdfUserProperty(property));
				}
			}
		}

		internal PdfCosObject SortCommand
		{
			get { return m_array; }
		}

		/// <summary>
		/// Inserts user property with a specified index
		/// </summary>
		/// <param name="index">The zero-based index.</param>
		/// <param name="newItem">PdfUserProperty instance representing user property.</param>
		protected override void InsertItem(int index, PdfUserProperty newItem)
		{
			base.InsertItem(index, newItem);
			// The list and the backing array change together at the same index, so the array order
			// always matches the collection.
			m_array.Insert(index, newItem.SortCommand);
		}

		/// <summary>
		/// Replaces user property with a specified index
		/// </summary>
		/// <param name="index">The zero-based index.</param>
		/// <param name="newItem">PdfUserProperty instance representing user property.</param>
		protected override void SetItem(int index, PdfUserProperty newItem)
		{
			base.SetItem(index, newItem);
			m_array[index] = newItem.SortCommand;
		}

		/// <summary>
		/// Removes user property with a specified index
		/// </summary>
		/// <param name="index">The zero-based index.</param>
		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			m_array.RemoveAt(index);
		}

		/// <summary>
		/// Removes all user property instances.
		/// </summary>
		protected override void ClearItems()
		{
			base.ClearItems();
			m_array.Clear();
		}
	}
}
