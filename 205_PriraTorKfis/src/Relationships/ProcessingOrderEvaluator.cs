namespace PriraTor.Kfis.Relationships;

public static class ProcessingOrderEvaluator
{
    /// <summary>
    /// The references parameter defines a list that is keyed by index into a list
    /// whose value is the list of indexes of its references.
    /// This method will produce a process order list of indexes such that items
    /// are placed earlier in the list after any items that it depends on.
    /// </summary>
    public static List<int> DetermineItemProcessingOrder(List<List<int>> references)
    {
        var processing_order = new List<int>(references.Count);
        var processing_remaining = Enumerable.Range(0, references.Count).ToList();

        var range = 0;
        while (range < processing_remaining.Count)
        {
            // References holding an index that is never ordered, including a self reference, keep
            // an item from being picked here.
            if (references[processing_remaining[range]].Count == 0 ||
                references[processing_remaining[range]].Intersect(processing_order).Count() ==
                references[processing_remaining[range]].Count)
            {
                processing_order.Add(processing_remaining[range]);
                processing_remaining.RemoveAt(range);
                // Restarting from 0 lets an item skipped earlier be picked once its references
                // have been ordered.
                range = 0;
            }
            else
            {
                range++;
            }
        }

        // Add any unprocessed (cyclical dependency) to the end of the processing order
        if (processing_remaining.Count > 0)
        {
            // Items in a cycle, or that depend on one, keep their original relative order at the
            // end instead of being dropped.
            processing_order = processing_order.Concat(processing_remaining).ToList();
        }

        return processing_order;
    }

    /// <summary>
    /// For each item, collects every item that reaches it through a chain of references. Example:
    /// if 2 refers to 1 and 1 refers to 0, item 0's entry becomes [2, 1].
    /// </summary>
    public static List<List<int>> DetermineItemProcessingTree(
        List<List<int>> references,
        List<int> processing_order)
    {
        var processing_tree = new List<List<int>>(references.Count);

        for (var i = 0; i < references.Count; ++i)
        {
            processing_tree.Add(new List<int>(0));
        }

        foreach (var item in processing_order)
        {
            ApplyProcessingBranch(
                references,
                processing_order,
                processing_tree,
                item,
                new List<int>(1));
        }

        return processing_tree;
    }

    private static void ApplyProcessingBranch(
        List<List<int>> references,
        List<int> processing_order,
        List<List<int>> processing_tree,
        int item,
        List<int> processing_branch)
    {
        if (references[item].Count > 0)
        {
            var new_processing_branch = new List<int>(processing_branch);
            new_processing_branch.Add(item);

            foreach (var reference_item in references[item])
            {
                // Skip self references and items already on this branch (cycles)
                if (reference_item != item && !new_processing_branch.Contains(reference_item))
                {
                    // Distinct keeps each entry free of duplicates when an item is reached by
                    // several paths.
                    processing_tree[reference_item] = processing_tree[reference_item]
                        .Concat(new_processing_branch).Distinct().ToList();

                    ApplyProcessingBranch(
                        references,
                        processing_order,
                        processing_tree,
                        reference_item,
                        new_processing_branch);
                }
            }
        }
    }
}
