using System;

namespace Drarivan.ImagXpressSdk
{
	/// <summary>
	/// Provides access to the context menu for each button on the toolbar.
	/// </summary>
	public class ToolbarContextMenu
	{
		/// <summary>
		/// A zero handle means detached; then getters return false, zero or empty and setters do
		/// nothing.
		/// </summary>
		private IntPtr _viewPointer = IntPtr.Zero;

		/// <summary>
		/// No-argument constructor.  Do not use!  To obtain a 
		/// ToolbarContextMenu object, retrieve the 
		/// <see cref="Toolbar.ContextMenu"/> property of a Toolbar, which 
		/// itself was retrieved using the 
		/// <see cref="ViewPort.Toolbar"/> property on a ViewPort.
		/// </summary>
		public ToolbarContextMenu()
		{
		}

		internal ToolbarContextMenu(IntPtr viewPointer)
		{
			_viewPointer = viewPointer;
		}


		internal bool IsAttached
		{
			get
			{
				return (_viewPointer != IntPtr.Zero);
			}
		}

		/// <summary>Get enabled state of a tool's context menu</summary>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose context 
		/// menu state is desired</param>
		/// <returns>Whether the tool's menu is enabled</returns>
		public bool GetEnabled(Tool tool)
		{
			bool result = false;

			if (this.IsAttached)
			{
				// Every call passes Menu.Toolbar, so this class only ever reaches the toolbar's
				// menus.
				result = WorkerImports.PS_MenuGetEnabled(_viewPointer, Menu.Toolbar, tool);
			}
			return result;
		}

		/// <summary>Set the enabled state of a tool's context menu</summary>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose context 
		/// menu state will be changed</param>
		/// <param name="enabled">Indicates whether the context menu 
		/// should be enabled</param>
		public void SetEnabled(Tool tool, bool enabled)
		{
			if (this.IsAttached)
			{
				WorkerImports.PS_MenuSetEnabled(_viewPointer, Menu.Toolbar, tool, enabled);
			}
		}

		/// <summary>Adds a menu item to a tool's menu</summary>
		/// <remarks>
		/// Allows the programmer to add items to the tool's menu and handle 
		/// command messages from the tool's menu.
		/// </remarks>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose 
		/// context menu state will have an item added to it</param>
		/// <param name="topMenuId">Allows all inner, sub-level menu IDs 
		/// to be unique. If value is 0, menu item is added as part of 
		/// the top-level menu. Use the value in the constant 
		/// IX_TOP_MENU_ITEM. If value is between 1 and 19, it is added 
		/// to a "secondary" menu and the exact value of this variable 
		/// should match the unique user-defined ID for the pop-up menu 
		/// seen in a typical Windows application.</param>
		/// <param name="subMenuId">Sets an ID for the menu item added. 
		/// If 0, separator bar is added instead. The value of this variable 
		/// is passed back as an event parameter when the associated menu 
		/// item is chosen. These IDs should be unique within a call to 
		/// ImagXpress. Systems care should be exercised in selecting 
		/// these values so that they are unique from values used 
		/// subsequently or prior.</param>
		/// <param name="menuText">The text displayed on the created 
		/// menu item.</param>
		/// <param name="user1">Please supply the desired user1 value</param>
		/// <param name="user2">Please supply the desired user2 value</param>
		public void AddItem(Tool tool, int topMenuId, int subMenuId, string menuText, int user1, int user2)
		{
			if (this.IsAttached)
			{
				// A subMenuId of 0 adds a separator instead of an item, as the parameter text
				// says.
				WorkerImports.PS_MenuAddItem(_viewPointer, Menu.Toolbar, tool, topMenuId, subMenuId, menuText, user1, user2);
			}
		}

		/// <summary>Deletes the menu item from the tool's menu.</summary>
		/// <remarks>
		///	Provides a mechanism for the programmer to remove items from 
		///	the context menu for a tool.
		/// </remarks>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose 
		/// context menu state will have an item removed from it</param>
		/// <param name="topMenuId">Allows all inner, sub-level menu IDs 
		/// to be unique. If value is 0, menu item is added as part of 
		/// the top-level menu. Use the value in the constant 
		/// IX_TOP_MENU_ITEM. If value is between 1 and 19, it is added 
		/// to a "secondary" menu and the exact value of this variable 
		/// should match the unique user-defined ID for the pop-up menu 
		/// seen in a typical Windows application.</param>
		/// <param name="subMenuId">ID used to create the menu item to be 
		/// deleted.</param>
		public bool DeleteItem(Tool tool, int topMenuId, int subMenuId)
		{
			bool result = false;
			if (this.IsAttached)
			{
				// Returns false both when detached and when the native call reports failure.
				result = WorkerImports.PS_MenuDeleteItem(_viewPointer, Menu.Toolbar, tool, topMenuId, subMenuId);
			}
			return result;
		}

