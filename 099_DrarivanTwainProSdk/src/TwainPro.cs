using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Drarivan.TwainProSdk
{
	/// <summary>
	/// The TwainPro class acquires images from a TWAIN compatable scanner. It exports
	/// numerous events, which are raised during the acquitision process.  The TwainPro
    /// control also provides the ability to select a source, and manipulate control settings.
    /// </summary>
	[ToolboxBitmap(typeof(TwainPro), "TwainPro.ico")]
    public class TwainPro : System.ComponentModel.Component
	{
		#region public interface
		/// <summary>
		/// Declared but not read anywhere in this class.
		/// </summary>
		private const int USELESS_PARAM = 17;
	    private const int CONTROL_TYPE_DOTNET = 0;
	    private IntPtr workspaceId;
		private Licensing license;


		/// <summary>
		/// Initializes a new instance of the TwainPro class and adds it to the given container.
		/// </summary>
		/// <param name="container"></param>
		public TwainPro(IContainer container)
		{
			// The component is added to the container before initialization, so the container
			// holds it even if ConstructorHelper throws later.
			container.Add(this);
			this.InitializeComponent();
			this.ConstructorHelper();
		}
		
		/// <summary>
		/// Initializes a new instance of the TwainPro class.
		/// </summary>
		public TwainPro()
		{
			//Required for Win Form Designer support
			this.InitializeComponent();
			this.ConstructorHelper();
		}

		

		/// <summary>
		/// Helper function used by the constructors
		/// </summary>
		private void ConstructorHelper()
		{
			// The worker DLL must be loaded first because every later step calls into it through
			// WorkerImports.
			WorkerImports.LoadWorkerDllFromResource();
			// DRMode is 0 in design mode and 1 at run time; at this point DesignMode reflects the
			// site assigned when the container added this component.
			DRMode = (this.DesignMode == true ? 0 : 1);
			// The delegate is kept in a field so it stays reachable while the native workspace may
			// still call it; a local would leave it open to collection.
			ptrDesignRun = new WorkerImports.DesignRunProc(this.OnDesignRun);
			// On failure the error is passed to the handler along with whatever workspace id came
			// back; the helper window and licensing below depend on a valid workspace.
			int res = WorkerImports.WorkerInitialize(out this.workspaceId, "TwainPro9", 0, ptrDesignRun, IntPtr.Zero);
			if(res != 0)
			{
				ErrorHandler.HandleError(this.workspaceId, res);
			}
			// The helper window becomes the default parent for the scanner dialogs until
			// ParentWindowHandle is set, and its return code is not checked.
			WorkerImports.WorkerCreateHelperWindow(workspaceId, out myParentWindowHandle);
			// Licensing is bound to this workspace and is disposed before the workspace is
			// destroyed.
			license = new Licensing(workspaceId);
		}
		
		/// <summary>
		/// Gets the Worker ID
		/// </summary>
		internal IntPtr Worker
		{
			get
			{
				return workspaceId;
			}
		}

		/// <summary>
		/// Gets the internal DRMode
		/// </summary>
		/// <returns>DRMode</returns>
		internal int GetDRMode()
		{
			return this.DRMode;
		}

		/// <summary>
		/// Overrided for the Component class.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The flag makes repeat calls do nothing, so the workspace is destroyed and the DLL
			// unloaded at most once.
			if(!this._disposed)
			{
				try
				{
					if(this.license != null)
					{
						// Licensing is released before the workspace it was built on is destroyed.
						this.license.Dispose();
					}

					if( disposing && (components != null) ) 
					{
						components.Dispose();
					}
					base.Dispose( disposing );
					
					// The workspace is destroyed before the DLL is unloaded, because destroying it
					// calls into that DLL.
					if(this.workspaceId != IntPtr.Zero)
					{
						int ret = WorkerImports.WorkerDestroyWorkspace(workspaceId);
						if(ret != 0)
						{
							ErrorHandler.HandleError(this.workspaceId, ret);
						} 
					}
						// The DLL is unloaded on every first Dispose, also from the finalizer path
						// where disposing is false.
						WorkerImports.UnloadWorkerDll();
				}
				finally
				{
					// Set in finally so that a failure while destroying still marks the instance
					// as disposed and stops a retry.
					this._disposed = true;
				}
			}
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets the version number of this assembly.
		/// </summary>
		/// <value>A string that represents the version
		/// of this assembly (e.g., 2.1.0.0).</value>
		[Browsable(false)]
		public string Version
		{
			get
			{
				return Assembly.GetExecutingAssembly().GetName().Version.ToString();
			}
		}

		
		/// <summary>
		/// Gets or sets the Window Handle that acts as the parent for the TWAIN
		/// User interface.
		/// </summary>
		/// <value>The parent window handle to the TWAIN UI.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Description("Provides a window to the TwainPRO object.")]
		[SuppressMessage("Microsoft.Design", "CA1044:AvoidPropertiesWithoutGetters", Justification = "Interface")]
		public IntPtr ParentWindowHandle
		{
			// Returns the helper window created at construction unless a caller has replaced it.
			get
			{
				return myParentWindowHandle;
			}
			set
			{
				myParentWindowHandle = value;
			}
		}

		
		/// <summary>
		/// Gets the Licensing object of the current TwainPro isntance
		/// </summary>
		[Browsable(false)]
		public Licensing Licensing
		{
			get
			{
				return this.license;
			}
		}
		#endregion
		#region  Methods
		/// <summary>
		/// A callback used by the Workspace to determine if the App is being run in 
		/// design mode or in an actual app.
		/// </summary>
		/// <param name="dwID">Ignored</param>
		/// <returns>True if DesignRun is true (i.e. Design Mode); otherwise false.</returns>
		private bool OnDesignRun(IntPtr dwID)
		{
			// Whatever handle is passed is ignored; the answer comes only from the component's
			// DesignMode.
			return this.DesignMode;
		}

		/// <summary>
		/// Provides the ability to display the TwainPro About Dialog box
		/// </summary>
		public void AboutBox()
		{
			using (Drarivan.Common.Net.AboutBox about = new Drarivan.Common.Net.AboutBox())
			{
				about.ChangeCopyright("Copyright © 1997-2019 Drarivan Corp.\nAll Rights Reserved.");
                about.ShowDialog();
			}
		}
		#endregion
		#region Debugging Properties
		/// <summary>
		/// Provides the ability to toggle debugging.
		/// </summary>
		/// <value>By default this is False.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Debug
		{
			get
			{
				int wDebug = 0;
				int ret = WorkerImports.WorkerGetDebug(this.workspaceId, out wDebug);
				if(ret != 0)
				{
					ErrorHandler.HandleError(this.workspaceId, ret);
				}
				// Any nonzero value reported by the worker reads as true.
				return Convert.ToBoolean(wDebug);
			}
			set
			{
				int ret = WorkerImports.WorkerSetDebug(this.workspaceId, Convert.ToInt32(value));
				if(ret != 0)
				{
					ErrorHandler.HandleError(this.workspaceId, ret);
				}
			}
		}
			
		/// <summary>
		/// Gets or sets the file to which Twain Pro debug output is directed for logging purposes.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string DebugLogFile
		{
			get
			{
				string debugLogFile = "";
				int ret = WorkerImports.WorkerGetDebugLogFile(this.workspaceId, out debugLogFile);
				if(ret != 0)
				{
					ErrorHandler.HandleError(this.workspaceId, ret);
				}
				return debugLogFile;
			}
			set
			{
				int ret = WorkerImports.WorkerSetDebugLogFile(this.workspaceId, value);
				if(ret != 0)
				{
					ErrorHandler.HandleError(this.workspaceId, ret);
				}
			}
		}

		/// <summary>
		/// Gets or sets the current debug error level.
		/// </summary>
		[Obsolete("This property is deprecated, please use the DebugErrorLevel property instead.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ErrorLevel ErrorLevel
		{
			get
			{
				int el = 0;
				int ret = WorkerImports.WorkerGetErrorLevel(this.workspaceId, out el);
				if(ret != 0)
				{
					ErrorHandler.HandleError(this.workspaceId, ret);
				}

				// The worker's integer is cast to ErrorLevel without checking that it is defined.
				return (ErrorLevel)el;
			}
			set
			{
				int ret = WorkerImports.WorkerSetErrorLevel(this.workspaceId, (int) value);
				if(ret != 0)
				{
					ErrorHandler.HandleError(this.workspaceId, ret);
				}
			}
		}

		/// <summary>
		/// Gets or sets the current debug error level.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ErrorLevel DebugErrorLevel
		{
			get
			{
				int el = 0;
				int ret = WorkerImports.WorkerGetErrorLevel(this.workspaceId, out el);
				if(ret != 0)
				{
					ErrorHandler.HandleError(this.workspaceId, ret);
				}
				return (ErrorLevel)el;
			}
			set
			{
				int ret = WorkerImports.WorkerSetErrorLevel(this.workspaceId, (int)value);
				if(ret != 0)
				{
					ErrorHandler.HandleError(this.workspaceId, ret);
				}
			}
		}
		#endregion

		#endregion

		
		#region Internal parameters
		
		/// <summary>Callback that reports design mode to the workspace.</summary>
		internal WorkerImports.DesignRunProc ptrDesignRun;

		/// <summary>Determines design mode functionality.</summary>
		private int DRMode;

		/// <summary>Window handle of the control's parent.</summary>
		private IntPtr myParentWindowHandle = IntPtr.Zero;

		private bool _disposed;
		private System.ComponentModel.Container components;
		#endregion
	}
}
