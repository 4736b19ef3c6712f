/*
 * Collection view over one item's children: every member forwards to the owner's internal child
 * methods, so it keeps no state beyond the owner.
 */
namespace PriraTor.Desktop.UI.WinForms.Controls
{
    using System.Collections;
    using System.Collections.Generic;

internal class NavbarItemCollection : IEnumerable<NavbarItem>
{
    public NavbarItemCollection(NavbarItem owner)
    {
        Owner = owner;
    }

    public NavbarItem Owner { get; }

    public NavbarItem this[int index]
        => Owner.ChildByIndexInternal(index);

    /// <summary>
    /// Returns null when no child matches; the int indexer instead throws for an out-of-range
    /// index.
    /// </summary>
    public NavbarItem this[string id]
        => Owner.ChildByIdInternal(id);

    public NavbarItem Add(string id, string text, object data_object = null, int insert_at = -1)
        => Owner.AddChildInternal(id, text, data_object, insert_at);

    public NavbarItem AddCheckBoxItem(string id, string text, bool checked_value, object data_object = null, int insert_at = -1)
    {
        var item = Owner.AddChildInternal(id, text, data_object, insert_at);

        // Checkbox state is set after the child is created, so it applies to the new node.
        item.ShowCheckBox = true;
        item.Checked = checked_value;

        return item;
    }

    public NavbarItem AddCollectionItem(string id, string text, object data_object = null, int insert_at = -1)
    {
        var item = Owner.AddChildInternal(id, text, data_object, insert_at);

        // Marks the new child as an editable collection by turning on all three item flags.
        item.CanAddItems = true;
        item.CanRemoveItems = true;
        item.CanReorderItems = true;

        return item;
    }

    public bool Contains(string id)
        => Owner.ChildByIdInternal(id) != null;

    public int IndexOf(NavbarItem item)
        => Owner.FindChildInternal(item);

    public void Insert(int index, NavbarItem item)
        => Owner.InsertChildInternal(index, item);

    public void Remove(NavbarItem item)
        => Owner.RemoveChildInternal(item);

    public void Clear()
        => Owner.ClearChildrenInternal();

    /// <summary>
    /// Enumerates the live child list; adding or removing children during enumeration makes the
    /// enumerator throw.
    /// </summary>
    public IEnumerator<NavbarItem> GetEnumerator()
        => Owner.ChildrenInternal.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator()
        => Owner.ChildrenInternal.GetEnumerator();

    public int Count => Owner.ChildCountInternal;
}
}
