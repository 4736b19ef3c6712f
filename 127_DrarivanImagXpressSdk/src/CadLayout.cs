namespace Drarivan.ImagXpressSdk 
{
	/// <summary>
	/// Read-only description of one layout in a CAD file. All values are fixed by the internal
	/// constructor.
	/// </summary>
	public class CadLayout
	{
		#region " Private "

		private string _LayoutName;
		private double _Width;
		private double _Height;
		private CadUnit _Unit;
		private int _LayoutNbr;

		#endregion

        #region"Constructor/Destructor"

        // note: This constructor is internal and is used by the library, not the user.
		internal CadLayout(int layoutNbr, string name, double width, double height, CadUnit unit)
		{
			// The constructor takes the number first, then name, size and unit. Width and Height
			// are measured in the given unit.
			_LayoutName = name;
			_Width = width;
			_Height = height;
			_Unit = unit; 
			_LayoutNbr = layoutNbr; 
		}

		#endregion

		#region " Public Properties "
		
		/// <summary>
		/// Gets the name of the layout as defined in the CAD file.
		/// </summary>
        public string Name
        {
			get{return _LayoutName;}
        }

		/// <summary>
		/// Gets the width of the layout in default CAD units.
		/// </summary>
        public double Width
        {
			get{return _Width;}
        }

		/// <summary>
		/// Gets the height of the layout in default CAD units.
		/// </summary>
        public double Height
        {
			get{return _Height;}
        }

		/// <summary>
		/// Gets the unit of measurement of the layout.
		/// </summary>
        public CadUnit Unit
        {
			get{return _Unit;}
        }

		/// <summary>
		/// Gets the layout number as defined in the CAD file.
		/// </summary>
		public int LayoutNumber
		{
			get{return _LayoutNbr;}
		}
		#endregion
	}
}