		/// <summary>Changes the menu item text from the tool's menu.</summary>
		/// <remarks>Modify the text of an existing menu item.</remarks>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose 
		/// context menu state will have an item changed in it</param>
		/// <param name="topMenuId">Allows all inner, sub-level menu IDs 
		/// to be unique. If value is 0, menu item is added as part of 
		/// the top-level menu. Use the value in the constant 
		/// IX_TOP_MENU_ITEM. If value is between 1 and 19, it is added 
		/// to a "secondary" menu and the exact value of this variable 
		/// should match the unique user-defined ID for the pop-up menu 
		/// seen in a typical Windows application.</param>
		/// <param name="subMenuId">Menu list item ID whose text is 
		/// modified.</param>
		/// <param name="menuText">Allows the programmer to modify an 
		/// existing menu item for the tool's menu.</param>
		public bool ChangeItem(Tool tool, int topMenuId, int subMenuId, string menuText)
		{
			bool result = false;
			if (this.IsAttached)
			{
				result = WorkerImports.PS_MenuChangeItem(_viewPointer, Menu.Toolbar, tool, topMenuId, subMenuId, menuText);
			}
			return result;
		}

		/// <summary>Returns the contents of the menu item.</summary>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose 
		/// context menu state will have an item returned from it</param>
		/// <param name="topMenuId">Allows all inner, sub-level menu IDs 
		/// to be unique. If value is 0, menu item is added as part of 
		/// the top-level menu. Use the value in the constant 
		/// IX_TOP_MENU_ITEM. If value is between 1 and 19, it is added 
		/// to a "secondary" menu and the exact value of this variable 
		/// should match the unique user-defined ID for the pop-up menu 
		/// seen in a typical Windows application.</param>
		/// <param name="subMenuId">Menu list item ID</param>
		/// <returns>MenuText, the text displayed for the selected 
		/// tool's menu item</returns>
		public string GetItem(Tool tool, int topMenuId, int subMenuId)
		{
			string result = String.Empty;

			if (this.IsAttached)
			{
				// When detached the result stays an empty string.
				WorkerImports.PS_MenuGetItem(_viewPointer, Menu.Toolbar, tool, topMenuId, subMenuId, out result);
			}
			return result;
		}

		/// <summary>Returns the first menu item ID of the tool's menu.</summary>
		/// <remarks>
		///	The variables set by this function will tell the developer 
		///	the first menu item on the tool's menu.
		/// </remarks>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose 
		/// context menu state will have have its first menu item ID 
		/// returned</param>
		/// <param name="topMenuId">Allows all inner, sub-level menu IDs 
		/// to be unique. If value is 0, menu item is added as part of 
		/// the top-level menu. Use the value in the constant 
		/// IX_TOP_MENU_ITEM. If value is between 1 and 19, it is added 
		/// to a "secondary" menu and the exact value of this variable 
		/// should match the unique user-defined ID for the pop-up menu 
		/// seen in a typical Windows application.</param>
		/// <param name="subMenuId">Menu list item ID value of the first 
		/// item in the sub menu</param>
		public void GetFirstItemId(Tool tool, out int topMenuId, out int subMenuId)
		{
			if (this.IsAttached)
			{
				// The native call fills both ids; when detached both come back as zero.
				WorkerImports.PS_MenuGetFirstItemID(_viewPointer, Menu.Toolbar, tool, out topMenuId, out subMenuId);
			}
			else
			{
				// Out parameters have to be set on every path, so the detached case reports zero
				// for both ids.
				topMenuId = 0;
				subMenuId = 0;
			}
		}

