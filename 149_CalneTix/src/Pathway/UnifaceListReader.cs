using System;
using System.Collections.Generic;
using System.Linq;

namespace CalneTix.Pathway
{
    /// <summary>
    /// Parses control-character-marked list text into a tree of UnifaceItem, where nesting comes
    /// from each item's level rather than from brackets.
    /// </summary>
    public static class UnifaceListReader
    {
        private const char ESCAPE = '\u001b';
        private const char NEGATIVE_ACKNOWLEDGE = '\u0015';
    
        public static List<UnifaceItem> ReadText(string list_text)
        {
            var uniface_items = new List<UnifaceItem>();

            var flat_list_items = SplitListItems(list_text);
            var index = 0;
            // Each pass consumes one top-level item plus all its descendants, so the index jumps
            // past the whole subtree; e.g. levels 1,2,3,1 give two root items.
            while (index < flat_list_items.Count)
            {
                var list_item = flat_list_items[index];
                var list_item_descendants = GetDescendantsOf(index, flat_list_items);
                uniface_items.Add(GetItemWithDescendants(list_item, list_item_descendants));
                index += list_item_descendants.Count() + 1;
            }

            return uniface_items;
        }

        private static UnifaceItem GetItemWithDescendants(ListItem item, List<ListItem> descendants)
        {
            // Only the first part is the key; a value containing '=' is rejoined below, so "a=b=c"
            // without descendants yields key "a", value "b=c".
            var parts = item.Text.Split('=');
            
            var uniface_item = new UnifaceItem();
            uniface_item.Level = item.Level;
            
            // Split never returns an empty array, so parts[0] exists even for empty text.
            uniface_item.Key = parts[0];

            if (descendants.Any())
            {
                // key=listname=index
                if (parts.Length == 3)
                {
                    // In this particular Uniface structure, a key=value pair is represented as
                    // key=list containing key=value pair

                    var sub_list = new UnifaceItem();
                    // The inner list item is synthesized one level deeper so the tree keeps the
                    // key=listname=index shape as two nested items.
                    sub_list.Level = item.Level + 1;
                    sub_list.Key = parts[1];
                    sub_list.ListIndex = parts[2];
                    sub_list.SubList = GetSubListFromDescendants(descendants);

                    uniface_item.SubList = new List<UnifaceItem>();
                    uniface_item.SubList.Add(sub_list);
                }
                // key=listname
                else
                {
                    // ElementAtOrDefault gives null when the item text has no '=' at all.
                    uniface_item.ListIndex = parts.ElementAtOrDefault(1);
                    uniface_item.SubList = GetSubListFromDescendants(descendants);
                }
            }
            // key=value
            else
            {
                uniface_item.Value = string.Join("=", parts.Skip(1));
            }
            return uniface_item;
        }

        /// <summary>
        /// Same subtree-skipping walk as ReadText, applied recursively to a descendant slice.
        /// </summary>
        private static List<UnifaceItem> GetSubListFromDescendants(List<ListItem> descendants)
        {
            var uniface_items = new List<UnifaceItem>();

            var index = 0;
            while (index < descendants.Count)
            {
                var list_item = descendants[index];
                var list_item_descendants = GetDescendantsOf(index, descendants);
                uniface_items.Add(GetItemWithDescendants(list_item, list_item_descendants));
                index += list_item_descendants.Count + 1;
            }

            return uniface_items;
        }

        private static List<ListItem> GetDescendantsOf(int item_index, List<ListItem> flat_list_items)
        {
            // To find the descendants of this list item, we will look at the following items.
            // List items with a higher level than this item are considered descendants.
            // The first item that has the same level, is an ascendent, or another descendent
            // of another item is no longer considered a descendant.

            // Example list with numbers representing list item level
            // {
            //   1, 2, 3, 3, 2
            // }
            // The list item 2 has descendants list items 3 and 3, because 3 has a higher level
            // Here, 1 has descendants 2, 3, 3, 2
            // These descendants also have their own descendants
            // 2 -> 3
            // 2 -> 3

            var current_level = flat_list_items[item_index].Level;
            // Stops at the first item whose level is equal or lower, so a sibling or ancestor ends
            // the subtree even if deeper items follow it.
            return flat_list_items.Skip(item_index + 1).TakeWhile(next_item => next_item.Level > current_level).ToList();
        }

