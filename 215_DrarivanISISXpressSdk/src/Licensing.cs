using System;

namespace Drarivan.ISISXpressSdk
{
	/// <summary>
	/// Provides access to licensing information for ISISXpress. A demo
	/// or developer license is required. A Licensing object is accessed through the <see cref="IsisXpress.Licensing">IsisXpress.Licensing</see>
	/// property.
	/// </summary>
	/// <remarks>
	/// <para>
	/// A valid demo or development license is required. If you do not have a valid demo or development license, a watermark will be added
	/// to your scanned images. Set the EvaluationMode property to specify how to display this dialog box.
	/// </para>
	/// </remarks>
	public class Licensing
	{
		/// <summary>
		/// Handle of the owning scan instance. It is shared with the other sub-objects and must not
		/// be used after the owning IsisXpress is disposed.
		/// </summary>
		IntPtr ISISid;

		/// <summary>
		///This constructor is used internally.
		/// </summary>
		public Licensing(IntPtr instanceId)
		{
			ISISid = instanceId;
		}
		//WrkrGetEvalMode
		/// <summary>
		/// Specifies when to display the Trial License dialog. This dialog will be displayed indicating the scanned image has a 'WATERMARK' by default. 
		/// This occurs at the beginning of the scan and possibly at the end of the scan if the trial license timed out during the scanning process. 
		/// </summary>
		/// <value>
		/// EvaluationChoice. The default is EvaluationChoice.TrialDialog.
		/// </value>
		/// <remarks>
		/// <para>
		/// To simulate an ISIS driver license time-out, set the <see cref="Output.EvaluationText" qualify="true">Output.EvaluationText</see> property to show
		/// a watermark upon scanning, then set the EvaluationMode to  EvaluationChoice.Timeout.
		/// </para>
		/// </remarks>
		public EvaluationChoice EvaluationMode
		{
			get 
			{
				// Any value other than 0 or 1 from the driver falls back to TrialDialog.
				EvaluationChoice eval = (EvaluationChoice)EvaluationChoice.TrialDialog;
				switch(WorkerImports.WrkrGetEvalMode(ISISid))
				{
					case 0: eval = EvaluationChoice.TrialDialog; break;
					case 1: eval = EvaluationChoice.Timeout; break;
				}
				return eval;
			}
			set
			{
				WorkerImports.WrkrSetEvalMode(ISISid, (EvaluationChoice)value);
			}
		}

		//WrkrGetscansoftSolution
		//WrkrSetscansoftSolution

		/// <summary>
		/// Name of the solution package you want to use.
		/// </summary>
		/// <param name="solutionName">Name of your solution package.</param>
		public void  SetSolutionName(string solutionName)
		{
			WorkerImports.WrkrSetSolutionName(ISISid, solutionName);
		}
		//WrkrGetSolutionKey
		//WrkrSetSolutionKey

		/// <summary>
		/// Sets your OEM solution license key. A OEM license key is an alpha-numeric
		/// string that is tied to a solution license.
		/// </summary>
		/// <param name="key1">A value between 0x00000000 and 0xFFFFFFFF.</param>
		/// <param name="key2">A value between 0x00000000 and 0xFFFFFFFF.</param>
		/// <param name="key3">A value between 0x00000000 and 0xFFFFFFFF.</param>
		/// <param name="key4">A value between 0x00000000 and 0xFFFFFFFF.</param>
		public void  SetSolutionKey(long key1, long key2, long key3, long key4)
		{
			// Each key accepts the signed or the unsigned 32-bit form. For example, -1 and
			// 0xFFFFFFFF both pass and cast to the same uint 0xFFFFFFFF.
			if(key1 < 0)
			{
				// Values below Int32.MinValue cannot be a sign-extended 32-bit key.
				if(key1 < Int32.MinValue)
					throw new System.ArgumentOutOfRangeException("key1", 
						"Please use a supplied solution key.");
			}
			else
			{
				// The cast is only reached for key >= 0, so it cannot wrap. Any value above
				// 0xFFFFFFFF is rejected.
				if((ulong)key1 > UInt32.MaxValue)
					throw new System.ArgumentOutOfRangeException("key1", 
						"Please use a supplied solution key.");
			}

			if(key2 < 0)
			{
				if(key2 < Int32.MinValue)
					throw new System.ArgumentOutOfRangeException("key2", 
						"Please use a supplied solution key.");
			}
			else
			{
				if((ulong)key2 > UInt32.MaxValue)
					throw new System.ArgumentOutOfRangeException("key2", 
						"Please use a supplied solution key.");
			}

			if(key3 < 0)
			{
				if(key3 < Int32.MinValue)
					throw new System.ArgumentOutOfRangeException("key3", 
						"Please use a supplied solution key.");
			}
			else
			{
				if((ulong)key3 > UInt32.MaxValue)
					throw new System.ArgumentOutOfRangeException("key3", 
						"Please use a supplied solution key.");
			}

			if(key4 < 0)
			{
				if(key4 < Int32.MinValue)
					throw new System.ArgumentOutOfRangeException("key4", 
						"Please use a supplied solution key.");
			}
			else
			{
				if((ulong)key4 > UInt32.MaxValue)
					throw new System.ArgumentOutOfRangeException("key4", 
						"Please use a supplied solution key.");
			}

			// The unchecked casts keep the low 32 bits. For example, -2147483648 becomes
			// 0x80000000.
			WorkerImports.WrkrSetSolutionKey(ISISid, 
				(uint)key1, (uint)key2, (uint)key3, (uint)key4);
		}

		/// <summary>
		/// Sets your OEM solution license key. A OEM license key is an alpha-numeric
		/// string that is tied to a solution license.
		/// </summary>
		/// <param name="oemKey">OEM license key supplied by Drarivan.</param>
		public void  SetOEMLicenseKey(string oemKey)
		{
			// The result of this call is not checked.
			WorkerImports.WrkrSetOEMLicenseKey(ISISid, oemKey);
		}
	}
}