		/// <summary>
		///	Returns the next menu item below the specified Menu Item ID.
		/// </summary>
		/// <remarks>
		///	The variables set by this function will tell the developer 
		///	the next menu item on the tool's menu.
		/// </remarks>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose 
		/// context menu state will have have its next menu item ID 
		/// returned</param>
		/// <param name="topMenuId">Allows all inner, sub-level menu IDs 
		/// to be unique. If value is 0, menu item is added as part of 
		/// the top-level menu. Use the value in the constant 
		/// IX_TOP_MENU_ITEM. If value is between 1 and 19, it is added 
		/// to a "secondary" menu and the exact value of this variable 
		/// should match the unique user-defined ID for the pop-up menu 
		/// seen in a typical Windows application.</param>
		/// <param name="subMenuId">Retrieved Menu list item ID value</param>
		public void GetNextItemId(Tool tool, out int topMenuId, out int subMenuId)
		{
			if (this.IsAttached)
			{
				// This steps from the position kept by the native side, so call GetFirstItemId
				// first.
				WorkerImports.PS_MenuGetNextItemID(_viewPointer, Menu.Toolbar, tool, out topMenuId, out subMenuId);
			}
			else
			{
				// Zero for both ids in the detached case, the same as GetFirstItemId.
				topMenuId = 0;
				subMenuId = 0;
			}
		}

		/// <summary>
		///	Queries a tool's menu and returns whether a checkmark is 
		///	placed next to an item in the context menu of a menu item.
		///	</summary>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose 
		/// context menu state will have its item's check mark state
		/// returned</param>
		/// <param name="topMenuId">Allows all inner, sub-level menu IDs 
		/// to be unique. If value is 0, menu item is added as part of 
		/// the top-level menu. Use the value in the constant 
		/// IX_TOP_MENU_ITEM. If value is between 1 and 19, it is added 
		/// to a "secondary" menu and the exact value of this variable 
		/// should match the unique user-defined ID for the pop-up menu 
		/// seen in a typical Windows application.</param>
		/// <param name="subMenuId">Menu list item ID whose value is 
		/// returned</param>
		/// <returns>Whether the menu item is checked</returns>
		public bool GetItemChecked(Tool tool, int topMenuId, int subMenuId)
		{
			bool result = false;
			if (this.IsAttached)
			{
				result = WorkerImports.PS_MenuGetItemChecked(_viewPointer, Menu.Toolbar, tool, topMenuId, subMenuId);
			}
			return result;
		}

		/// <summary>
		///	Allows the user to modify a tool's menu item to be checked or 
		///	not checked.
		///	</summary>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose 
		/// menu state will have an item's check mark state changed</param>
		/// <param name="topMenuId">Allows all inner, sub-level menu IDs 
		/// to be unique. If value is 0, menu item is added as part of 
		/// the top-level menu. Use the value in the constant 
		/// IX_TOP_MENU_ITEM. If value is between 1 and 19, it is added 
		/// to a "secondary" menu and the exact value of this variable 
		/// should match the unique user-defined ID for the pop-up menu 
		/// seen in a typical Windows application.</param>
		/// <param name="subMenuId">Menu list item ID value</param>
		/// <param name="isChecked">(Boolean)<p>TRUE-the menu item is 
		///	Checked.</p><p>FALSE-the menu item is not checked</p></param>
		/// <param name="exclusive">(Boolean)<p>True-only this item controls 
		/// this setting within its parent menu item (this is the default 
		/// in the Drarivan ImagXpress STANDALONE Viewer.)</p>
		/// <p>False-other items have control for this setting 
		/// within this menu</p></param>
		public void SetItemChecked(Tool tool, int topMenuId, int subMenuId, bool isChecked, bool exclusive)
		{
			if (this.IsAttached)
			{
				// The exclusive flag passes through unchanged; its meaning is set by the native
				// menu.
				WorkerImports.PS_MenuSetItemChecked(_viewPointer, Menu.Toolbar, tool, topMenuId, subMenuId, isChecked, exclusive);
			}
		}

		/// <summary>
		///	Queries a tool's menu and returns if a menu item is enabled or 
		///	disabled.
		/// </summary>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose 
		/// menu state will have it's item's enabled state returned</param>
		/// <param name="topMenuId">Allows all inner, sub-level menu IDs 
		/// to be unique. If value is 0, menu item is added as part of 
		/// the top-level menu. Use the value in the constant 
		/// IX_TOP_MENU_ITEM. If value is between 1 and 19, it is added 
		/// to a "secondary" menu and the exact value of this variable 
		/// should match the unique user-defined ID for the pop-up menu 
		/// seen in a typical Windows application.</param>
		/// <param name="subMenuId">Menu list item ID value</param>
		/// <returns>Whether the menu item is enabled</returns>
		public bool GetItemEnabled(Tool tool, int topMenuId, int subMenuId)
		{
			bool result = false;
			if (this.IsAttached)
			{
				result = WorkerImports.PS_MenuGetItemEnabled(_viewPointer, Menu.Toolbar, tool, topMenuId, subMenuId);
			}
			return result;
		}