        /// <summary>
        /// Produces a flat list in text order; nesting is rebuilt later from levels. Empty input
        /// gives an empty list.
        /// </summary>
        private static List<ListItem> SplitListItems(string input_text)
        {
            // The Uniface list separates list items using either ASCII NAK or ESC.
            // NAK and ESC have important differences.
            // 
            // NAK characters at the start of a list item are counted to determine the level of that list item.
            // So we should ignore the item before if it is empty and only
            // had NAK characters, this just means the list item has a higher level.
            // 
            // ESC characters do not change the level, and are ignored unless they appear at the start of the list item
            // Then they are able to set a helpful tutorial balloon.
            // However, since this is a plugin, we want to ignore these completely.
            
            var flat_list_items = new List<ListItem>();
            var pos = 0;
            while (pos < input_text.Length)
            {
                // We have reached the start of a list item
                var list_item = new ListItem();
                // Default to level 1.
                // Level progressively increases with the NAK characters,
                // and resets to 0 if there are no preceeding NAK characters
                list_item.Level = 1;
                // An item that ends before any text is collected still stays in the list with
                // empty text.
                list_item.Text = "";
                flat_list_items.Add(list_item);

                // Parse the list item text
                var list_item_complete = false;
                while (pos < input_text.Length && !list_item_complete)
                {
                    var item_char = input_text[pos];
                    switch (item_char)
                    {
                        case NEGATIVE_ACKNOWLEDGE:
                            var nak_code = item_char.ToString();
                            var nak_pos = pos + 1;
                            while (nak_pos < input_text.Length && input_text[nak_pos] == NEGATIVE_ACKNOWLEDGE)
                            {
                                nak_code += input_text[nak_pos].ToString();
                                nak_pos++;
                            }

                            // A NAK run counts as a level marker only when an ESC follows it;
                            // otherwise the NAKs are kept as literal text.
                            if (nak_pos < input_text.Length && input_text[nak_pos] == ESCAPE)
                            {
                                // Only treat this item as the start of a new list item
                                // if no text has been collected yet
                                if (list_item.Text.Length == 0)
                                {
                                    // The number of NAKs is the level, e.g. NAK NAK ESC gives
                                    // level 2.
                                    list_item.Level = nak_code.Length;
                                    // The + 1 makes the position pass the escape character
                                    // ready to start collecting list item text
                                    pos = nak_pos + 1;
                                }
                                // We have skipped over the NAK and ESC characters,
                                // and went on to collecting list item text.
                                // But we have reached another NAK character,
                                // which signifies the start of a new item.
                                // We will set list_item_complete to true, and
                                // exit the text loop.
                                else
                                {
                                    // Position is left on the first NAK so the outer loop starts
                                    // the next item at it and reads its level.
                                    list_item_complete = true;
                                }
                                break;
                            }

                            list_item.Text += nak_code;
                            pos = nak_pos;
                            break;
                        case ESCAPE:
                            // Only treat this item as the start of a new list item
                            // if no text has been collected yet
                            if (list_item.Text.Length == 0)
                            {
                                // No preceding NAK characters, so the level resets to 0
                                list_item.Level = 0;
                                // Pass the escape character
                                pos++;
                            }
                            // We have skipped up to the ESC characters
                            // and are not collecting any more text.
                            // But the ESC characters just signify the start of a new item.
                            // So we will set list_item_complete to true, and exit the text loop.
                            // The + 0 will leave our position back at the start of the new item's escape character
                            else
                            {
                                // Position is not advanced, so the next item starts on this same
                                // ESC.
                                list_item_complete = true;
                            }
                            break;
                        default:
                            // This list item does not have a NAK or ESC character at its start
                            
                            // This normally wont be reached unless
                            // something has gone wrong, but if we
                            // see an unknown character, append it
                            // to the text anyway.
                            list_item.Text += item_char.ToString();

                            pos++;
                            break;
                    }
                }
            }

            return flat_list_items;
        }

        [System.Diagnostics.DebuggerDisplay("{Level} - {Text}")]
        private class ListItem
        {
            public int Level { get; set; }
            public string Text { get; set; }
        }
    }
}
