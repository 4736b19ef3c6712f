/*
 * Walks a COS object graph depth-first with an explicit stack instead of recursion, following the
 * values of containers, dictionaries and arrays and ignoring scalar values. The ChangeDomain
 * overload that takes a StubTable asks each Cos container and Project whether to take it, through
 * BuildVector and ProcessObject, and returns the taken ones in a linked list. The parameterless
 * ChangeDomain and DisconnectNetwork return every reachable Project and Cos container as
 * dictionary keys, and the dictionary also serves as the visited set. DisconnectNetwork starts
 * from a given dictionary and does not enter objects typed /Page or /Pages.
 */
namespace Mivoza.Pdf.NetStandard {
    using System.Collections.Generic;
    using Mivoza.Pdf.Core.Cos;

    /// <summary>
    /// Itself a dictionary container, so both ChangeDomain walks start from this object.
    /// </summary>
    internal class XmlFileLoader : PdfCosDictionaryContainer {
        internal XmlFileLoader() {}
        internal XmlFileLoader(PdfCosDictionary captionHandle) : base(captionHandle) {}
        /// <summary>
        /// The stack pops the newest entry first, so for an array [a, b], b and everything below it
        /// are handled before a, and the result list follows that order. This walk keeps no visited
        /// set, so whether a container reached twice is taken twice rests only on what BuildVector
        /// and ProcessObject return.
        /// </summary>
        internal LinkedList<ProjectScope> ChangeDomain(StubTable captionHandle) {
            Stack<PdfCosObject> pending = new Stack<PdfCosObject>();
            pending.Push(this);
            LinkedList<ProjectScope> result = new LinkedList<ProjectScope>();
            while (pending.Count > 0) {
                PdfCosObject current = pending.Pop();
                // Non-Cos objects always reach the switch; a Cos object, cast to
                // PdfCosDictionaryContainer, is passed over together with its whole subtree when
                // BuildVector returns true for captionHandle.IncreaseQueue.
                if (current.Type != PdfCosObjectType.Cos || !(current as PdfCosDictionaryContainer).BuildVector(captionHandle.IncreaseQueue)) {
                    switch (current.Type) {
                        case PdfCosObjectType.CosContainer:
                            Project project = current as Project;
                            // A Project is a leaf here: it is added when ProcessObject accepts it,
                            // and nothing under it is walked.
                            if (project.ProcessObject(captionHandle)) {
                                result.AddLast(project);
                            }
                        break;
                        case PdfCosObjectType.Cos:
                            PdfCosDictionaryContainer container = current as PdfCosDictionaryContainer;
                            // Only an accepted container is added and has its values pushed, so a
                            // refusal prunes everything reachable only through it.
                            if (container.ProcessObject(captionHandle)) {
                                result.AddLast(container);
                                foreach (KeyValuePair<PdfCosName, PdfCosObject> containerEntry in container.RegisterView) {
                                    current = containerEntry.Value;
                                    switch (current.Type) {
                                        // Scalar values fall through and are dropped; only the
                                        // four compound types are pushed.
                                        case PdfCosObjectType.Array:
                                        case PdfCosObjectType.CosContainer:
                                        case PdfCosObjectType.Cos:
                                        case PdfCosObjectType.Dictionary:
                                        pending.Push(current);
                                        break;
                                    }
                                }
                            }
                        break;
                        // Plain dictionaries are never added to the result; they are only searched
                        // for containers beneath them.
                        case PdfCosObjectType.Dictionary:
                        foreach (KeyValuePair<PdfCosName, PdfCosObject> dictionaryEntry in (current as PdfCosDictionary).RegisterView) {
                            current = dictionaryEntry.Value;
                            switch (current.Type) {
                                case PdfCosObjectType.Array:
                                case PdfCosObjectType.CosContainer:
                                case PdfCosObjectType.Cos:
                                case PdfCosObjectType.Dictionary:
                                pending.Push(current);
                                break;
                            }
                        }
                        break;
                        case PdfCosObjectType.Array:
                        // Items are pushed in index order, so the last item is popped first.
                        PdfCosArray array = current as PdfCosArray;
                        for (int index = 0; index < array.Length; index++) {
                            current = array[index];
                            switch (current.Type) {
                                case PdfCosObjectType.Array:
                                case PdfCosObjectType.CosContainer:
                                case PdfCosObjectType.Cos:
                                case PdfCosObjectType.Dictionary:
                                pending.Push(current);
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Every stored value is true; only the keys carry information.
        /// </summary>
        internal Dictionary<ProjectScope, bool> ChangeDomain() {
            Stack<PdfCosObject> pending = new Stack<PdfCosObject>();
            pending.Push(this);
            Dictionary<ProjectScope, bool> result = new Dictionary<ProjectScope, bool>();
            while (pending.Count > 0) {
                PdfCosObject current = pending.Pop();
                switch (current.Type) {
                    case PdfCosObjectType.CosContainer:
                    Project project = current as Project;
                    // A Project is recorded once and is not walked into.
                    if (!result.ContainsKey(project)) {
                        result[project] = true;
                    }
                    break;
                    case PdfCosObjectType.Cos:
                    string[] keys;
                    int index;
                    PdfCosDictionaryContainer container = current as PdfCosDictionaryContainer;
                    // The container is recorded before its values are pushed, so a reference back
                    // to it, through a cycle or a second path, is not walked again.
                    if (!result.ContainsKey(container)) {
                        result[container] = true;
                        keys = container.Keys;
                        for (int keyIndex = 0; keyIndex < keys.Length; keyIndex++) {
                            current = container[keys[keyIndex]];
                            switch (current.Type) {
                                case PdfCosObjectType.Array:
                                case PdfCosObjectType.CosContainer:
                                case PdfCosObjectType.Dictionary:
                                pending.Push(current);
                                break;
                                // Other compound values are pushed without a check; a Cos
                                // container already recorded is skipped here, and one pushed twice
                                // before it is popped is still caught by the check above.
                                case PdfCosObjectType.Cos:
                                if (!result.ContainsKey(current as PdfCosDictionaryContainer)) {
                                    pending.Push(current);
                                }
                                break;
                            }
                        }
                    }
                    break;
                    // Plain dictionaries and arrays carry no visited mark, so one reached by two
                    // paths is scanned twice, though the Cos containers under it are recorded only
                    // once.
                    case PdfCosObjectType.Dictionary:
                    PdfCosDictionary dictionary = current as PdfCosDictionary;
                    keys = dictionary.Keys;
                    for (int entryIndex = 0; entryIndex < keys.Length; entryIndex++) {
                        current = dictionary[keys[entryIndex]];
                        switch (current.Type) {
                            case PdfCosObjectType.Array:
                            case PdfCosObjectType.CosContainer:
                            case PdfCosObjectType.Dictionary:
                            pending.Push(current);
                            break;
                            case PdfCosObjectType.Cos:
                            if (!result.ContainsKey(current as PdfCosDictionaryContainer)) {
                                pending.Push(current);
                            }
                            break;
                        }
                    }
                    break;
                    case PdfCosObjectType.Array:
                    PdfCosArray array = current as PdfCosArray;
                    index = 0;
                    while (index < array.Length) {
                        current = array[index];
                        switch (current.Type) {
                            case PdfCosObjectType.Array:
                            case PdfCosObjectType.CosContainer:
                            case PdfCosObjectType.Dictionary:
                            pending.Push(current);
                            break;
                            case PdfCosObjectType.Cos:
                            if (!result.ContainsKey(current as PdfCosDictionaryContainer)) {
                                pending.Push(current);
                            }
                            break;
                        }
                        index++;
                    }
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// The start dictionary is walked the same way the parameterless ChangeDomain walks this
        /// object, except that Cos containers typed /Page or /Pages are neither recorded nor
        /// entered.
        /// </summary>
        internal Dictionary<ProjectScope, bool> DisconnectNetwork(PdfCosDictionary captionHandle) {
            Stack<PdfCosObject> pending = new Stack<PdfCosObject>();
            pending.Push(captionHandle);
            // Clearing the start's /Type keeps the /Page check below from halting the walk at its
            // first step when the start is a Cos container; once the start is recorded,
            // back-references to it are caught by the visited check.
            captionHandle[Core.PdfNames.Type] = null;
            Dictionary<ProjectScope, bool> result = new Dictionary<ProjectScope, bool>();
            while (pending.Count > 0) {
                PdfCosObject current = pending.Pop();
                switch (current.Type) {
                    case PdfCosObjectType.CosContainer:
                    Project project = current as Project;
                    if (!result.ContainsKey(project)) {
                        result[project] = true;
                    }
                    break;
                    case PdfCosObjectType.Cos:
                    PdfCosDictionaryContainer container = current as PdfCosDictionaryContainer;
                    // Any value other than "/Page" or "/Pages" takes the default branch and is
                    // walked as in the parameterless ChangeDomain.
                    string typeName = container.EnableReference("/Type", "");
                    switch (typeName) {
                        // A page or page-tree node reached from the start is neither recorded nor
                        // entered, so the walk does not spread to other pages through links such
                        // as a /Parent reference.
                        case "/Page":
                        case "/Pages":
                        break;
                        default:
                        if (!result.ContainsKey(container)) {
                            result[container] = true;
                            string[] keys = container.Keys;
                            for (int keyIndex = 0; keyIndex < keys.Length; keyIndex++) {
                                current = container[keys[keyIndex]];
                                switch (current.Type) {
                                    case PdfCosObjectType.Array:
                                    case PdfCosObjectType.CosContainer:
                                    case PdfCosObjectType.Dictionary:
                                    pending.Push(current);
                                    break;
                                    case PdfCosObjectType.Cos:
                                    if (!result.ContainsKey(current as PdfCosDictionaryContainer)) {
                                        pending.Push(current);
                                    }
                                    break;
                                }
                            }
                        }
                        break;
                    }
                    break;
                    // Plain dictionaries are scanned without a /Type check, so the walk stops at
                    // page boundaries only at Cos containers.
                    case PdfCosObjectType.Dictionary:
                    PdfCosDictionary dictionary = current as PdfCosDictionary;
                    string[] dictionaryKeys = dictionary.Keys;
                    for (int entryIndex = 0; entryIndex < dictionaryKeys.Length; entryIndex++) {
                        current = dictionary[dictionaryKeys[entryIndex]];
                        switch (current.Type) {
                            case PdfCosObjectType.Array:
                            case PdfCosObjectType.CosContainer:
                            case PdfCosObjectType.Dictionary:
                            pending.Push(current);
                            break;
                            case PdfCosObjectType.Cos:
                            if (!result.ContainsKey(current as PdfCosDictionaryContainer)) {
                                pending.Push(current);
                            }
                            break;
                        }
                    }
                    break;
                    case PdfCosObjectType.Array:
                    PdfCosArray array = current as PdfCosArray;
                    int itemIndex = 0;
                    while (itemIndex < array.Length) {
                        current = array[itemIndex];
                        switch (current.Type) {
                            case PdfCosObjectType.Array:
                            case PdfCosObjectType.CosContainer:
                            case PdfCosObjectType.Dictionary:
                            pending.Push(current);
                            break;
                            case PdfCosObjectType.Cos:
                            if (!result.ContainsKey(current as PdfCosDictionaryContainer)) {
                                pending.Push(current);
                            }
                            break;
                        }
                        itemIndex++;
                    }
                    break;
                }
            }
            // Sets /Type to Page regardless of what it held before the call, so the start always
            // ends with /Type /Page.
            captionHandle[Core.PdfNames.Type] = Core.PdfNames.Page;
            return result;
        }
    }
}
