using System;

namespace Drarivan.ImagXpressSdk 
{
    /// <summary>
    /// The Cad Layer holds the specific layer information.  This class is used by 
    /// the LayerCollection to define layer information within a CAD file.
    ///	<seealso cref="Drarivan.ImagXpressSdk.LayerCollection">LayerCollection object</seealso> 
    /// </summary>
    public class CadLayer : IDisposable
    {
		#region " Private "

		private bool disposed;
		private bool _Frozen;
		private bool _InUse;
		private bool _Locked;
		private bool _Plottable;
		private bool _LayerOn;
		private int _LayerNbr;
		private bool _Success;

		private object lockThis = new object();
		#endregion

		#region " Private Properties "
		private string _LayerName="";
		private string _LayerDescription="";
		#endregion

		#region"Constructor/Destructor"

        /// <summary>
        /// Created only inside the library from the values read for one layer. Every property
        /// except LayerOn is fixed after this.
        /// </summary>
        internal CadLayer(int layerNbr, string LayerName,	string LayerDescription,
			bool Frozen,
			bool InUse,
			bool Locked,
			bool Plottable,
			bool LayerOn)
		{
			_LayerNbr = layerNbr;
			_LayerName = LayerName;
			_LayerDescription = LayerDescription;
			_Frozen = Frozen;
			_InUse = InUse;
			_Locked = Locked;
			_Plottable = Plottable;
			_LayerOn = LayerOn;
		}

		/// <summary>
		/// Finalizes all resources
		/// </summary>
		~CadLayer()
		{
			// Runs the public Dispose, which also calls SuppressFinalize; doing so during
			// finalization is harmless.
			Dispose(); 
		}

		#endregion

		#region " Public Properties "

		/// <summary>
		/// Gets the name of this layer.  This is a general label for the layer.
		/// </summary>
        public string LayerName 
        {
			get {return _LayerName;}
        }

		/// <summary>
		/// Gets the description of the layer
		/// </summary>
        public string LayerDescription
        {
			get {return _LayerDescription;}
        }

		/// <summary>
		/// Gets whether the layer is frozen.  Frozen layers cannot be changed.
		/// </summary>
        public bool Frozen
        {
			get {return _Frozen;}
        }

		/// <summary>
		/// Gets whether the layer is in use.  Layers that are not in use may not be on.
		/// </summary>
        public bool InUse
        {
			get {return _InUse;}
        }

		/// <summary>
		/// Gets whether the layer is locked.  Locked layers are visible, but cannot be selected.
		/// </summary>
        public bool Locked
        {
			get {return _Locked;}
        }

		/// <summary>
		/// Gets whether the layer is plottable.  Layers that are not plottable will not appear in printouts.
		/// </summary>
        public bool Plottable
        {
			get{return _Plottable;}
        }

		/// <summary>
		/// Gets and sets whether the layer is on.  Layers that are off will not be visible but are still active.
		/// </summary>
        public bool LayerOn
        {
			get {return this._LayerOn;}
			// Changes only this object's field; nothing in this class passes the value back to the
			// drawing.
			set 
			{
				this._LayerOn=value;
			}
        }

		/// <summary>
		/// Gets the layer number of this instance
		/// </summary>
        public int LayerNumber
        {
			get {return this._LayerNbr;}
        }

        internal bool IsValid
        {
			get {return _Success;}
        }

		#endregion
		#region "Public Methods"
        /// <summary>
        /// Disposes of the resources used by Layer, calls Dispose(true), and calls System.GC.SuppressFinalize
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed before cleanup, so the finalizer will not repeat it.
            System.GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// Perform the actual resource cleanup.
        /// </summary>
        /// <param name="disposing">Indicates whether the object is being disposed explicitly or if resources will be freed when the finalizer runs.</param>
        private void Dispose(bool disposing)
        {
            // The flag is set under lockThis, so concurrent or repeated Dispose calls are
            // harmless.
            lock (lockThis)
            {
                if (!this.disposed)
                {
                }
                this.disposed = true;
            }
        }
        #endregion
    }
}