		/// <summary>
		///	Allows the user to modify a tool's menu item to be enabled or 
		///	disabled.
		///	</summary>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose 
		///	menu state will have it's item's enabled state changed</param>
		/// <param name="topMenuId">Allows all inner, sub-level menu IDs 
		/// to be unique. If value is 0, menu item is added as part of 
		/// the top-level menu. Use the value in the constant 
		/// IX_TOP_MENU_ITEM. If value is between 1 and 19, it is added 
		/// to a "secondary" menu and the exact value of this variable 
		/// should match the unique user-defined ID for the pop-up menu 
		/// seen in a typical Windows application.</param>
		/// <param name="subMenuId">Menu list item ID value</param>
		/// <param name="enabled">(Boolean)<p>TRUE-the menu item is 
		///	Enabled.</p><p>FALSE-the menu item is not enabled</p></param>
		/// <param name="exclusive">(Boolean)<p>True-only this item controls 
		/// this setting within its parent menu item (this is the default 
		/// in the Drarivan ImagXpress Viewer.)</p>
		/// <p>False-other items have control for this setting 
		/// within this menu</p></param>
		public void SetItemEnabled(Tool tool, int topMenuId, int subMenuId, bool enabled, bool exclusive)
		{
			if (this.IsAttached)
			{
				// Enabled state and exclusive flag go through unchanged.
				WorkerImports.PS_MenuSetItemEnabled(_viewPointer, Menu.Toolbar, tool, topMenuId, subMenuId, enabled, exclusive);
			}
		}

		/// <summary>
		///	Queries a tool's menu and returns if a menu item is visible or 
		///	not visible.
		/// </summary>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose 
		/// menu state will have its item's visibility state returned</param>
		/// <param name="topMenuId">Allows all inner, sub-level menu IDs 
		/// to be unique. If value is 0, menu item is added as part of 
		/// the top-level menu. Use the value in the constant 
		/// IX_TOP_MENU_ITEM. If value is between 1 and 19, it is added 
		/// to a "secondary" menu and the exact value of this variable 
		/// should match the unique user-defined ID for the pop-up menu 
		/// seen in a typical Windows application.</param>
		/// <param name="subMenuId">Menu list item ID value</param>
		/// <returns>Whether the menu item is visible</returns>
		public bool GetItemVisible(Tool tool, int topMenuId, int subMenuId)
		{
			bool result = false;

			if (this.IsAttached)
			{
				result = WorkerImports.PS_MenuGetItemVisible(_viewPointer, Menu.Toolbar, tool, topMenuId, subMenuId);
			}
			return result;
		}

		/// <summary>
		///	Allows the user to modify a tool's menu item to be displayed or 
		///	not displayed.
		///	</summary>
		/// <remarks>
		///	This functional call will allow the user to modify a tool's 
		///	menu item to be displayed or not displayed.
		///	</remarks>
		/// <param name="tool">The <see cref="Tool">Tool</see> whose 
		/// menu state will have it's item's visibility state changed</param>
		/// <param name="topMenuId">Allows all inner, sub-level menu IDs 
		/// to be unique. If value is 0, menu item is added as part of 
		/// the top-level menu. Use the value in the constant 
		/// IX_TOP_MENU_ITEM. If value is between 1 and 19, it is added 
		/// to a "secondary" menu and the exact value of this variable 
		/// should match the unique user-defined ID for the pop-up menu 
		/// seen in a typical Windows application.</param>
		/// <param name="subMenuId">Menu list item ID value</param>
		/// <param name="visible">(BOOLEAN)TRUE-The menu item is visible. 
		/// FALSE-The menu item is invisible.</param>
		/// <param name="exclusive">(Boolean)<p>True-only this item controls 
		/// this setting within its parent menu item (this is the default 
		/// in the Drarivan ImagXpress Viewer.)</p>
		/// <p>False-other items have control for this setting 
		/// within this menu</p></param>
		public void SetItemVisible(Tool tool, int topMenuId, int subMenuId, bool visible, bool exclusive)
		{
			if (this.IsAttached)
			{
				// Visibility and exclusive flag go through unchanged.
				WorkerImports.PS_MenuSetItemVisible(_viewPointer, Menu.Toolbar, tool, topMenuId, subMenuId, visible, exclusive);
			}
		}

	}
}
