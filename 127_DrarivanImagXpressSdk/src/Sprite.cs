using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Defines the regions that can be cut and pasted for free moving mouse tools
	/// </summary>
	public class Sprite
	{
		/// <summary>
		/// The view handle comes from the owner; all region calls go through it.
		/// </summary>
		private GraphicsPath _region = null;
		private IntPtr _viewPointer = IntPtr.Zero;
		internal Sprite(IntPtr viewPointer)
		{
			_viewPointer = viewPointer;
		}

		#region Functions

		//--------------------------------------------------------------------------------
		// Sprite.Create (1 overload)
		/// <summary>
		/// Indicates that the region defined by adding multiple points is what will be moved
		/// </summary>
		public bool Create()
		{
			// Always returns true; the result of the native call is not checked.
			WorkerImports.PS_RgnCreateSprite(_viewPointer);
			return true;
		}

		//--------------------------------------------------------------------------------
		// Sprite.Create (1 overload)
		/// <summary>
		/// Creates an area within the image view to be moved
		/// </summary>
		/// <param name="path">GraphicsPath representing the region to be turned into a sprite</param>
		/// <returns>Boolean indicating success</returns>
		public bool Create(GraphicsPath path)
		{
			bool success = false;
			success = CreateRegion(path);
			// With a null path no region is built and the sprite is not created.
			if (!success)
			{
				return success;
			}
			WorkerImports.PS_RgnCreateSprite(_viewPointer);
			return success;
		}

		private bool CreateRegion(GraphicsPath path)
		{
			bool success = false;
			if (path != null)
			{
				// The path is copied, so closing and flattening below do not change the caller's
				// path.
				_region = new GraphicsPath(path.PathPoints, path.PathTypes);
				_region.CloseFigure();
				// Flattening turns curves into line segments, so only straight-edge points reach
				// the native region.
				_region.Flatten();
				PointF[] points = _region.PathPoints;
				Point point = new Point();
				foreach (PointF pt in points)
				{
					// Coordinates are truncated toward zero, e.g. 3.9 becomes 3 and -0.5 becomes
					// 0.
					point.X = (int)(pt.X);
					point.Y = (int)(pt.Y);
					WorkerImports.PS_RgnAddPoint(_viewPointer, point.X, point.Y);
				}

				// The region is built only after every point has been added.
				WorkerImports.PS_RgnCreate(_viewPointer);
				success = true;
			}

			return success;
		}

		//--------------------------------------------------------------------------------
		// Sprite.Delete
		/// <summary>
		/// Removes the sprite
		/// </summary>
		public bool Delete()
		{
			bool success = true;
			WorkerImports.PS_RgnDeleteSprite(_viewPointer);
			// The error code is read right after the delete so that it reflects this call.
			if (WorkerImports.PS_GetIXError(_viewPointer, false) != (int)Result.Success)
			{
				success = false;
			}
			return success;
		}

		//--------------------------------------------------------------------------------
		// Sprite.Move
		/// <summary>
		/// Moves the sprite to the new point
		/// </summary>
		/// <param name="point">Location to move the sprite</param>
		public void Move(Point point)
		{
			// Neither Move nor Paste checks for errors; results are not reported.
			WorkerImports.PS_RgnMoveSprite(_viewPointer, point.X, point.Y);
		}

		//--------------------------------------------------------------------------------
		// Sprite.Paste
		/// <summary>
		/// Leaves the sprite in position and moves a copy to the point specified
		/// </summary>
		/// <param name="point">Location to move the copy of the sprite to</param>
		public void Paste(Point point)
		{
			WorkerImports.PS_RgnPasteSprite(_viewPointer, point.X, point.Y);
		}
		#endregion
	}
}
