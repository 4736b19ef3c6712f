/*
 * Holds a worker handle given by the caller and passes licensing data to the worker library
 * through it: solution name, solution key, OEM key and evaluation mode. Only the EvaluationMode
 * getter checks the worker's return code, and it routes a failure to ErrorHandler.
 */
using System;

using System.ComponentModel;


namespace Drarivan.TwainProSdk {
	/// <summary>
	/// Sets the licensing information for the component.
	/// </summary>
	public class Licensing : IDisposable
	{
		/// <summary>
		/// This handle is not created or released here; the caller owns it and must keep it valid
		/// while this object is in use.
		/// </summary>
		private IntPtr workspace = System.IntPtr.Zero;

		public Licensing(IntPtr pWorkId) 
		{
			workspace = pWorkId;
		}
		
		public void SetSolutionName(string solutionName)
		{
			WorkerImports.WorkerSetSolutionName(workspace, solutionName);
		}

		/// <summary>
		/// Each key must fit in 32 bits, read either as signed or as unsigned, so the allowed range
		/// is Int32.MinValue through UInt32.MaxValue; for example, -1 passes, while 4294967296
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		public void SetSolutionKey(long key1, long key2, long key3, long key4)
		{
			if (key1 < 0)
			{
				if (key1 < System.Int32.MinValue)
				{
					throw (new System.ArgumentOutOfRangeException("key1", "Please use a supplied solution key."));
				}
			}
			else if (key1 > System.UInt32.MaxValue)
			{
				throw (new System.ArgumentOutOfRangeException("key1", "Please use a supplied solution key."));
			}

			if (key2 < 0)
			{
				if (key2 < System.Int32.MinValue)
				{
					throw (new System.ArgumentOutOfRangeException("key2", "Please use a supplied solution key."));
				}
			}
			else if (key2 > System.UInt32.MaxValue)
			{
				throw (new System.ArgumentOutOfRangeException("key2", "Please use a supplied solution key."));
			}

			if (key3 < 0)
			{
				if (key3 < System.Int32.MinValue)
				{
					throw (new System.ArgumentOutOfRangeException("key3", "Please use a supplied solution key."));
				}
			}
			else if (key3 > System.UInt32.MaxValue)
			{
				throw (new System.ArgumentOutOfRangeException("key3", "Please use a supplied solution key."));
			}

			if (key4 < 0)
			{
				if (key4 < System.Int32.MinValue)
				{
					throw (new System.ArgumentOutOfRangeException("key4", "Please use a supplied solution key."));
				}
			}
			else if (key4 > System.UInt32.MaxValue)
			{
				throw (new System.ArgumentOutOfRangeException("key4", "Please use a supplied solution key."));
			}

			// In an unchecked context a negative key keeps its low 32 bits when cast, so -1
			// reaches the worker as 4294967295.
			WorkerImports.WorkerSetSolutionKey(workspace, (uint)key1, (uint)key2, (uint)key3, (uint)key4);
		}

		public void SetOEMLicenseKey(string oemKey)
		{
			WorkerImports.WorkerSetOEMLicenseKey(workspace, oemKey);
		}

		
		/// <summary>
		/// Indicates the way in which this component is limited in evaluation mode.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
		[Description("Indicates the way in which this component is limited in evaluation mode.")] 
		[DefaultValue(EvaluationMode.Automatic)] 
		public EvaluationMode EvaluationMode
		{
			get
			{
				// A mode other than 0 or 1 matches no case below and falls back to this Automatic
				// default.
				EvaluationMode retMode = EvaluationMode.Automatic;
				
				int mode = 0;
				int retVal = WorkerImports.WorkerGetEvaluationMode(workspace, out mode);
				
				if (retVal != 0) 
					ErrorHandler.HandleError(workspace, retVal);
				
				switch (mode) 
				{
					case 0:
						retMode = EvaluationMode.Automatic;
						break;
					case 1:
						retMode = EvaluationMode.Timeout;
						break;
				} // end of switch
				return retMode;
			}
			set
			{
				WorkerImports.WorkerSetEvaluationMode(workspace, (int)value);
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Dispose only suppresses finalization and does not release the workspace handle.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
