/*
 * Checks the lists that browse and search results are built in. Their Add methods create a node
 * from its id, name and flags, append it and return it.
 */
using PriraTor.Connectors.Sdk.Service.Actions.Browse;
using PriraTor.Connectors.Sdk.Service.Actions.Search;

namespace Integrations.Tests._188_PriraTorConnectorsSdkService;

public class NodeListTests
{
    [Fact]
    public void Browse_list_adds_a_selectable_node_with_empty_properties()
    {
        var list = new BrowseNodeList();
        var node = list.Add("1", "Folder", is_container: true, has_children: true, parent_id: "0");

        // Properties starts empty but already exists, so it can be written to straight after Add.
        node.Properties["Type"] = "Folder";

        Assert.Same(node, Assert.Single(list));
        Assert.True(node.CanSelect);
        Assert.Equal(("1", "Folder", true, "0"), (node.Id, node.Name, node.IsContainer, node.ParentId));
        // Nodes are selectable unless can_select is passed as false.
        Assert.False(new BrowseNodeList().Add("2", "Doc", can_select: false).CanSelect);
    }

    [Fact]
    public void Search_list_adds_nodes_in_order()
    {
        var list = new SearchNodeList();
        list.Add("a", "A");
        list.Add("b", "B", is_container: true);

        Assert.Equal(["a", "b"], list.Select(n => n.Id));
        Assert.True(list[1].IsContainer);
        // A node added without properties has an empty collection, not null.
        Assert.Empty(list[0].Properties);
    }
}
